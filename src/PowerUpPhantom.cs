using UnityEngine;

public class PowerUpPhantom : PowerUp
{
    public float CameraHeight;

    protected override void powerUpON()
    {
        base.powerUpON();

        //Idea para que dependiendo del bigger time lo pueda coger
        if (GameManager.BigTimer > 0.01f)
        {
            PlayerManager.Instance.ActivePlayer.ActiveState = "turnA";
            Destroy(gameObject);
        }
            
    }
}
