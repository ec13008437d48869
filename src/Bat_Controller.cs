/*
 * Drives the bat form of the player as a state controller built on Player_Controller. Each frame
 * Update casts downward rays at both sides of the circle collider to set Ground and Falling. It
 * also parents the bat to any moving platform under it, derives Velocity from the position change,
 * and counts down a timer that hands control back to vampire form through PlayerManager. The idle,
 * jump and fall handlers read those flags and GameInput to change ActiveState, whose values match
 * the method name prefixes. OnDrawGizmos redraws the same rays and other debug shapes in the
 * editor.
 */
using UnityEngine;

public class Bat_Controller : Player_Controller {

    public GameObject WingEffect;
    public float BatMoveSpeed;

    public TextMesh Text;

    // PROPERTIES
    public CircleCollider2D CirlceCollider { get; set; }
    public float BatRestorTime { get; set; }

    protected override void Awake() {
        base.Awake();
        // Cached here because Init reads its radius to place the ground rays.
        CirlceCollider = GetComponent<CircleCollider2D>();

        // Sized from RayAmount; Update fills every slot, but only slots 0 and 1 get a side offset,
        // and Ground reads just those two.
        Rays = new RaycastHit2D[RayAmount];
    }

    // Use this for initialization
    protected override void Init () {
        base.Init();

        // Horizontal offset of each ground ray from the centre is the radius plus RayDistance, so
        // radius 0.5 and RayDistance 0.1 start the rays 0.6 units to the left and right.
        ColliderAve = CirlceCollider.radius + RayDistance;
        RayDepth = RayDepthAmound;

        WingEffect.SetActive(false);

        // Countdown in seconds before reverting to vampire form, restarted from BatDeadline.
        BatRestorTime = PlayerManager.Instance.BatDeadline;
	}

    // Update is called once per frame
    protected override void Update () {
        base.Update();

        for (int i = 0; i <= Rays.Length - 1; i++) {

            float x = 0;

            // Index 0 is the right-side ray and index 1 the left-side one; any further index keeps
            // x = 0.
            if ( i == 0 ) {
                x = ColliderAve + transform.position.x;
            }
            if ( i == 1) {
                x = - ColliderAve + transform.position.x;
            }

            Vector2 rayCastPos = new Vector2( x, YRayOffset + transform.position.y);

            Rays[i] = Physics2D.Raycast(rayCastPos, Vector2.down, RayDepth, SolidLayer);
        }

        // RaycastHit2D converts to true when the ray hit a collider, so one hit under either edge
        // counts as grounded.
        Ground = Rays[0] || Rays[1];
        Falling = !Ground && !Jumping;

        // A MovingPlatform hit parents the bat to it and stops the loop; other rays clear the
        // parent, so the bat ends unparented only when no ray found a platform.
        foreach (RaycastHit2D ray in Rays) {
            if (ray.collider != null && ray.collider.tag == "MovingPlatform") {
                transform.parent = ray.collider.transform;
                break;
            }
            else {
                transform.parent = null;
            }
        }

        // Measured from actual movement since the last frame, so motion carried by a parent
        // platform is included.
        Velocity = ( transform.position - PreviousPos ) / Time.deltaTime;
        PreviousPos = transform.position;

        BatRestorTime -= Time.deltaTime;
        // With BatDeadline 5 the switch back happens after about five seconds of frames, and the
        // counter restarts for the next bat phase.
        if ( BatRestorTime <= 0.001f) {
            BatRestorTime = PlayerManager.Instance.BatDeadline;
            PlayerManager.Instance.PlayerToVamp();
        }

        Text.text = ActiveState;
    }

    #region STATES
    /// <summary>
    /// Idle while the game runs, wait otherwise.
    /// </summary>
    protected override string DefaultState {
        get {
            if ( GameManager.Instance.Running ) {
                return "idle"; 
            }
            else {
                return "wait";
            }
        }
    }

    void idle_Enter() {
    }
    void idle_Update() {

        xMovement(1f);

        // A jump only starts from the ground and when no jump is already in progress.
        if ( Ground && !Jumping && GameInput.JumpPressed) {
            ActiveState = "jump";
        }
        if ( !Ground && Falling) {
            ActiveState = "fall";
        }
    }

    void jump_Enter() {
        JumpingStart();
        AvatarAnimator.SetTrigger("jump");

        // Turning an already active effect off and on enables it again, so anything that starts on
        // enable plays again for each jump.
        if ( WingEffect.activeSelf) {
            WingEffect.SetActive(false);
            WingEffect.SetActive(true);
        } else {
            WingEffect.SetActive(true);
        }

    }
    void jump_Update() {

        xMovement(BatMoveSpeed);

        JumpingActions();

        // Double jump: re-primes the jump fields from the current height, so the ascent starts
        // over from MinJumpHeight with a fresh timer.
        if ( GameInput.JumpPressed && CanDoubleJump && Jumping ) {
            Jumping = true;
            CanJump = true;
            LastPosOnY = transform.position.y;
            HeightValue = MinJumpHeight;
            Maximum_Heighted = 0;
            Time_Jump = 0;
            AvatarAnimator.SetTrigger("jump");

            if ( WingEffect.activeSelf) {
                WingEffect.SetActive(false);
                WingEffect.SetActive(true);
            } else {
                WingEffect.SetActive(true);
            }

        }

        // Switches to fall once the current height drops below the recorded peak, or when the top
        // collider touches something.
        if ( Y_Current < Maximum_Heighted && Jumping && !Falling) {
            ActiveState = "fall";
        }

        if ( TopCollider) {
            ActiveState = "fall";
        }

    }

    /// <summary>
    /// Hides the wing effect and lets the base class finish the jump before another state takes
    /// over.
    /// </summary>
    void jump_Exit() {
        WingEffect.SetActive(false);
        JumpingEnd();
    }

    void fall_Enter() {
        FallingStart();
    }
    void fall_Update() {
        FallingActions();

        xMovement(BatMoveSpeed);

        // Pressing jump while falling re-enters jump, which runs jump_Enter again.
        if ( GameInput.JumpPressed) {
            ActiveState = "jump";
        }else
        if ( Ground && !MoveTowardGround) {
            ActiveState = "idle";
        }
    }
    void fall_Exit() {
        FallingEnd();

    }
    #endregion STATES

    void OnDrawGizmos() {

        CircleCollider2D cCollider = GetComponent<CircleCollider2D>();
        float rayCastY = YRayOffset + transform.position.y;
        float x = 0;
        // Recomputed here so the rays can be drawn in edit mode before Init runs; this writes the
        // shared ColliderAve field.
        ColliderAve = cCollider.radius + RayDistance;

        for ( int i = 0; i <= 1; i++) {
            if ( i == 0 ) {
                x = ColliderAve + transform.position.x;
            }
            if ( i == 1) {
                x = - ColliderAve + transform.position.x;
            }

            var rayOrigin = new Vector2(x,rayCastY);

            // RayDepth is only assigned in Init, so outside play mode the configured
            // RayDepthAmound is drawn instead.
            if (Application.isPlaying) {
                Debug.DrawRay(rayOrigin, Vector2.down * RayDepth , Color.red);
            } else {
                Debug.DrawRay(rayOrigin, Vector2.down * RayDepthAmound , Color.red);
            }
        }

        if ( cCollider ) {
            Gizmos.DrawWireSphere(new Vector3(transform.position.x, transform.position.y + cCollider.offset.y, transform.position.z), cCollider.radius);
        }

        if (APointSide && BPointSide ) {
            // Width and height are the axis-aligned gaps between the two points, and the box is
            // centred on their midpoint, so each pair marks opposite corners.
            float width = Vector3.Distance(new Vector3(APointSide.position.x, 0, 0), new Vector3(BPointSide.position.x, 0, 0));
            float height = Vector3.Distance(new Vector3(0, APointSide.position.y, 0), new Vector3(0, BPointSide.position.y, 0));

            Vector3 dir = APointSide.position - BPointSide.position;
            Vector3 center = APointSide.position - dir * 0.5f;

            Gizmos.color = Color.white;
            Gizmos.DrawWireCube(center, new Vector3(width, height, 0));
        }
        if (APointTop && BPointTop ) {
            float width = Vector3.Distance(new Vector3(APointTop.position.x, 0, 0), new Vector3(BPointTop.position.x, 0, 0));
            float height = Vector3.Distance(new Vector3(0, APointTop.position.y, 0), new Vector3(0, BPointTop.position.y, 0));

            Vector3 dir = APointTop.position - BPointTop.position;
            Vector3 center = APointTop.position - dir * 0.5f;

            Gizmos.color = Color.green;
            Gizmos.DrawWireCube(center, new Vector3(width, height, 0));
        }

        Debug.DrawRay(transform.position , Vector2.up * 2 , Color.red);

        Vector3 rightPos = new Vector3(CameraOffset.x, CameraOffset.y, 0);
        Vector3 leftPos = new Vector3(-CameraOffset.x, CameraOffset.y, 0);

        // Camera target preview: blends from CPoint toward the left or right CameraOffset, chosen
        // by FaceDirection, by horizontal input times CpointDivide; Lerp clamps that factor to
        // 0..1.
        Vector3 resulPos =  Vector3.Lerp(CPoint, FaceDirection ? leftPos : rightPos , Mathf.Abs(GameInput.Horizontal) * CpointDivide);
        Gizmos.DrawWireSphere(transform.TransformPoint(resulPos), 0.1f);

    } 
}
