/*
 * Drives a hammer trap through a repeating cycle in Update: wait FirstDelay, ease the upper hammer
 * (and, with DoubleMovement, the lower one) back to a wind-up point, strike toward Target while
 * HazardCollider is active, then ease back to the starting positions. Start fixes the wind-up
 * points and start positions in world space once. Only the upper hammer's distance decides when a
 * step ends, and the lower hammer follows at the same speeds. The states are tested in successive
 * ifs, so a step that ends lets the next one run in the same frame.
 */
using UnityEngine;

public class Hammer : MonoBehaviour {
    public bool DoubleMovement;
    [Space]
    public Transform Up_Hammer;
    public Transform Down_Hammer; 
    public Transform Target;
    public Transform HazardCollider;
    public float FirstDelay;
    public float SecondDelay;
    public float UpBackwardPoint;
    public float DownBackwardPoint;
    public float MoveSpeed;
    public float BackwardSpeed;

    // Local
    private int _SmasherState;
    private float _timer;
    private Vector3 _initial_UpPos;
    private Vector3 _initial_DownPos;
    private Vector3 _up_BackwardPos;
    private Vector3 _down_BackwardPos;

    // Use this for initialization
    void Start () {
        _timer = 0;
        _SmasherState = 0;

        _initial_UpPos = Up_Hammer.position;
        if (DoubleMovement) { _initial_DownPos = Down_Hammer.position; }

        // Wind-up points lie above or below Target in local space, at heights UpBackwardPoint and
        // DownBackwardPoint, and are converted once to world space.
        Vector2 temPos = new Vector2(Target.localPosition.x, UpBackwardPoint);
        _up_BackwardPos = transform.TransformPoint(temPos);

        temPos = new Vector2(Target.localPosition.x, DownBackwardPoint);
        _down_BackwardPos = transform.TransformPoint(temPos);

        if (DoubleMovement)
        {
            // With two hammers, Target's local y becomes half the world y gap between them;
            // hammers at y 3 and y -1 give 2.
            float adjust = (Up_Hammer.position.y - Down_Hammer.position.y);
            adjust /= 2;
            Vector2 newPos = new Vector2(Target.localPosition.x, adjust);
            Target.localPosition = newPos;
        }
    }
	
	// Update is called once per frame
	void Update () {
        // Charge Up
        if (_SmasherState == 0)
        {
            _timer += Time.deltaTime; if (_timer >= FirstDelay) { _timer = 0; _SmasherState = 1; }
        }
        // Lower up arm until bacward starts
        if (_SmasherState == 1)
        {
            // Lerp by deltaTime times BackwardSpeed closes a fixed share of the remaining gap each
            // frame, about 8% at 60 fps with speed 5. The hammer therefore slows near the point,
            // and the step ends within 0.1 units (squared 0.01).
            Up_Hammer.position = Vector2.Lerp(Up_Hammer.position, _up_BackwardPos, Time.deltaTime * BackwardSpeed);
            // reduce by distance between current position of the circle and _backWard position
            float sqrDistance = Vector2.SqrMagnitude(_up_BackwardPos - Up_Hammer.position);

            if (DoubleMovement)
            {
                Down_Hammer.position = Vector2.Lerp(Down_Hammer.position, _down_BackwardPos, Time.deltaTime * BackwardSpeed);
            }

            if (sqrDistance <= 0.01f){HazardCollider.gameObject.SetActive(true); _SmasherState = 2;}
        }
        // Fast Move down
        if (_SmasherState == 2)
        {
            // The timer was reset when waiting ended and is not touched during wind-up, so here it
            // counts strike time. The hammer must both reach Target and have struck for
            // SecondDelay before it lifts.
            _timer += Time.deltaTime;
            Up_Hammer.position = Vector2.MoveTowards(Up_Hammer.position, Target.position, Time.deltaTime * MoveSpeed);
            float sqrDistance = Vector2.SqrMagnitude(Target.position - Up_Hammer.position);

            if (DoubleMovement)
            {
                Down_Hammer.position = Vector2.MoveTowards(Down_Hammer.position, Target.position, Time.deltaTime * MoveSpeed);
            }

            if (sqrDistance <= 0.01f && _timer >= SecondDelay)
            { _timer = 0; HazardCollider.gameObject.SetActive(false); _SmasherState = 3; }
        }
        // Lift to initial position
        if (_SmasherState == 3)
        {
            Up_Hammer.position = Vector2.Lerp(Up_Hammer.position, _initial_UpPos, Time.deltaTime * BackwardSpeed);
            float sqrDistance = Vector2.SqrMagnitude(_initial_UpPos - Up_Hammer.position);

            if (DoubleMovement)
            {
                Down_Hammer.position = Vector2.Lerp(Down_Hammer.position, _initial_DownPos, Time.deltaTime * BackwardSpeed);
            }

            if (sqrDistance <= 0.01f) { _SmasherState = 0; }
        }

    }

    /// <summary>
    /// Draws the wind-up points with the same formula as Start so they can be placed in the editor;
    /// with one hammer it draws the strike line instead.
    /// </summary>
    private void OnDrawGizmos()
    {
        Vector2 temPos = new Vector2(Target.localPosition.x, UpBackwardPoint);
        temPos = transform.TransformPoint(temPos);

        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(temPos, 0.05f);

        if (DoubleMovement)
        {
            Vector2 temPos2 = new Vector2(Target.localPosition.x, DownBackwardPoint);
            temPos2 = transform.TransformPoint(temPos2);
            Gizmos.DrawWireSphere(temPos2, 0.05f);
            Gizmos.DrawLine(temPos, temPos2);
        }
        else
        {
            Gizmos.DrawLine(Target.position, Up_Hammer.position);
        }

    }
}
