using UnityEngine;

/// <summary>
/// One ghost of the tele-dash trail: while shown it glides from where it was put to TargetPos.
/// </summary>
public class RushGhost : MonoBehaviour
{
    public PlayerData Data;

    public Vector3 TargetPos { get; set; }
    public bool ColorAnimate { get; set; }

    SpriteRenderer _sprite;
    Vector3 _startPos;
    float _timer;
    float _colorTimer;
    bool _moving;

    void Awake()
    {
        _sprite = GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// Each showing starts afresh; the start is taken on the first frame, after VampTeleport has
    /// placed the ghost.
    /// </summary>
    void OnEnable()
    {
        _timer = 0f;
        _colorTimer = 0f;
        _moving = false;
        ColorAnimate = false;
    }

    void Update()
    {
        if (!_moving)
        {
            _startPos = transform.position;
            _moving = true;
        }
        _timer += Time.deltaTime;
        transform.position = UtilitiesMethods.MoveTowardsWithCurve(_timer, _startPos, TargetPos, Data.TeleSpeed, Data.Curve, Data.CurveMulti);
        _sprite.flipX = Data.FlipSprite;

        if (ColorAnimate && Data.Colors.Length > 0)
        {
            // Passes through the colours in order at the dash speed, holding the last one.
            _colorTimer += Time.deltaTime * Data.TeleSpeed;
            float step = Mathf.Clamp01(_colorTimer) * (Data.Colors.Length - 1);
            int i = (int)step;
            int next = i + 1 < Data.Colors.Length ? i + 1 : i;
            _sprite.color = Color.Lerp(Data.Colors[i], Data.Colors[next], step - i);
        }
    }
}
