/*
 * Enables one behaviour while the active player is within range of this object and disables it
 * again when the player leaves. The player's transform is read once at Start.
 */
using UnityEngine;

public class Activator_By_Distance : MonoBehaviour 
{
    public MonoBehaviour Behaviour;
    /// <summary>
    /// This is compared with sqrMagnitude, so it is a squared distance: 25 means a range of 5
    /// units, which is also the gizmo radius.
    /// </summary>
    public float Threshold_Distance;
    public bool OnGizmo;

    bool _switch;
    float _distance;
    Transform _target;

    void Start()
    {
        if (Behaviour == null)
        {
            Debug.LogError("I have no any Behaviour !!! ");
        }
        else
        {
            Behaviour.enabled = false;
        }

        _switch = false;
        _target = PlayerManager.Instance.ActivePlayer.transform;
    }

    void Update()
    {
        _distance = (_target.position - transform.position).sqrMagnitude;

        if (_distance <= Threshold_Distance)
        {
            // Acting only when the threshold is crossed means enabled is not rewritten every
            // frame.
            if (!_switch)
            {
                Behaviour.enabled = true;
                _switch = true;
            }
        }
        else
            if (_switch)
            {
                Behaviour.enabled = false;
                _switch = false;
            }
    }


	void OnDrawGizmosSelected()
	{
        if (OnGizmo)
        {
            Gizmos.color = Color.red;
            float redius = Mathf.Sqrt(Threshold_Distance);
            Gizmos.DrawWireSphere (transform.position, redius);
        }
	}
}
