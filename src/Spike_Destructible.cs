/*
 * A hazard spike that, after the base hazard handling, spawns Effect from the pool at its position
 * and deactivates itself when an object tagged "Disk" enters its trigger.
 */
using UnityEngine;

public class Spike_Destructible : Hazard
{
    public GameObject Effect;
    
	protected override void OnTriggerEnter2D(Collider2D other)
	{
        // Disk -> Hazard -> General things
        base.OnTriggerEnter2D(other);
        if (other.gameObject.tag == "Disk")
        {
            Pool_Manager.Instance.Spawn(Effect, this.transform.position, Quaternion.identity);
            this.gameObject.SetActive(false);
        }
	}
}
