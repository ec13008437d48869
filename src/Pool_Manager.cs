/*
 * Keeps queues of inactive clones keyed by the concrete IPoolable component type, not by prefab.
 * Start fills each pool with Size clones. Spawn takes one from the matching queue, or makes a new
 * clone when the queue is empty. Delete resets an object and queues it again when OnChecker
 * allows. Spawn and Delete need Start to have run first.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Pool
{
  public GameObject Refrence;
  public int Size;

}

public class Pool_Manager : MonoBehaviour
{
  public static Pool_Manager Instance;
  public List<Pool> PoolList;
  Dictionary
     <System.Type, Queue<GameObject>>
      m_poolHub;

  void Awake()
  {
		print("POOL MANAGER");
    if (Instance == null)
    { Instance = this; }
    else
    { DestroyImmediate(gameObject); }
  }

  void Start()
  {
    m_poolHub = new Dictionary<System.Type, Queue<GameObject>>();

    foreach (Pool item in PoolList)
    {
      Queue<GameObject> pool = new Queue<GameObject>();
      IPoolable poolable = item.Refrence.GetComponent<IPoolable>();

      if (poolable != null)
      {
        for (int i = 0; i < item.Size; i++)
        {
          GameObject clone = Instantiate(item.Refrence);
          clone.SetActive(false);
          clone.GetComponent<IPoolable>().PreLaunch();
          pool.Enqueue(clone);
        }
        // Two entries whose prefabs share a component type make Add throw, because the key is the
        // type.
        m_poolHub.Add(poolable.GetType(), pool);
      }
      else
        Debug.LogError(item.Refrence.name + " Is Not IPoolObject");
    }
  }

  public GameObject Spawn
  (GameObject target,Vector3 pos,Quaternion rot)
  {
    IPoolable poolable = target.GetComponent<IPoolable>();

    if (poolable == null)
    { 
			Debug.LogError("Target Is Not IPoolObject Type !!!");
			return null;
		}
    

    // Any prefab that carries a pooled type draws from that type's queue.
    if (!m_poolHub.ContainsKey(poolable.GetType()))
    {
			Debug.LogError("There is No This Type between Pools !!!");
			return null; 
		}
    

    // An empty queue never blocks spawning; the extra clone joins the pool only if it is later
    // passed to Delete.
    if (m_poolHub[poolable.GetType()].Count > 0)
    {
      GameObject reused = m_poolHub[poolable.GetType()].Dequeue();
      reused.GetComponent<IPoolable>().OnLaunch(pos, rot);
      return reused;
    }
    else
    {
      GameObject clone = Instantiate(target);
      clone.GetComponent<IPoolable>().PreLaunch();
      clone.GetComponent<IPoolable>().OnLaunch(pos, rot);
      return clone;
    }
  }

  public void Delete(GameObject target)
  {
    IPoolable poolable = target.GetComponent<IPoolable>();
    if (poolable == null)
    { Debug.LogError("Target Is Not IPoolObject Type !!!"); return; }

    // Objects for which OnChecker returns false are reset but not queued.
    if (poolable.OnChecker())
    {
      System.Type type = poolable.GetType();
      if (!m_poolHub.ContainsKey(type))
      {
        Debug.LogError("There is No This Type between Pools !!!");
        return;
      }
      poolable.OnReset();
      m_poolHub[type].Enqueue(target);
    }
    else { poolable.OnReset(); }
  }
}
