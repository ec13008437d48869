/*
 * A pooled blade disk moved by setting Rigidbody2D velocity directly, with gravity off. It moves
 * vertically at V_Speed until it touches something, then turns toward the active player and rolls
 * sideways, reversing when a box check ahead hits layerCollision. If it loses contact it keeps
 * moving vertically and goes to Pool_Manager.Delete after Death_Timer seconds, unless it touches
 * something first. The pool drives it through PreLaunch, OnLaunch, OnReset and OnChecker.
 */
using UnityEngine;

public class blade_disk : MonoBehaviour, IPoolable
{
    // DoolPoller -----------------------
    public bool Poolable;
    // ------------------------ DoolPoller

    [Space]
    public Transform Avatar;
    public float H_Speed;
    public float V_Speed;
    public float Avatar_Rot_Speed;
    public float Cast_Offset;
    public float Cast_Y_SizeOffset;
    public float Death_Timer;
    public BoxCollider2D Collider;
    public LayerMask layerCollision;
    public bool GizmosOn;

    // local
    private int _state;// 0-Fall, 1-onGround, 2-Departure
    private float _rotationSpeed;
    private float _timer;
    private bool _ground;
    private Rigidbody2D _rigidBody;
    private Vector2 _velocity;
    /// <summary>
    /// Facing direction, +1 right or -1 left; set on landing and flipped by MoveToSides.
    /// </summary>
    private float _x_Direction = 1;

    void Start()
    {
        if (Collider != null) { Collider.isTrigger = false; } else { Debug.LogError("BoxCollider is emepty !"); }
        _state = 0;
        _rigidBody = GetComponent<Rigidbody2D>();
        _rigidBody.gravityScale = 0;
        _rotationSpeed = Avatar_Rot_Speed;
    }

    // Update is called once per frame
    void Update()
    {

        // state start behaviour
        if (_state == 0)
        {
            if (!_ground) { _velocity = new Vector2(0, V_Speed); _rigidBody.velocity = _velocity; }
            else
            {
                // A player at exactly the disk's x counts as being to the left.
                if (PlayerManager.Instance.ActivePlayer.transform.position.x > transform.position.x) { _x_Direction = 1; } else { _x_Direction = -1; }
                _state = 1;
            }
            return;
        }
        // state on ground behaviour
        else if (_state == 1)
        {
            // if lose contact with ground
            if (!_ground) { _timer = 0; _state = 2; _rigidBody.velocity = Vector2.zero; return; }

            MoveToSides();
            return;
        }
        // State Departure behaviour
        else if (_state == 2)
        {
            if (_ground) { _state = 1; return; }
            _velocity = new Vector2(0, V_Speed); _rigidBody.velocity = _velocity;
            _timer += Time.deltaTime;
            if (_timer > Death_Timer) { Pool_Manager.Instance.Delete(gameObject); }
            return;
        }
    }

    // Pool callbacks
    public void PreLaunch()
    {
        this.Poolable = true;
    }
    public void OnLaunch(Vector3 pos, Quaternion rot)
    {
        transform.position = pos;
        transform.rotation = rot;
        this.gameObject.SetActive(true);
    }
    /// <summary>
    /// Clears the state and timer so the next launch starts in the falling state, then deactivates
    /// the object.
    /// </summary>
    public void OnReset()
    {
        this._state = 0;
        this._timer = 0;
        this.gameObject.SetActive(false);
    }
    public bool OnChecker()
    {
        return Poolable;
    }

    // *********** secondary methods ***************
    void MoveToSides()
    {
        // check for obstacles ahead
        Vector2 _boxPos = new Vector2(transform.position.x + (Cast_Offset * _x_Direction), transform.position.y);
        Vector2 _boxSize = new Vector2(Collider.size.x, Collider.size.y - Cast_Y_SizeOffset);
        // Any collider on layerCollision inside the box flips the direction before velocity is
        // set. The box sits Cast_Offset ahead in the facing direction and is the collider's height
        // minus Cast_Y_SizeOffset.
        var result = Physics2D.OverlapBox(_boxPos, _boxSize, 0, layerCollision);

        // if contact with something
        if (result != null)
        {
            if (_x_Direction > 0) { _x_Direction = -1; } 
                else { _x_Direction = 1; }
        }

        // Movement;
        _velocity = new Vector2(H_Speed * _x_Direction , V_Speed);
        _rigidBody.velocity = _velocity;

        // Rotation
        if (_velocity.x < 0 & _ground) { Avatar.Rotate(Vector3.forward * (Time.deltaTime * _rotationSpeed)); }
        else if (_velocity.x > 0 & _ground) { Avatar.Rotate(Vector3.forward * (Time.deltaTime * _rotationSpeed * -1)); }

    }

    void OnCollisionEnter2D(Collision2D other)
    {
        // Any collision counts as ground, walls included; touching a MovingPlatform parents the
        // disk to it so it rides along.
        _ground = true;
        if (other.gameObject.tag == "MovingPlatform") { this.transform.parent = other.transform; }
    }
    void OnCollisionStay2D()
    {
        _ground = true;
    }
    void OnCollisionExit2D(Collision2D other)
    {
        // Leaving any one contact clears _ground even if others remain; OnCollisionStay2D sets it
        // again while contact lasts.
        _ground = false;
        if (other.gameObject.tag == "MovingPlatform") { this.transform.parent = null; }
    }

    private void OnDrawGizmos()
    {
        // Draws the same box check as MoveToSides, reading the BoxCollider2D on this object rather
        // than the Collider field.
        if (GizmosOn)
        {

            var _col = GetComponent<BoxCollider2D>();

            Gizmos.color = Color.yellow;

            Vector2 _boxPos = Vector2.zero;
            Vector2 _boxSize = new Vector2(_col.size.x, _col.size.y - Cast_Y_SizeOffset);

            if (_x_Direction > 0)
            {
                _boxPos = new Vector2(transform.position.x + (Cast_Offset), transform.position.y);
            }
            else
            {
                _boxPos = new Vector2(transform.position.x - (Cast_Offset), transform.position.y);

            }
            Gizmos.DrawWireCube(_boxPos, _boxSize);
        }
    }

}
