using UnityEngine;

/// <summary>
/// Holy-water trap run as states; idle is the default.
/// </summary>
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

    protected override void Awake(){
        base.Awake();
        // DefaultState is also added to AllStates so transitions can find it.
        DefaultState = new State_holyA_idle(this);
        AllStates.Add(DefaultState);
        AllStates.Add(new State_holyA_playAct(this));
        AllStates.Add(new State_holyA_drop(this));
        AllStates.Add(new State_holyA_holyWater(this));
    }
    protected override void OnStart()
    {
        base.OnStart();
        this.BoxCollider = HolyWater_Area.GetComponent<BoxCollider2D>();
        ParticleEffect.gameObject.SetActive(false);
        HolyWater_Area.gameObject.SetActive(false);
    }

    /// <summary>
    /// Quadratic Bezier: at t 0.5 the result is 0.25*p0 + 0.5*p1 + 0.25*p2.
    /// </summary>
    public Vector3 calculateBezierCurve(float t, Vector3 p0, Vector3 p1, Vector3 p2)
    {
        Vector3 Result = new Vector3();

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
        var _transform = this.GetComponent<Transform>();
        Gizmos.color = Color.yellow;

        if (!Application.isPlaying) 
        {
            Gizmos.DrawWireSphere(_transform.TransformPoint(P0), .1f);
            Gizmos.DrawWireSphere(_transform.TransformPoint(P1), .1f);
            Gizmos.DrawWireSphere(_transform.TransformPoint(P2), .1f);

            Gizmos.DrawLine(_transform.TransformPoint(P0), _transform.TransformPoint(P1));
            Gizmos.DrawLine(_transform.TransformPoint(P1), _transform.TransformPoint(P2));
        }
        else
        {
            float _x_direction = 1;
            float _playerPos = PlayerManager.Instance.ActivePlayer.transform.position.x;

            if (_playerPos > _transform.position.x) 
            { _x_direction = 1; }
            else
            { _x_direction = -1; }

            // In play mode only the landing point is shown, mirrored in x toward the player.
            Vector2 _pos = new Vector2(P2.x * _x_direction , P2.y);
            Gizmos.DrawWireSphere(_transform.TransformPoint(_pos), .25f);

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
        // Entering idle hides the bullet and hand, and the wait restarts from zero.
        _holywater.HolyWater_bullet.gameObject.SetActive(false);
        _holywater.Hand.gameObject.SetActive(false);
        _timer = 0;
    }
    public override void OnUpdate()
    {
        _timer += Time.deltaTime;

        // After WaitTime seconds idle hands over to the play-act state.
        if (_timer >= _holywater.WaitTime)
        { _timer = 0;
            _holywater.TransitionTo<State_holyA_playAct>();
        }
    }
}
