/*
 * On pickup, after the base hiding, makes the active player sprint, but only when its exact
 * runtime type is Vamp_Controller; subclasses of it don't match.
 */
using UnityEngine;

public class PowerUpLostBoots : PowerUp
{

    protected override void powerUpON()
    {
        base.powerUpON();

        if (PlayerManager.Instance.ActivePlayer.GetType() == typeof(Vamp_Controller))
        {
            var speedPowerUp = PlayerManager.Instance.ActivePlayer.GetComponent<Vamp_Controller>();
            speedPowerUp.Sprint();
        }

    }
}
