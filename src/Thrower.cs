/*
 * Throws pooled objects on a timer: after Delay it plays "anime_thrower" once, and launch() spawns
 * Object at Respawn_Point (local to the thrower) and restarts the count.
 */
using UnityEngine;

public class Thrower : MonoBehaviour {
    public bool Can_Generate;
    public GameObject Object;
	public float Delay;
    public float Time_Offset;
    public Vector2 Respawn_Point;

    private int _state;
    private float _timer;
    private Animator _animator;

    // Use this for initialization
    void Start () {
        _state = 0;

        // Starting the timer at Time_Offset brings the first throw forward: Delay 2 with offset
        // 0.5 fires after 1.5 s.
        _timer = Time_Offset;
        Can_Generate = true;
        _animator = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () {
		if(_state == 0)
		{
			_timer += Time.deltaTime;
			if(_timer > Delay)
			{
				_timer = 0;
				_state = 1;
                Can_Generate = true;
			}
		}
		else if( _state == 1 && Can_Generate)
		{
            // play Animation -> generate object
            _animator.Play("anime_thrower", 0, 0f);
            // Can_Generate keeps the animation from restarting every frame; state 1 holds until
            // launch() returns to state 0.
            Can_Generate = false;
		}
	}
	private void launch()
	{
        Pool_Manager.Instance.Spawn(Object, this.transform.TransformPoint(Respawn_Point), Quaternion.identity);
		_state = 0;
	}
    private void OnDrawGizmos()
    {
        Vector3 _pos = transform.TransformPoint(this.Respawn_Point);
        
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(_pos, 0.1f);
    }
}
