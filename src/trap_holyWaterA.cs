/*
 * A holy-water trap run as a state machine. Idle waits WaitTime, and playAct shows the hand turned
 * toward the player and previews the throw arc on Line for WaitTimer2. Drop flies HolyWater_bullet
 * along a quadratic Bezier curve from P0, P1 and P2. HolyWater then leaves a hazard area with
 * particles at the landing point for AreaHazard seconds before returning to idle. The states share
 * the trap's fields and switch through TransitionTo.
 */
using UnityEngine;

public class trap_holyWaterA : StateManager
{
    public BoxCollider2D BoxCollider { get; set; }
    [Space]
    public LineRenderer Line;
    public GameObject HolyWater_Area;

    public Transform HolyWater_bullet;
    public ParticleSystem ParticleEffect;
    public Transform Hand_Pivot;
    public Animator Hand;

    [Space]
    public float WaitTime;
    public float WaitTimer2;
    public float Progression;
    public float AreaHazard;
    public Vector3 P0, P1, P2;

    /// <summary>
    /// All four states are built after base.Awake, with idle registered as DefaultState.
    /// </summary>
    protected override void Awake(){
        base.Awake();
        DefaultState = new State_holyA_idle(this);
        AllStates.Add(DefaultState);
        AllStates.Add(new State_holyA_playAct(this));
        AllStates.Add(new State_holyA_drop(this));
        AllStates.Add(new State_holyA_holyWater(this));
    }
    protected override void OnStart()
    {
        base.OnStart();
        // The area and the particle effect start hidden; the holyWater state shows them.
        this.BoxCollider = HolyWater_Area.GetComponent<BoxCollider2D>();
        ParticleEffect.gameObject.SetActive(false);
        HolyWater_Area.SetActive(false);
    }

    public Vector3 calculateBezierCurve(float t, Vector3 p0, Vector3 p1, Vector3 p2)
    {
        Vector3 Result = new Vector3();

        // Quadratic Bezier (1-t)²·p0 + 2(1-t)t·p1 + t²·p2: t 0 gives p0 and t 1 gives p2. At t 0.5
        // the weights are 0.25, 0.5 and 0.25, so the point is pulled toward p1 but does not reach
        // it.
        float uMoinsT = 1f - t;
        float tt = t * t;
        float uu = uMoinsT * uMoinsT;

        Result = uu * p0;
        Result += 2f * uMoinsT * t * p1;
        Result += tt * p2;

        return Result;
    }
    
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;

        // In edit mode the control points and their handle lines are drawn; during play only P2 is
        // drawn, mirrored to the player's side.
        if (!Application.isPlaying) 
        {
            Gizmos.DrawWireSphere(transform.TransformPoint(P0), .1f);
            Gizmos.DrawWireSphere(transform.TransformPoint(P1), .1f);
            Gizmos.DrawWireSphere(transform.TransformPoint(P2), .1f);

            Gizmos.DrawLine(transform.TransformPoint(P0), transform.TransformPoint(P1));
            Gizmos.DrawLine(transform.TransformPoint(P1), transform.TransformPoint(P2));
        }
        else
        {
            float _x_direction = 1;
            float _playerPos = PlayerManager.Instance.ActivePlayer.transform.position.x;

            if (_playerPos > transform.position.x) 
            { _x_direction = 1; }
            else
            { _x_direction = -1; }

            Vector2 _pos = new Vector2(P2.x * _x_direction , P2.y);
            Gizmos.DrawWireSphere(transform.TransformPoint(_pos), .25f);

        }
    }
}

class State_holyA_idle : State
{
	trap_holyWaterA _holywater;

    private float _timer;

	public State_holyA_idle(trap_holyWaterA element)
	{
		_holywater = element;
	}

	public override void OnEnter()
	{	
        base.OnEnter();
        // Idle hides the bottle and the hand, and the timer restarts on every entry.
        _holywater.HolyWater_bullet.gameObject.SetActive(false);
        _holywater.Hand.gameObject.SetActive(false);
        _timer = 0;
    }
    public override void OnUpdate()
    {
        _timer += Time.deltaTime;

        if (_timer >= _holywater.WaitTime)
        { _timer = 0;
            _holywater.TransitionTo<State_holyA_playAct>();
        }
    }
}

class State_holyA_playAct : State
{
    trap_holyWaterA _holywater;

    private float _timer;

    public State_holyA_playAct(trap_holyWaterA element)
    {
        _holywater = element;
    }

    /// <summary>
    /// 1 when the player is to the right of the trap, else -1; the throw's x is mirrored by it.
    /// </summary>
    public static float XDirection(trap_holyWaterA trap)
    {
        // A player at exactly the trap's x counts as being to the left.
        return PlayerManager.Instance.ActivePlayer.transform.position.x > trap.transform.position.x ? 1 : -1;
    }

    /// <summary>
    /// The world point at t along the throw's curve: P0, P1 and P2 are in the trap's space, their x
    /// mirrored toward the player.
    /// </summary>
    public static Vector3 ThrowPoint(trap_holyWaterA trap, float t, float x_direction)
    {
        // Scaling by (x_direction, 1, 1) mirrors the control points about the trap's local
        // vertical axis before the transform. Because the curve is a weighted average of its
        // points, this mirrors the whole arc: P2 (3, 0, 0) becomes (-3, 0, 0) with the player on
        // the left.
        Vector3 mirror = new Vector3(x_direction, 1, 1);
        Vector3 p = trap.calculateBezierCurve(t, Vector3.Scale(trap.P0, mirror), Vector3.Scale(trap.P1, mirror), Vector3.Scale(trap.P2, mirror));
        return trap.transform.TransformPoint(p);
    }

    public override void OnEnter()
    {
        base.OnEnter();
        float _x_direction = XDirection(_holywater);
        _holywater.Hand.gameObject.SetActive(true);
        _holywater.Hand.Play("act", 0, 0f);
        // The hand turns around Y to face the player's side.
        _holywater.Hand_Pivot.localRotation = Quaternion.Euler(0, _x_direction > 0 ? 0 : 180, 0);

        // Ten points at t = i / 9 cover t from 0 to 1 inclusive, so the line ends where the bottle
        // lands if the player stays on the same side.
        int points = 10;
        _holywater.Line.positionCount = points;
        for (int i = 0; i < points; i++)
        {
            _holywater.Line.SetPosition(i, ThrowPoint(_holywater, i / (points - 1f), _x_direction));
        }
        _timer = 0;
    }

    public override void OnUpdate()
    {
        _timer += Time.deltaTime;

        if (_timer >= _holywater.WaitTimer2)
        {
            _timer = 0;
            _holywater.TransitionTo<State_holyA_drop>();
        }
    }
}

class State_holyA_drop : State
{
    trap_holyWaterA _holywater;

    private float _progress;
    private float _x_direction;

    public State_holyA_drop(trap_holyWaterA element)
    {
        _holywater = element;
    }

    public override void OnEnter()
    {
        base.OnEnter();
        // The direction is read again on entry, so the flight follows the player's side at the
        // moment of the drop.
        _x_direction = State_holyA_playAct.XDirection(_holywater);
        _progress = 0;
        _holywater.HolyWater_bullet.gameObject.SetActive(true);
    }

    public override void OnUpdate()
    {
        // The bottle flies along the curve at Progression per second.
        _progress = Mathf.Clamp01(_progress + Time.deltaTime * _holywater.Progression);
        _holywater.HolyWater_bullet.position = State_holyA_playAct.ThrowPoint(_holywater, _progress, _x_direction);

        // Clamping makes the last frame land exactly at t 1; the flight takes 1 / Progression
        // seconds, so 0.5 s at Progression 2.
        if (_progress >= 1f)
        {
            _holywater.TransitionTo<State_holyA_holyWater>();
        }
    }
}

class State_holyA_holyWater : State
{
    trap_holyWaterA _holywater;

    private float _timer;

    public State_holyA_holyWater(trap_holyWaterA element)
    {
        _holywater = element;
    }

    public override void OnEnter()
    {
        base.OnEnter();
        // The holy water lands where the bottle did, and is a hazard for AreaHazard seconds.
        Vector3 landing = _holywater.HolyWater_bullet.position;
        _holywater.HolyWater_bullet.gameObject.SetActive(false);
        _holywater.HolyWater_Area.transform.position = landing;
        _holywater.HolyWater_Area.SetActive(true);
        _holywater.ParticleEffect.transform.position = landing;
        _holywater.ParticleEffect.gameObject.SetActive(true);
        _holywater.ParticleEffect.Play();
        _timer = 0;
    }

    public override void OnUpdate()
    {
        _timer += Time.deltaTime;

        if (_timer >= _holywater.AreaHazard)
        {
            _timer = 0;
            _holywater.TransitionTo<State_holyA_idle>();
        }
    }

    /// <summary>
    /// Hides the area and the particles when this state is exited.
    /// </summary>
    public override void OnExit()
    {
        _holywater.HolyWater_Area.SetActive(false);
        _holywater.ParticleEffect.gameObject.SetActive(false);
    }
}
