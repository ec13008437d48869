/*
 * Starts in turnB, which restores movement, rotates the avatar to Euler (180,180,0) and switches
 * to fall once the turn is done. turnA stops movement, waits until Timer passes 0.5, then rotates
 * the avatar to Euler (90,180,0). When that turn completes it calls PlayerToInverse on the player
 * manager.
 */
using UnityEngine;

public class Vamp_Inverse : Vamp_Controller
{
    protected override string DefaultState { get { return "turnB"; } }

    void turnA_Enter()
    {
        CanMove = false;
        RotateValue = 0;
        Rot1 = AvatarCenter.rotation;
        Rot2 = Quaternion.Euler(90, 180, 0);
        AvatarAnimator.StopPlayback();
        // Entering turnA flips the shared static flag; turnB then sets it to this form's side.
        Vamp_Controller.InverseMode = !Vamp_Controller.InverseMode;
    }

    void turnA_Update()
    {
        if (Timer > .5f)
        {
            // RotateValue grows by 2 per second, so a turn from 0 to 1 takes about half a second.
            RotateValue += Time.deltaTime * 2;
            Turn(Rot1, Rot2, RotateValue);
        }

        if (RotateValue >= 1)
        {
            AvatarCenter.rotation = Quaternion.Euler(90, 180, 0);
            PlayerManager.Instance.PlayerToInverse();
        }
    }

    void turnB_Enter()
    {
        CanMove = true;
        RotateValue = 0;
        Rot1 = AvatarCenter.rotation;
        Rot2 = Quaternion.Euler(180, 180, 0);
        AvatarAnimator.StopPlayback();
        Vamp_Controller.InverseMode = true;
    }

    void turnB_Update()
    {
        RotateValue += Time.deltaTime * 2;
        Turn(Rot1, Rot2, RotateValue);
        // The switch to fall waits for both a finished turn and Timer reaching 1.6.
        if (Timer >= 1.6f && RotateValue >= 1)
        {
            AvatarCenter.rotation = Quaternion.Euler(180, 180, 0);
            ActiveState = "fall";
        }
    }
}
