/*
 * Kills the player on first contact: Start makes the collider a trigger, and the first entry by a
 * Player-tagged object logs its collider and calls the game manager's hazard death.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class Hazard : MonoBehaviour
{
    public bool Upgradable = false;
    private bool _hitChecked;

    protected virtual void Start()
    {
        GetComponent<Collider2D>().isTrigger = true;
    }

    protected virtual void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player" && !_hitChecked)
        {
            // This flag is set on the first hit and never cleared here, so later entries, even by
            // another Player-tagged collider, do nothing.
            _hitChecked = true;
            print(other.gameObject.GetComponent<Collider2D>().ToString());
            GameManager.Instance.DeathByHazard();
        }
    }
}
