using UnityEngine;

/// <summary>
/// The player's input for this frame, from the keyboard and the touch buttons of UiInputButton.
/// GameManager calls Update once a frame.
/// </summary>
public static class GameInput
{
    public static float Horizontal;
    public static float Vertical;
    public static bool JumpPressed;
    public static bool JumpHold;
    public static bool JumpReleased;
    public static bool TelePressed;
    /// <summary>
    /// While on, the player walks right by itself and every other input is off.
    /// </summary>
    public static bool AutoPilot;

    static bool _lastBtnHold;

    public static void Start()
    {
        AutoPilot = false;
    }

    public static void Update()
    {
        if (AutoPilot)
        {
            Horizontal = 1;
            Vertical = 0;
            JumpPressed = JumpHold = JumpReleased = TelePressed = false;
            return;
        }

        Horizontal = axis(KeyCode.RightArrow, KeyCode.D, KeyCode.LeftArrow, KeyCode.A);
        if (Horizontal == 0)
            Horizontal = UiInputButton.BtnMove;
        Vertical = axis(KeyCode.UpArrow, KeyCode.W, KeyCode.DownArrow, KeyCode.S);

        JumpPressed = Input.GetKeyDown(KeyCode.Space) || UiInputButton.BtnJumpPressed;
        JumpHold = Input.GetKey(KeyCode.Space) || UiInputButton.BtnJumpHold;
        // A touch release is the frame the button's hold goes off.
        JumpReleased = Input.GetKeyUp(KeyCode.Space) || (_lastBtnHold && !UiInputButton.BtnJumpHold);
        _lastBtnHold = UiInputButton.BtnJumpHold;
        TelePressed = Input.GetKeyDown(KeyCode.LeftShift);
    }

    static float axis(KeyCode plus, KeyCode plus2, KeyCode minus, KeyCode minus2)
    {
        float value = 0;
        if (Input.GetKey(plus) || Input.GetKey(plus2))
            value += 1;
        if (Input.GetKey(minus) || Input.GetKey(minus2))
            value -= 1;
        return value;
    }
}
