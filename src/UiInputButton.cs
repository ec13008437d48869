/*
 * Turns on-screen button events into static input values that other code reads each frame: a
 * one-frame jump press, a held jump flag and a move axis. The remaining handlers forward pause,
 * restart, home and next-level requests.
 */
using UnityEngine;
using UnityEngine.UI;

//挽回玩家控制移動的設定
public class UiInputButton : MonoBehaviour
{
    public static bool BtnJumpPressed;
    public static bool BtnJumpHold;
    public static float BtnMove;

    //getDown input
    bool _jumpDown;
    bool _lastFrameJump;

    void Start() {

        BtnMove = 0;
    }

    /// <summary>
    /// BtnJumpPressed is true for just one Update after a press. On the frame _jumpDown turns true
    /// it reads true; on the next frame _lastFrameJump matches and it drops to false.
    /// </summary>
    void Update()
    {
        //跳!
        BtnJumpPressed = !_lastFrameJump && _jumpDown;
        _lastFrameJump = _jumpDown;
    }

    //pressed or hold
    #region Jump
    public void OnJumpPressed()
    {
        _jumpDown = true;
    }
    public void OnJumpHold()
    {
        BtnJumpHold = true;
    }
    public void OnJumpReleased()
    {
        _jumpDown = false;
        BtnJumpHold = false;
    }

    #endregion
    #region Move
    public void OnMove(float f)
    {
        BtnMove = f;
    }
    #endregion
    #region Switching to other state
    public void OnPause()
    {
        GameManager.Instance.PauseState();
    }
    public void OnRestart()
    {
        GameManager.Instance.SetState<State_GM_Restarting>();
    }
    public void OnHome()
    {

        GameManager.Instance.SetState<State_GM_Abandon>();
    }
    public void OnNextLevel()
    {
        Level_Manager.NextLevel();
    }

    #endregion

}
