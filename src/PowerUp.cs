/*
 * Base pickup. Start makes the collider a trigger, and any collider that enters switches the
 * pickup off by disabling its collider and hiding every child object, then records its instance ID
 * in PowerUpMap. When Replay is set, Update counts RestoreTime seconds and then turns the pickup
 * back on; without Replay it stays off. Subclasses add their effects by overriding powerUpON.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class PowerUp : MonoBehaviour
{

    public GameObject Effect;
    public bool Replay = false;
    public float RestoreTime;

    protected Collider2D _collider2D;
    protected bool _replay = false;
    protected float _timer = 0f;

    protected virtual void Start()
    {
        _collider2D = GetComponent<Collider2D>();
        _collider2D.isTrigger = true;
        _replay = false;
        _timer = 0f;
    }

    void Update()
    {
        if (_replay)
        {
            _timer += Time.deltaTime;
            if(_timer >= RestoreTime)
            {
                _timer = 0f;
                powerUpOFF();
            }
        }
    }

    /// <summary>
    /// There is no tag check here, so any collider that enters the trigger picks this up.
    /// </summary>
    protected virtual void OnTriggerEnter2D(Collider2D other)
    {
        powerUpON();

        PowerUpMap.ReachedPowerID = gameObject.GetInstanceID();
    }

    protected virtual void powerUpON()
    {
        _collider2D.enabled = false;
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(false);
        }
        if(Replay){
            _replay = true;
        }
    }

    protected virtual void powerUpOFF()
    {
        _collider2D.enabled = true;
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(true);
        }
        _replay = false;
    }
}
