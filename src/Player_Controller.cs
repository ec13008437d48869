/*
 * Provides the shared base for the player forms on top of FSMBase: input-driven motion, a camera
 * follow point, and scripted jump and fall arcs that set transform positions directly. A jump runs
 * JumpingStart, then JumpingActions each frame, then JumpingEnd; a fall runs FallingStart,
 * FallingActions and FallingEnd the same way. Both share Time_Jump, Y_Current, LastPosOnY and the
 * fall speed that JumpingEnd picks. The autopilot methods chain a fall, a walk to a target and the
 * hand-off to PlayerManager.
 */
using UnityEngine;

public abstract class Player_Controller : FSMBase {

    public PlayerData Data;

    public Vector2 CameraOffset = Vector2.zero;

    public Transform AvatarTransform;
    public Transform APointSide;
    public Transform BPointSide;
    public Transform SideOverLapGroup;

    public Transform APointTop;
    public Transform BPointTop;
    public Transform TopOverLapGroup;

    public bool GravityDown = true;
    public ParticleSystem DeathEffect;

    public LayerMask SolidLayer;
    public LayerMask MovementLayer;
    public LayerMask HeadLayer;

    public float CpointDivide;

    public bool CanMove;
    public bool Jumping;
    public bool Ground;
    public bool Falling;
    public bool AutoPolit;

    public Vector3 AutoPolit_Target { get; set; }

    [HideInInspector]
    public bool isDead;

    public float MinJumpHeight;
    public float MaxJumpHeight;
    public float JumpSpeed;
    public float FallSpeed;
    public bool CanDoubleJump;

    /// <summary>
    /// Set to -1 when GravityDown and +1 otherwise; it signs the fall term in FallingActions so the
    /// body falls toward the chosen ground side.
    /// </summary>
    protected int InverseGravity;

    protected float LastPosOnY;
    protected float HeightValue;
    protected float Time_Jump;
    protected float Maximum_Heighted;
    protected float Y_Current;
    protected float Fall_Jump_Speed;
    protected float ColliderAve;
    protected bool CanJump;
    protected bool MoveTowardGround;

    protected Vector2 GroundPoint = Vector2.zero;

    protected Vector3 Velocity = Vector3.zero;
    protected Vector3 PreviousPos = Vector3.zero;

    protected Transform AvatarCenter;
    protected Animator AvatarAnimator;

    protected Collider2D[] AllColliders;
    protected Collider2D TopCollider;

    public float YRayOffset;
    public float RayDepthAmound;
    public float RayDistance;
    protected const int RayAmount = 2;
    protected float RayDepth;
    protected RaycastHit2D[] Rays;

    public Vector2 CPoint { get; set; }

    /// <summary>
    /// True when the avatar's x scale is zero or negative; CameraTargetPoint uses it to pick the
    /// mirrored offset.
    /// </summary>
    public bool FaceDirection {
        get {
            if (AvatarTransform.localScale.x > 0) {
                return false;
            } else {
                return true;
            }
        }
    }

    public Rigidbody2D RigidBody { get; set; }

    protected bool HorizontalInputState;

    protected Vector3 SavedPos;

    public float Ground_Height { get; set; }
    private float _initialXScale;

    private int _fallState;
    private int _autoPilot_State;
    protected override void Awake(){
        base.Awake();
        RigidBody = GetComponent<Rigidbody2D>();
        if (AvatarTransform != null) {
            AvatarAnimator = AvatarTransform.GetChild(0).GetComponent<Animator>();
            _initialXScale = AvatarTransform.localScale.x;
            AvatarCenter = AvatarTransform.parent;
        } else {
            print("THRE IS NO AVATAR!!");
        }

        if (GravityDown) {
            InverseGravity = -1;
        } else {
            InverseGravity = 1;
        }
        // The fall speed starts at FallSpeed; JumpingEnd may raise it and FallingEnd restores it.
        Fall_Jump_Speed = FallSpeed;
        CPoint = new Vector2(0, CameraOffset.y);
    }


    #region Motion
    /// <summary>
    /// Moves only when CanMove is set, b is true and the horizontal axis exceeds 0.5 in size. The
    /// avatar and the side group turn toward the input using the starting x scale, and a step is
    /// taken only if the side area is clear of MovementLayer. Example: axis 1, speed 5, extraSpeed
    /// 1 and a 0.02 s frame give a 0.1-unit step.
    /// </summary>
    protected void xMovement(float speed, float extraSpeed, bool b) {
        if (CanMove) {
            float axis = GameInput.Horizontal;

            if (Mathf.Abs(axis) > 0.5f && b) {
                float flip = axis > 0 ? _initialXScale : -1 * _initialXScale;
                SideOverLapGroup.localScale = new Vector3(flip, SideOverLapGroup.localScale.y,
                    SideOverLapGroup.localScale.z);
                AvatarTransform.localScale = new Vector3(flip, AvatarTransform.localScale.y,
                    AvatarTransform.localScale.z);

                var hit = Physics2D.OverlapArea(APointSide.position, BPointSide.position, MovementLayer);
                if (!hit) {
                    HorizontalInputState = true;
                    transform.Translate(new Vector3(axis * speed * Time.deltaTime * extraSpeed, 0, 0));
                } else {
                    HorizontalInputState = false;
                }
            } else {
                HorizontalInputState = false;
            }
        } else {
            HorizontalInputState = false;
        }
    }

    /// <summary>
    /// Moves at the given speed with no extra multiplier, as a run does.
    /// </summary>
    protected void xMovement(float speed) {
        xMovement(speed, 1.0f, true);
    }

    protected void yMovement(float speed, bool b) {
        if (CanMove) {
            float axis = GameInput.Vertical;

            if (Mathf.Abs(axis) > 0.5f && b) {
                transform.Translate(new Vector3(0, axis * Time.deltaTime * speed, 0));
            }
        }
    }
    #endregion

    #region CameraInterAction
    /// <summary>
    /// Eases CPoint toward the offset on the facing side with t = |horizontal| × CpointDivide,
    /// which Lerp clamps to 0–1. Example: full input with CpointDivide 0.1 closes 10% of the gap
    /// per call, and with no input the point holds still. The result is CPoint in world space.
    /// </summary>
    public virtual Vector2 CameraTargetPoint() {
        if (CanMove) {
            Vector2 rightCPoint = new Vector3(CameraOffset.x, CameraOffset.y);
            Vector2 leftCPoint = new Vector3(-CameraOffset.x, CameraOffset.y);
            CPoint = Vector2.Lerp(CPoint, FaceDirection ? leftCPoint : rightCPoint,
                Mathf.Abs(GameInput.Horizontal) * CpointDivide);
        }
        return transform.TransformPoint(CPoint);
    }
    #endregion

	#region Common Methods
	/// <summary>
	/// Returns the form to idle and clears jump and fall progress; PlayerManager calls this on the
	/// form being hidden.
	/// </summary>
	public void ResetProperties() {
        if (ActiveState != "idle") {
            ActiveState = "idle";
        }
        HeightValue = MinJumpHeight;
        Maximum_Heighted = 0;
        Time_Jump = 0;
        Y_Current = 0;
        MoveTowardGround = false;
        TopCollider = null;
    }

    /// <summary>
    /// Flips the x scale when b is true and the z scale is positive; it never checks the current x,
    /// so two calls flip the avatar back.
    /// </summary>
    public void InverseAvatarToLeft(bool b) {
        if (b) {
            if (Mathf.Sign(AvatarTransform.localScale.z) > 0) {
                AvatarTransform.localScale = new Vector3(-1 * AvatarTransform.localScale.x,
                    AvatarTransform.localScale.y, AvatarTransform.localScale.z);
            }
        }
    }

    /// <summary>
    /// The hit's collider converts to true when a HeadLayer collider lies within 2 units straight
    /// up from the transform's origin.
    /// </summary>
    public bool CheckHeadRoom() {
        RaycastHit2D hit = Physics2D.Raycast(transform.position, Vector2.up, 2f, HeadLayer);
        return hit.collider;
    }

    protected void AllColliderState(bool b) {
        foreach (var c in AllColliders) {
            c.enabled = b;
        }
    }

    #endregion

    #region Jump Physics
    protected void JumpingStart() {
        Jumping = true;
        CanJump = true;
        HeightValue = MinJumpHeight;
        LastPosOnY = transform.position.y;
    }

    /// <summary>
    /// Height follows Y = H − (t − √H)², where t grows by JumpSpeed per second, so the peak H comes
    /// at t = √H. Example: H = 4 gives 0 at t = 0, 4 at t = 2 and 0 at t = 4, and later values go
    /// below takeoff. Holding jump while CanJump adds t to H, clamped between MinJumpHeight and
    /// MaxJumpHeight.
    /// </summary>
    protected void JumpingActions() {
        TopCollider = Physics2D.OverlapArea(APointTop.position, BPointTop.position, HeadLayer);

        if (GameInput.JumpReleased && !CanDoubleJump) {
            CanJump = false;
        }

        if (Jumping) {
            // A collider in the head area freezes the arc: neither t nor the position changes on
            // that frame.
            if (!TopCollider) {
                Time_Jump += Time.deltaTime * JumpSpeed;
                if (GameInput.JumpHold && Jumping && CanJump) {
                    HeightValue += Time_Jump;
                    HeightValue = Mathf.Clamp(HeightValue, MinJumpHeight, MaxJumpHeight);
                }
                Y_Current = -Mathf.Pow(Time_Jump - Mathf.Pow(HeightValue, 0.5f), 2) + HeightValue;

                var vect = Vector2.zero;

                if (Y_Current > Maximum_Heighted) {
                    Maximum_Heighted = Y_Current;
                }

                if (GravityDown) {
                    vect = new Vector2(transform.position.x, Y_Current + LastPosOnY);
                } else {
                    vect = new Vector2(transform.position.x, LastPosOnY - Y_Current);
                }
                transform.position = vect;
            }
        }
    }

    /// <summary>
    /// Picks the next fall speed from the height the jump reached. Example with MaxJumpHeight 5: H
    /// = 4 is below 4.25, giving FallSpeed + 1; H = 4.4 is below 4.5 and above the minimum, giving
    /// + 0.5; otherwise the speed is left unchanged.
    /// </summary>
    protected void JumpingEnd() {
        TopCollider = null;
        Jumping = false;
        Y_Current = 0;
        Maximum_Heighted = 0;
        Time_Jump = 0;
        if (HeightValue < MaxJumpHeight - 0.75f) {
            Fall_Jump_Speed = FallSpeed + 1;
        } else if (HeightValue < MaxJumpHeight - 0.5f && HeightValue > MinJumpHeight) {
            Fall_Jump_Speed = FallSpeed + 0.5f;
        }
        HeightValue = MinJumpHeight;
    }
    #endregion

    #region Fall Physics
    protected void FallingStart() {
        LastPosOnY = transform.position.y;
        _fallState = 0;
    }

    protected void FallingActions() {
       
        // At 9 or more units per second vertically, the ground rays reach twice as deep;
        // FallingEnd restores the depth.
        if (Mathf.Abs(Velocity.y) >= 9)
        {
            RayDepth = RayDepthAmound * 2;
        }

        #region Falling Things
        // Stage 0 falls along Y = start + InverseGravity × t², with t growing by Fall_Jump_Speed
        // per second; a speed of 2 for 0.5 s gives t = 1, one unit past the start. Once Ground is
        // set, the first ray with a hit chooses stage 1 when the body has no parent, or stage 2
        // otherwise.
        if (_fallState == 0) {
            if (Falling) {
                if (!Ground) {
                    Time_Jump += Time.deltaTime * Fall_Jump_Speed;
                    Y_Current = InverseGravity * Mathf.Pow(Time_Jump, 2) +
                                LastPosOnY;
                    var vect = new Vector2(transform.position.x,
                        Y_Current);
                    transform.position = vect;
                }
            }
            if (Ground) {
                if (!MoveTowardGround) {
                    foreach (var hit in Rays) {
                        if (hit.collider != null) {
                            if (transform.parent == null) {
                                GroundPoint = hit.point;
                                MoveTowardGround = true;
                                _fallState = 1;
                                break;
                            } else {
                                _fallState = 2;
                                break;
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region IfMoveTowardGround
        // Stage 1 steps 0.1 units per call toward the stored ground height. Within about 0.03
        // units (0.001 squared), it rests just above that point, or restarts the fall from there
        // if Ground was lost.
        if (_fallState == 1) {
            if (MoveTowardGround) {
                var endGround = new Vector2(transform.position.x, GroundPoint.y);
                var move = Vector2.MoveTowards(transform.position, endGround, 0.1f);
                var vectorDis = Vector2.SqrMagnitude(endGround - move);
                if (vectorDis <= 0.001f && Ground) {
                    MoveTowardGround = false;
                    transform.position = new Vector2(transform.position.x, GroundPoint.y + 0.001f);
                } else if (vectorDis <= 0.001f && !Ground) {
                    MoveTowardGround = false;
                    Time_Jump = 0;
                    LastPosOnY = transform.position.y;
                    Y_Current = 0;
                    _fallState = 0;
                } else {
                    transform.position = move;
                }
            }
        }
        #endregion

        if (_fallState == 2) {
            transform.localPosition = new Vector2(transform.localPosition.x, 0f);
            MoveTowardGround = false;
        }
    }

    /// <summary>
    /// Restores the default fall speed and ray depth. On landing, Ground_Height is the floored y,
    /// so 3.7 gives 3.
    /// </summary>
    protected void FallingEnd() {
        Falling = false;
        MoveTowardGround = false;
        HeightValue = MinJumpHeight;
        Y_Current = 0;
        Maximum_Heighted = 0;
        Time_Jump = 0;
        Fall_Jump_Speed = FallSpeed;
        RayDepth = RayDepthAmound;
        if (Ground) {
            Ground_Height = Mathf.Floor(transform.position.y);
        }
    }
    #endregion

	#region Wait State Methods

	protected void wait_Enter() {
        print("I'm in Wait State !!");
        CanMove = false;
    }

    #endregion


    #region Disappear State Methods
    /// <summary>
    /// Movement is cleared first so that HorizontalInputState reads false. The death effect is a
    /// separate instance, so it still plays after this object is hidden; only the exact
    /// Vamp_Controller type gets it one unit higher.
    /// </summary>
    protected void disappear_Enter() {
        xMovement(0, 0, false);
        CanMove = false;
        gameObject.SetActive(false);
        if (isDead) {
            Vector3 vect = (GetType() == typeof(Vamp_Controller))
                ? transform.position + new Vector3(0, 1f, 0)
                : transform.position;
            ParticleSystem ps = Instantiate(DeathEffect, vect, Quaternion.identity);
            ps.Play();
        }
    }
    #endregion

    #region AutoPilot State Methods
    /// <summary>
    /// A Bat first asks the manager to switch to the Vamp; GameInput.AutoPilot is a static flag, so
    /// it stays set across the swap.
    /// </summary>
    protected void autoPilot_Enter() {
        if (GetType() == typeof(Bat_Controller)) {
            PlayerManager.Instance.PlayerToVamp();
        }
        GameInput.AutoPilot = true;
    }


    /// <summary>
    /// Stage 0 chooses between falling (1) and walking (2). Stage 1 runs the fall until the body is
    /// grounded and snapping is done. Stage 2 walks at VampMoveSpeed, reading GameInput.Horizontal,
    /// until the squared distance to AutoPolit_Target is 0.01 or less, then ends play without a
    /// death effect.
    /// </summary>
    protected void autoPilot_Update() {
        if (_autoPilot_State == 0) {
            if (!Ground) {
                FallingStart();
                _autoPilot_State = 1;
            } else {
                _autoPilot_State = 2;
            }
        } else if (_autoPilot_State == 1) {
            FallingActions();
            if (Ground) {
                if (!MoveTowardGround) {
                    _autoPilot_State = 2;
                    FallingEnd();
                }
            }
        } else if (_autoPilot_State == 2) {

            var distance = (AutoPolit_Target - transform.position).sqrMagnitude;

            if (distance > 0.01f) {
                xMovement(Data.VampMoveSpeed, 1.0f, true);
            } else {
                PlayerManager.Instance.FinishPlay(false);
            }
        }
    }
    #endregion


}
