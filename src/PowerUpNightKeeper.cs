/*
 * Spawns an inactive night keeper object at start. On pickup, the base hiding always runs; if the
 * big timer is still above 0.01, it also pauses the game timer, sets the extra time to GiftTime,
 * activates that object so it flies to the time bar, and destroys this pickup.
 */
using UnityEngine;

public class PowerUpNightKeeper : PowerUp
{
    public GameObject NightKeeperObject;
    public float GiftTime;

    private GameObject _nightObject;

    protected override void Start()
    {
        base.Start();
        _nightObject = Instantiate(NightKeeperObject, transform.position, Quaternion.identity);
        _nightObject.SetActive(false);
    }


    protected override void powerUpON()
    {
        //Idea para que dependiendo del bigger time lo pueda coger
        base.powerUpON();
        if (GameManager.BigTimer > 0.01f)
        {
            GameManager.Instance.TimerStateSet(false);
            GameManager.ExtraTime = GiftTime;
            _nightObject.SetActive(true);
            Destroy(gameObject);
        }
    }
}
