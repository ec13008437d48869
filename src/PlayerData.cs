/*
 * Holds the tuning values that the player controllers read: walk and sprint speeds, the tele-dash
 * setup and its visual effect, and the ray offsets, distances, timings and layer masks for high,
 * mid and wall climbing. A ScriptableObject asset can be shared, so a value changed at runtime is
 * seen by every object that references it.
 */
using UnityEngine;

public class PlayerData : ScriptableObject {
    [Header("_____Primitives Properties_______")]
    [Space]
    public float VampMoveSpeed = 1.0f;
    public float VampSprint;
    public float SprintDuration = 1.0f;

    [Header("_____TeleDash Initial Properties_______")]
    [Space]
    public float TeleLength;
    public float TeleCoolDown;
    public float TeleSpeed;
    public int TeleIteration;
    [Space]
    public float Timing1;
    public float Timing2;
    public float Timing3;
    public float Timing4;
    [Space]
    [Header("_____TeleDash Effect Properties_______")]
    public Color[] Colors;
    public AnimationCurve Curve;
    public int Iteration;
    public float CurveMulti;
    public bool FlipSprite;

    /// <summary>
    /// This is an auto-property, which Unity does not serialize, so the dash target exists only at
    /// runtime and never shows in the Inspector.
    /// </summary>
    public Vector2 TeleTarget { get; set; }

    [Space]
    [Header("_____High EdgeClimbing Properties________")]
    public Vector2 EdgeClimb_Ray_A;
    public float HighClimbVEndOffset;
    public float EdgeClimb_HorizOffset;
    public float EdgeClimbTiming;
    public float Climb_RayDis;
    public LayerMask HighAutoClimb_Mask;

    [Space]
    [Header("_____Mid EdgeClimbing Properties________")]
    public Vector2 MidAutoRayPoint;
    public float MidClimbHorizStartOffset;
    public float MidClimbHorizEndOffset;
    public float MidAutoClimbTiming;
    public LayerMask MidAutoClimb_Mask;

    [Space]
    [Header("_____WallClimbing Properties________")]
    public Vector2 WallClimb_Ray_Front;
    public Vector2 WallClimb_Ray_Back;
    public float WallClimb_Front_Dis;
    public float WallClimb_Back_Dis;
    public float WallClimb_Speed;
    public float WallClimb_CurveMulti;
    public AnimationCurve WallClimb_Curve;
}
