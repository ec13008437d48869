/*
 * Emits a travelling wave of spikes between Left_Handle and Right_Handle. Start builds a fixed
 * pool of WS_Amout_Spikes inactive clones and a list of slots every 0.5 units. Every WS_Delay
 * seconds, Update puts the oldest spike at the next slot and enables its Spike_Wave_Act, which
 * raises and lowers it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class spike_wave : MonoBehaviour {

    public Obstacle_Data Data;

    public GameObject Avatar_Spike;
    public Transform Right_Handle;
    public Transform Left_Handle;

    public bool OnGizmos;

    private float _distance;
    private float _timer;
    private int _iteration;
    const float _unit = 0.5f;
    private Queue<Spike_Wave_Act> _spikes;
    private Vector2[] _positions;
    private Spike_Wave_Act _tagetSpike;
    private int _state; // 0- generate, 1- wait
    private int _posStep = 1;

    void Start () {
        this._distance = Vector2.Distance(this.Right_Handle.position, this.Left_Handle.position);
        // The slot count is the handle distance over 0.5, truncated: a distance of 3 gives 6
        // slots.
        _iteration = (int)(_distance / _unit);
        _spikes = new Queue<Spike_Wave_Act>();
        _positions = new Vector2[_iteration];
        this.Avatar_Spike.SetActive(false);

        for (int i = 0; i < Data.WS_Amout_Spikes; i++)
        {
            var temp_Spike = Instantiate(Avatar_Spike, Vector2.down, Quaternion.identity).GetComponent<Spike_Wave_Act>();
            temp_Spike.transform.parent = transform;
            temp_Spike.transform.localPosition = Vector2.down;
            temp_Spike.gameObject.SetActive(false);
            _spikes.Enqueue(temp_Spike);
        }

        for (int i = 0; i < _iteration; i++)
        {
            Vector2 _pos = new Vector2(Left_Handle.localPosition.x + (i * _unit), -1.2f);
            _positions[i] = _pos;
        }

        this._posStep = 1;
        this._state = 0;

        this.OnGizmos = false;
    }
	
	void Update () {
		if(_state == 0)
        {
            this._tagetSpike = _spikes.Dequeue();
            this._tagetSpike.transform.localPosition = _positions[this._posStep];
            this._tagetSpike.gameObject.SetActive(true);
            this._tagetSpike.enabled = true;
            this._timer = 0;
            this._state = 1;
            // The spike goes straight to the back of the queue, so each is reused after
            // WS_Amout_Spikes emissions, whether or not its rise and fall has finished.
            _spikes.Enqueue(_tagetSpike);
        }
        else if (_state == 1)
        {
            this._timer += Time.deltaTime;

            if (this._timer > this.Data.WS_Delay)
            {
                // Slots run from 1 to _iteration - 1 and wrap to 1, so slot 0 is never used and at
                // least two slots are needed; with 6 slots the order is 1, 2, 3, 4, 5, 1.
                if (this._posStep == _iteration - 1) { _posStep = 1; }  else { _posStep += 1; }
                this._state = 0;
            }
        }

	}
    private void OnDrawGizmos()
    {
        // Start clears OnGizmos, so these markers show only until play begins.
        if (this.OnGizmos)
        {
            float distance = Vector2.Distance(this.Right_Handle.position, this.Left_Handle.position);
            int amountIterator = (int)(distance / _unit);

            for (int i = 1; i < amountIterator; i++)
            {
                // Set spike at default point
                Vector2 _pos = new Vector2(Left_Handle.localPosition.x + (i * _unit), 0);

                Gizmos.DrawWireSphere(transform.TransformPoint(_pos), 0.1f);

            }
        }
    }
}
