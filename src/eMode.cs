/*
 * Names three mode values; the enum itself holds no behaviour.
 */
using UnityEngine;

public enum eMode
{
    Loop,
    Ping,
    Once
}
