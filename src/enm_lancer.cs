/*
 * Plays "animation_lancer_attack" from its start on a timer. The timer starts at -First_Delay, so
 * First_Delay 1 and Delay 2 attack first at 3 s, then about every 2 s.
 */
using UnityEngine;

public class enm_lancer : MonoBehaviour {
    public Animator Avatar_Animator;
    public float Delay;
    public float First_Delay;

	private int _state;
	private float _timer;
	
	void Start () {
		_state = 0;
		_timer = -First_Delay;
	}
	
	void Update () {
		
		if(_state == 0)
		{
		_timer += Time.deltaTime;
		if(_timer >= Delay)
		{
			_state = 1;
			_timer = 0;
		}
		}
		else if(_state == 1)
		{
			Avatar_Animator.Play("animation_lancer_attack",0, 0);
			_state = 0;
		}
	}
}
