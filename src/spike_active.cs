/*
 * Raises and lowers a row of spikes between Left_Point and Right_Point in a loop: wait
 * AS_Safe_Time, rise along AS_Curve for AS_Danger_Time, then sink back to AS_YOffset_Ground over
 * half a second. All spikes are built under Avatars_Group and move with it. Unless Destructible,
 * the group's BoxCollider2D spans the row and is on only while the spikes are up.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class spike_active : MonoBehaviour {

    public Obstacle_Data Data;
    public bool Destructible;
    public Transform Right_Point;
    public Transform Left_Point;
    public Transform Avatars_Group;
    public GameObject Avatar;

    private LineRenderer _line;
    public BoxCollider2D _collider;
    private int _Iteration;
    private int _state;
    private float _timer;
    private float _curve_Evaluate = 0;

    void Start () {
        float distance = Vector2.Distance(Right_Point.position, Left_Point.position);
        // One spike per whole world unit, placed from Left_Point's x in steps of 1: a distance of
        // 4.7 gives 4 spikes at offsets 0, 1, 2, 3.
        _Iteration = (int)distance;
        _line = GetComponent<LineRenderer>();
        _line.positionCount = 2;
        _line.SetPosition(1, Left_Point.position);
        _line.SetPosition(0, Right_Point.position);

        // generate 
        for (int i = 0; i < _Iteration; i++)
        {
            Vector2 _temPoint = new Vector2(Left_Point.position.x + i, Avatars_Group.position.y);
            var spike = Instantiate(Avatar, _temPoint , Quaternion.identity);
            spike.SetActive(true);
            spike.transform.parent = Avatars_Group.transform;
        }
        if (!Destructible)
        {
            Vector3 centerPoint = (Right_Point.localPosition + Left_Point.localPosition) / 2;
            this._collider = Avatars_Group.GetComponent<BoxCollider2D>();
            this._collider.size = new Vector2(distance, this._collider.size.y);
            this._collider.offset = new Vector2(centerPoint.x, this._collider.offset.y);
        }
        Avatars_Group.localPosition = new Vector2(Avatars_Group.localPosition.x, Data.AS_YOffset_Ground);
        _state = 0;
    }
	
	void Update () {
		// Wait Time state
		if(_state == 0)
		{
		_timer += Time.deltaTime;
		if(_timer > Data.AS_Safe_Time)
		{
			_timer = 0;
            if (!Destructible) { this._collider.enabled = true; }
            _state = 1;
		}
		}
        // Up spikes
		else if (_state == 1)
		{
			_timer += Time.deltaTime;
            // The curve is sampled at timer times AS_Speed, so AS_Speed 2 covers curve time 0 to 1
            // in half a second; the group's local x is set to 0 here.
            _curve_Evaluate = Data.AS_Curve.Evaluate(_timer * Data.AS_Speed);
			Vector2 _newPos = new Vector2(0, _curve_Evaluate);
			Avatars_Group.localPosition = _newPos;
			if(_timer > Data.AS_Danger_Time)
			{
				_timer = 0;
                if (!Destructible) { this._collider.enabled = false; }
                _state = 2;
			}
		}
        // down spikes
		else if(_state == 2)
		{
            _timer += Time.deltaTime;
            Vector2 finalPos = new Vector2(Avatars_Group.localPosition.x, Data.AS_YOffset_Ground);
            // Lerps with factor deltaTime times 6 for 0.5 s, then snaps to the ground offset so
            // every rise starts from the same height.
            Avatars_Group.localPosition = Vector2.Lerp(Avatars_Group.localPosition, finalPos, Time.deltaTime * 6);

			if(_timer > 0.5f)
			{
                Avatars_Group.localPosition = finalPos;
                _timer = 0;
				_state = 0;
			}
		}
	}

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(Right_Point.position, Left_Point.position);
    }
}
