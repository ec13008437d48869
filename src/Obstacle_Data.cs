/*
 * Shared tuning asset: the WS_ fields set speed, height, pool size and spacing for spike_wave and
 * Spike_Wave_Act, and the AS_ fields set timing and the motion curve for spike_active.
 */
using UnityEngine;

public class Obstacle_Data : ScriptableObject
{
    [Header("____ Wave Spikes ____")]
    public float WS_Speed;
    public float WS_Y_Offset;
    public int WS_Amout_Spikes;
    public float WS_Delay;

    [Space]
    [Header("____ Active Spikes ____")]
    public AnimationCurve AS_Curve;
    public float AS_Safe_Time;
    public float AS_Danger_Time;
    public float AS_YOffset_Ground;
    public float AS_Speed;
}
