using UnityEngine;

public class PowerUpBlackWings : PowerUp
{
    protected override void powerUpON()
    {
        base.powerUpON();

        //Idea para que dependiendo del bigger time lo pueda coger
        if (GameManager.BigTimer > 0.01f)
            PlayerManager.Instance.PlayerToBat(transform.position);

    }

    protected override void powerUpOFF()
    {
        base.powerUpOFF();
    }
}
