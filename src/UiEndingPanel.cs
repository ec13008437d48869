/*
 * Moves the ending panel's bottle and big time bar toward target points set in the panel's local
 * space, driven by the ActionState number. State 0 does nothing, and state 1 eases both objects
 * toward their first targets every frame with no end test. State 2 eases the bottle to its second
 * target and drops back to 0 once it is within one unit. Editor gizmos show the targets.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiEndingPanel : MonoBehaviour {
    public RectTransform BigTimeBar;
    public RectTransform Bottle;

    [Space] [Header("Target Positions of Bottle")]
    public Vector2 BottlePos1;

    public Vector2 BottlePos2;

    [Space] [Header("Target Positions of Bottle")]
    public Vector2 TimebarPos1;

    [Space] [Header("Other Params")]
    public int ActionState;

    public float Speed = 1;
    public Text SubText;
    public bool OnGizmos;
    private Vector2 _bottleFirstTarget;
    private Vector2 _bottleSecondTarget;
    private Vector2 _timebarTarget;

    private RectTransform _rectForm;

    private void Start() {
        _rectForm = GetComponent<RectTransform>();

        // Targets are converted to world space only here in Start, so moving the panel afterwards
        // leaves them where they were.
        _bottleFirstTarget = _rectForm.TransformPoint(BottlePos1);
        _bottleSecondTarget = transform.TransformPoint(BottlePos2);
        _timebarTarget = _rectForm.TransformPoint(TimebarPos1);

        // Turns gizmos off when play starts, whatever the inspector value.
        OnGizmos = false;
    }

    private float _timer;

    private void Update() {
        if (ActionState == 0) {
            return;
        }

        if (ActionState == 1) {
            // Each frame covers a fraction of the remaining gap, so motion slows near the target.
            // At 60 fps with Speed 1, about 1/60 of the gap is covered per frame.
            Bottle.position = Vector2.Lerp(Bottle.position, _bottleFirstTarget, Time.deltaTime * Speed);
            BigTimeBar.position = Vector2.Lerp(BigTimeBar.position, _timebarTarget, Time.deltaTime * Speed);
            return;
        }

        if (ActionState == 2) {
            var bottleXy = new Vector2(Bottle.position.x, Bottle.position.y);
            // Distance is taken before this frame's move. Squared 1 means within 1 world unit.
            var sqrMagnitude = Vector2.SqrMagnitude(_bottleSecondTarget - bottleXy);

            Bottle.position = Vector2.Lerp(Bottle.position, _bottleSecondTarget, Time.deltaTime * Speed);

            if (sqrMagnitude <= 1f) {
                ActionState = 0;
            }

            return;
        }
    }

    /// <summary>
    /// Adds frame time on each call. Once t seconds are reached, it steps ActionState up by one and
    /// restarts the count.
    /// </summary>
    private void DelayBeforeNext(float t) {
        _timer += Time.deltaTime;
        if (_timer >= t) {
            ActionState++;
            _timer = 0;
        }
    }
    
    private void OnDrawGizmos() {
        if (OnGizmos) {
            Vector3 bottlePos1 = transform.TransformPoint(BottlePos1);
            Vector3 bottlePos2 = transform.TransformPoint(BottlePos2);
            Vector3 timebarPos = transform.TransformPoint(TimebarPos1);
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireSphere(bottlePos1, 5f);
            Gizmos.DrawWireSphere(bottlePos2, 5f);
            Gizmos.DrawLine(bottlePos1, bottlePos2);
            if (Bottle != null)
                Gizmos.DrawLine(bottlePos1, Bottle.position);
            Gizmos.DrawWireSphere(timebarPos, 5f);
            if (BigTimeBar != null)
                Gizmos.DrawLine(timebarPos, BigTimeBar.position);
        }
    }
}
