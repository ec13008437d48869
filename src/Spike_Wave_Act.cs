/*
 * Moves one wave spike each physics tick: up by WS_Speed along its own axes while local y is below
 * WS_Y_Offset and it has a parent, then down to local y -1.5, where it resets to rising and
 * disables this component.
 */
using UnityEngine;

public class Spike_Wave_Act : MonoBehaviour {
    public Obstacle_Data Data;
    private int _state;
	
	void FixedUpdate () {
        if(_state == 0)
        {
            if (this.transform.localPosition.y < Data.WS_Y_Offset && this.transform.parent != null)
                { this.transform.Translate(Vector2.up * Data.WS_Speed); }
            else
            { _state = 1; }
        }
        else if(_state == 1)
        {
            if (this.transform.localPosition.y > -1.5f) { this.transform.Translate(Vector2.down * Data.WS_Speed); }
            else
            {
                _state = 0;
                this.enabled = false;
            }
        }
        
	}
}
