/*
 * Drives a 2D platform character on top of Player_Controller. Each frame it casts two downward
 * foot rays to set Ground and Falling, parents itself to moving platforms, derives Velocity from
 * the change in position, feeds the animator, and runs the sprint and tele-dash timers. Movement
 * is a state machine keyed by strings: methods named after ActiveState values (idle_Enter,
 * run_Update, wallClimb_Exit and so on) pick the next state by assigning ActiveState. Climb and
 * wall rays start from Data points mirrored by FaceDirection and are cached in fields that later
 * states read. The turn states flip the static InverseMode and hand over through PlayerManager,
 * and OnDrawGizmos draws the same rays and boxes for the editor.
 */
using UnityEngine;

public class Vamp_Controller : Player_Controller
{
    /// <summary>
    /// Its GameObject is switched on and off by parryObject, and its ParryDone flag is what moves
    /// idle and run into the parry state.
    /// </summary>
    public ParryClass ParryWidow;
    public CapsuleCollider2D CapsulCollider;
    public ParticleSystem BigPoofEffect;
    public bool CanClimb;
    public bool CanTeleDash;
    public bool Climbing;
    public bool Sitting;
    public bool Sprinting;
    public bool Running;


    [Space]
    [Header("Tele-Dash Properties")]
    public VampTeleport TeleMechanic;
    /// <summary>
    /// TeleDone is set by tele_Exit and cleared by Update once TeleTimer reaches Data.TeleCoolDown.
    /// While it is set, idle and run refuse to enter "tele".
    /// </summary>
    public bool TeleDone;
    public float TeleTimer;

    protected override void Awake()
    {
        base.Awake();
        CapsulCollider = GetComponent<CapsuleCollider2D>();
        AllColliders = GetComponents<Collider2D>();
        Rays = new RaycastHit2D[RayAmount];
        // Needs a child named "plane" with a SpriteRenderer. If there is none, Find returns null
        // and GetComponent throws. The states tint this sprite to show which one is active.
        _plane = transform.Find("plane").GetComponent<SpriteRenderer>();

        // Horizontal distance from the centre to each foot ray. For example, a capsule 1 wide with
        // RayDistance 0.1 puts the rays 0.6 to each side.
        ColliderAve = (CapsulCollider.size.x / 2) + RayDistance;
    }
    //Protected or public Functions
    protected override void Init()
    {
        base.Init();
        InverseMode = false;
        _trail = GetComponent<TrailRenderer>();
        _sprintDuration = Data.SprintDuration;
        _sprintTimer = 0.0f;
        // RayDepth is the live ray length. The editor gizmo uses RayDepthAmound until play starts.
        RayDepth = RayDepthAmound;
    }
    protected override void Update()
    {
        base.Update();

        // Ray 0 is cast on the right and ray 1 on the left of the capsule, starting YRayOffset
        // above the pivot. Ground is true when either one hits SolidLayer.
        for (int i = 0; i <= Rays.Length - 1; i++)
        {
            float offset = 0.0f;
            if (i == 0)
            {
                offset = ColliderAve + transform.position.x;
            }
            if (i == 1)
            {
                offset = -ColliderAve + transform.position.x;
            }

            Vector2 position = new Vector2(offset, YRayOffset + transform.position.y);
            Vector2 direction = Vector2.down;

            Rays[i] = Physics2D.Raycast(position, direction, RayDepth, SolidLayer);
        }
        Ground = Rays[0].collider || Rays[1].collider;
        // Falling only counts when not grounded, not in a jump and not wall climbing. fall and the
        // jump cancel read this flag.
        Falling = !Ground && !Jumping && !Climbing;

        // The loop stops at the first ray that hits a "MovingPlatform" and parents to it, so the
        // character rides along. A ray that misses or hits anything else clears the parent, so a
        // platform under ray 1 alone still wins, because it is checked last.
        foreach (RaycastHit2D hit in Rays)
        {
            if (hit.collider != null && hit.collider.tag == "MovingPlatform")
            {
                transform.parent = hit.collider.transform;
                break;
            }
            else
            {
                transform.parent = null;
            }
        }
        // Velocity is measured from the change in position, not from a rigidbody. For example,
        // moving 0.1 units in a 0.02 s frame gives 5 units/s. It therefore includes platform
        // motion and teleport jumps.
        Velocity = (transform.position - PreviousPos) / Time.deltaTime;
        PreviousPos = transform.position;
        //Animations
        if (CanMove && gameObject.activeSelf)
        {
            AvatarAnimator.SetFloat("xVelocity", Mathf.Abs(Velocity.x));

            // In InverseMode the vertical speed is negated, so the animator sees rising and
            // falling the same way for the mirrored form.
            if (!InverseMode)
            {
                AvatarAnimator.SetFloat("yVelocity", Velocity.y);
            }
            else
            {
                AvatarAnimator.SetFloat("yVelocity", -1 * Velocity.y);
            }

  
            // While sprinting, the run blend is damped toward 1 and _extraSpeed becomes
            // Data.VampSprint. Once _sprintTimer passes _sprintDuration, the sprint ends and the
            // timer restarts from zero.
            if (Sprinting)
            {
                AvatarAnimator.SetFloat("blendingRun", 1, 0.1f, Time.deltaTime);
                _extraSpeed = Data.VampSprint;
                _sprintTimer += Time.deltaTime;
                
                if (_sprintTimer > _sprintDuration)
                {
                    _sprintTimer = 0.0f;
                    Sprinting = false;
                }
            }
            else
            {
                AvatarAnimator.SetFloat("blendingRun", 0, 0.1f, Time.deltaTime);
                _extraSpeed = 1.0f;
            }
            AvatarAnimator.SetBool("groundState", Ground);
            AvatarAnimator.SetBool("falling", Falling);
            AvatarAnimator.SetBool("hInputState", HorizontalInputState);
            AvatarAnimator.SetBool("jumped", Jumping);
            AvatarAnimator.SetBool("sitState", Sitting);
        }
        //Tele-Dash
        if (TeleDone)
        {
            TeleTimer += Time.deltaTime;
            if (TeleTimer >= Data.TeleCoolDown)
            {
                TeleTimer = 0.0f;
                TeleDone = false;
            }
        }
    }

    /// <summary>
    /// Quaternion.Lerp clamps value to 0..1, so values above 1 from the turn states leave the
    /// rotation at B.
    /// </summary>
    protected void Turn(Quaternion A, Quaternion B, float value)
    {
        AvatarCenter.rotation = Quaternion.Lerp(A, B, value);
    }
    protected void ResetAnimationsParams()
    {
        AvatarAnimator.SetFloat("xVelocity", 0);
        AvatarAnimator.SetFloat("yVelocity", 0);
        AvatarAnimator.SetBool("falling", false);
        AvatarAnimator.SetBool("hInputState", false);
        AvatarAnimator.SetBool("jumped", false);
    }
    /// <summary>
    /// A call while already sprinting adds another Data.SprintDuration instead of restarting. With
    /// SprintDuration 2, two calls give a 4-second sprint counted by the same _sprintTimer.
    /// </summary>
    public void Sprint()
    {
        if (!Sprinting)
        {
            Sprinting = true;
            _sprintDuration = Data.SprintDuration;
        }
        else
        {
            _sprintDuration += Data.SprintDuration;
        }
    }
    // Private Functions
    private void EdgeClimbing()
    {
        // With CanClimb false nothing is cast, and _h_Climb_Ray keeps its last result. That is why
        // every reader also checks CanClimb.
        if (CanClimb)
        {
            if (FaceDirection) {
                // When FaceDirection is true the local x of the ray point is negated, mirroring it
                // to the other side of the body.
                _h_ClimbPoint_A = transform.TransformPoint(new Vector2(-1 * Data.EdgeClimb_Ray_A.x, Data.EdgeClimb_Ray_A.y));
            }
            else {
                _h_ClimbPoint_A = transform.TransformPoint(Data.EdgeClimb_Ray_A);
            }
        _h_Climb_Ray = Physics2D.Raycast(_h_ClimbPoint_A, Vector2.down, Data.Climb_RayDis, Data.HighAutoClimb_Mask);
            // After a hit, a second 1-unit cast starting one unit above the point looks for a
            // higher surface in that band. If it finds one, that hit replaces the first, so the
            // climb target is the highest top within the unit above the point.
            if (_h_Climb_Ray.collider != null) {
                Vector2 middlePoint = new Vector2(_h_ClimbPoint_A.x, _h_ClimbPoint_A.y + 1);
                RaycastHit2D climb = Physics2D.Raycast(middlePoint, Vector2.down, 1, Data.HighAutoClimb_Mask);
                if (climb.collider != null)
                {
                    _h_Climb_Ray = climb;
                }
            }
        }
    }
    private void MidAutoClimbing()
    {
        if (CanClimb)
        {
            if (FaceDirection) {
                _m_Climb_PointRay = transform.TransformPoint(new Vector2(-1 * Data.MidAutoRayPoint.x, Data.MidAutoRayPoint.y));
            }
            else {
                _m_Climb_PointRay = transform.TransformPoint(Data.MidAutoRayPoint);
            }
            // Only the ray is stored here. jump_Enter decides from the hit height whether a mid
            // climb happens.
            _m_Climb_Ray = Physics2D.Raycast(_m_Climb_PointRay, Vector2.down, Data.Climb_RayDis, Data.MidAutoClimb_Mask);
        }
    }
    /// <summary>
    /// Casts the wall rays from the front and back points, mirrored by FaceDirection: the front
    /// one finds the wall to climb, the back one the wall to jump to.
    /// </summary>
    private void WallClimbing()
    {
        if (FaceDirection) {
            _wallClimbPoint_Front = transform.TransformPoint(new Vector2(-1 * Data.WallClimb_Ray_Front.x, Data.WallClimb_Ray_Front.y));
            _wallClimbPoint_Back = transform.TransformPoint(new Vector2(-1 * Data.WallClimb_Ray_Back.x, Data.WallClimb_Ray_Back.y));
        }
        else {
            _wallClimbPoint_Front = transform.TransformPoint(Data.WallClimb_Ray_Front);
            _wallClimbPoint_Back = transform.TransformPoint(Data.WallClimb_Ray_Back);
        }
        // The directions go through AvatarTransform.TransformVector, so flipping localScale.x in
        // SwapAvatarTransform reverses which world side counts as front and back.
        _wallClimbRay_F = Physics2D.Raycast(_wallClimbPoint_Front, AvatarTransform.TransformVector(Vector2.left).normalized, Data.WallClimb_Front_Dis, SolidLayer);
        _wallClimbRay_B = Physics2D.Raycast(_wallClimbPoint_Back, AvatarTransform.TransformVector(Vector2.right).normalized, Data.WallClimb_Back_Dis, SolidLayer);
    }
    private void SwapAvatarTransform()
    {
        // Negating localScale.x mirrors the avatar. It also flips the wall ray directions used by
        // WallClimbing and the gizmos.
        AvatarTransform.localScale = new Vector3(-1 * AvatarTransform.localScale.x, AvatarTransform.localScale.y, AvatarTransform.localScale.z);
    }

    private bool sitState()
    {
        // Any stick-down input past -0.1 counts as sitting. The wall climb uses a stricter -0.5 to
        // drop off.
        return GameInput.Vertical < -0.1f;
    }

    private void parryObject(bool b)
    {
        ParryWidow.gameObject.SetActive(b);
    }
    //Gizmos
    void OnDrawGizmos()
    {
        // The collider and ColliderAve are fetched again here because in edit mode Awake has not
        // run.
        CapsuleCollider2D collider = GetComponent<CapsuleCollider2D>();
        //Lazer casting
        float height = YRayOffset + transform.position.y;
        float offset = 0.0f;
        ColliderAve = (collider.size.x / 2) + RayDistance;
        for (int i = 0; i <= 1; i++)
        {
            if (i == 0)
            {
                offset = ColliderAve + transform.position.x;
            }
            if (i == 1)
            {
                offset = -ColliderAve + transform.position.x;
            }

            Vector2 position = new Vector2(offset, height);
            Vector2 direction = Vector2.down;

            if (Application.isPlaying)
            {
                Debug.DrawRay(position, direction * RayDepth, Color.red, 0.0f);
            }
            else
            {
                Debug.DrawRay(position, direction * RayDepthAmound, Color.red, 0.0f);
            }
        }
        //Collider dection visual
        if (collider)
        {
            Gizmos.color = Color.cyan;
            Gizmos.matrix = transform.localToWorldMatrix;
            float radius = collider.size.x * 0.5f;
            // The capsule is drawn as two circles whose centres are pulled in by the radius, plus
            // a box between them. A 1 x 2 capsule gives radius 0.5, circle centres at ±0.5 plus
            // the offset, and a 1 x 1 box.
            float topY = collider.size.y * 0.5f - radius + collider.offset.y;
            float bottomY = -(collider.size.y * 0.5f - radius) + collider.offset.y;

            Gizmos.DrawWireSphere(new Vector3(0, bottomY, 0), radius);
            Gizmos.DrawWireSphere(new Vector3(0, topY, 0), radius);
            Gizmos.DrawWireCube(new Vector2(0, collider.offset.y), new Vector2(collider.size.x, collider.size.y - collider.size.x));
            // Resetting the matrix makes the gizmos below use world coordinates.
            Gizmos.matrix = Matrix4x4.identity;
        }
        //Left Point Cube
        if (APointSide && BPointSide)
        {
            // The box spans the x and y gaps between the two points and is centred halfway between
            // them, so the points may sit at any pair of opposite corners.
            float SideX = Vector3.Distance(new Vector3(APointSide.position.x, 0, 0), new Vector3(BPointSide.position.x, 0, 0));
            float SideY = Vector3.Distance(new Vector3(0, APointSide.position.y, 0), new Vector3(0, BPointSide.position.y, 0));

            Vector3 AToB = APointSide.position - BPointSide.position;
            Vector3 Medium = APointSide.position - (AToB * 0.5f);

            Gizmos.color = Color.white;
            Gizmos.DrawWireCube(Medium, new Vector3(SideX, SideY, 0));
        }
        //Top Point Cube
        if (APointTop && BPointTop)
        {
            float SideX = Vector3.Distance(new Vector3(APointTop.position.x, 0, 0), new Vector3(BPointTop.position.x, 0, 0));
            float SideY = Vector3.Distance(new Vector3(0, APointTop.position.y, 0), new Vector3(0, BPointTop.position.y, 0));

            Vector3 AToB = APointTop.position - BPointTop.position;
            Vector3 Medium = APointTop.position - (AToB * 0.5f);

            Gizmos.color = Color.green;
            Gizmos.DrawWireCube(Medium, new Vector3(SideX, SideY, 0));
        }
        //Climb Point Ray
        Vector2 PointA = Vector2.zero;
        Vector2 Climb_Ray_Front = Vector2.zero;
        Vector2 Climb_ray_Back = Vector2.zero;
        if (FaceDirection) {
            PointA = transform.TransformPoint(new Vector2(-1 * Data.EdgeClimb_Ray_A.x, Data.EdgeClimb_Ray_A.y));
            Climb_Ray_Front = transform.TransformPoint(new Vector2(-1 * Data.WallClimb_Ray_Front.x, Data.WallClimb_Ray_Front.y));
            Climb_ray_Back = transform.TransformPoint(new Vector2(-1 * Data.WallClimb_Ray_Back.x, Data.WallClimb_Ray_Back.y));
        }
        else {
            PointA = transform.TransformPoint(Data.EdgeClimb_Ray_A);
            Climb_Ray_Front = transform.TransformPoint(Data.WallClimb_Ray_Front);
            Climb_ray_Back = transform.TransformPoint(Data.WallClimb_Ray_Back);
        }
        Gizmos.color = Color.yellow;
        Debug.DrawRay(PointA, Vector2.down * Data.Climb_RayDis);
        // _climbPoint is set only by autoClimb_Enter, so this marks the start point of the last
        // edge climb.
        Gizmos.DrawWireSphere(_climbPoint, 0.05f);
        Debug.DrawRay(Climb_Ray_Front, AvatarTransform.TransformVector(Vector2.left).normalized * Data.WallClimb_Front_Dis);
        Debug.DrawRay(Climb_ray_Back, AvatarTransform.TransformVector(Vector2.right).normalized * Data.WallClimb_Back_Dis);

        // Previews where a wall jump would land, using the same formula as wallClimb_Update.
        if (_wallClimbRay_B.collider != null)
        {
            Vector2 wallJumpPoint = Vector2.zero;
            if (FaceDirection)
            {
                wallJumpPoint.x = _wallClimbRay_B.point.x - (collider.size.x / 2) - s_wallOffset;
            }
            else
            {
                wallJumpPoint.x = _wallClimbRay_B.point.x + (collider.size.x / 2) + s_wallOffset;
            }
            wallJumpPoint.y = transform.position.y + collider.offset.y;
            Gizmos.DrawWireCube(wallJumpPoint, collider.size);
        }
        //Mid Auto climb Ray point
        Vector2 middlePoint = Vector2.zero;
        if (FaceDirection) {
            middlePoint = transform.TransformPoint(new Vector2(-1 * Data.MidAutoRayPoint.x, Data.MidAutoRayPoint.y));
        }
        else {
            middlePoint = transform.TransformPoint(Data.MidAutoRayPoint);
        }

        Debug.DrawRay(middlePoint, Vector2.down * Data.Climb_RayDis);
        Gizmos.DrawWireSphere(middlePoint, 0.1f);
        //Camera point
        Vector2 cam_A = new Vector2(CameraOffset.x, CameraOffset.y);
        Vector2 cam_B = new Vector2(-CameraOffset.x, CameraOffset.y);
        // Vector2.Lerp clamps its factor. With Horizontal 0.5 and CpointDivide 1, the point lies
        // halfway from CPoint toward the side offset opposite FaceDirection.
        Vector2 Camera_P = Vector2.Lerp(CPoint, FaceDirection ? cam_B : cam_A, Mathf.Abs(GameInput.Horizontal) * CpointDivide);
        Gizmos.DrawWireSphere(transform.TransformPoint(Camera_P), 0.1f);

        //Ground Centre Point
        Gizmos.color = Color.white;
        Gizmos.DrawWireSphere(GroundPoint, 0.1f);

    }
    //-----------------States---------------------
    protected override string DefaultState
    {
        get
        {
            // The machine starts in the "wait" state.
            return "wait";
        }
    }

    protected void idle_Enter()
    {
        CanMove = true;
        parryObject(true);
        print("Idle");
        _plane.color = Color.white;
    }
    protected void idle_Update()
    {
        // Idle still calls xMovement, with 0 extra speed, so sprinting has no effect here.
        xMovement(Data.VampMoveSpeed, 0, true);

        bool sit = sitState();

        // The checks are in priority order and only the first match changes state. Tele-dash beats
        // jump, jump beats run, and so on down to parry.
        if (CanTeleDash && !TeleDone && GameInput.TelePressed)
        {
            ActiveState = "tele";
        }
        else if (Ground && !Jumping && GameInput.JumpPressed)
        {
            ActiveState = "jump";
        }
        else if (Ground && Mathf.Abs(GameInput.Horizontal) > 0.1f)
        {
            // The run threshold is strictly above 0.1, and run returns to idle strictly below 0.1.
            // An input of exactly 0.1 keeps whichever state is current.
            ActiveState = "run";
        }
        else if (!Ground && Falling)
        {
            ActiveState = "fall";
        }
        else if (Ground && sit)
        {
            ActiveState = "sit";
        }
        else if(Ground && ParryWidow.ParryDone)
        {
            ActiveState = "parry";
        }
    }
    protected void idle_Exit()
    {

    }
    protected void run_Enter()
    {
        parryObject(true);
        Running = true;
        print("Run");
        _plane.color = Color.green;
    }
    protected void run_Update()
    {
        // Run passes _extraSpeed, so an active sprint from Update applies only in run, jump and
        // fall.
        xMovement(Data.VampMoveSpeed, _extraSpeed, true);
        if (CanTeleDash && !TeleDone && GameInput.TelePressed)
        {
            ActiveState = "tele";
        }
        else if (Ground && !Jumping && GameInput.JumpPressed)
        {
            ActiveState = "jump";
        }
        else if (!Ground && Falling)
        {
            ActiveState = "fall";
        }
        else if (Ground && Mathf.Abs(GameInput.Horizontal) < 0.1f)
        {
            ActiveState = "idle";
        }
        else if (Ground && ParryWidow.ParryDone)
        {
            ActiveState = "parry";
        }
    }
    protected void run_Exit()
    {
        Running = false;
        // The blend is set straight to 0 without damping, so leaving run cuts the sprint blend at
        // once.
        AvatarAnimator.SetFloat("blendingRun", 0);
    }
    protected void tele_Enter()
    {
        AvatarAnimator.SetTrigger("tele");
        parryObject(false);
        // Colliders are off for the whole dash and are switched back on in tele_Exit.
        AllColliderState(false);
        _trail.enabled = true;
        TeleMechanic.Teleport();
        print("Tele-Dash");
    }
    protected void tele_Update()
    {
        // The state only waits for TeleMechanic to report completion. The position change happens
        // on exit.
        if (TeleMechanic.TeleMechanicDone)
        {
            ActiveState = "idle";
        }
    }
    protected void tele_Exit()
    {
        TeleTimer = 0.0f;
        TeleDone = true;
        // Only the target x is taken and y is kept, so the dash moves horizontally. The target is
        // read before ResetTeleport runs.
        Vector2 targetPoint = TeleMechanic.TargetCalculate();
        transform.position = new Vector2(targetPoint.x, transform.position.y);
        TeleMechanic.ResetTeleport();
        AvatarAnimator.SetTrigger("OnIdle");
        AllColliderState(true);
        _trail.enabled = false;
    }

    protected void jump_Enter()
    {
        // Both climb rays are cast at jump start so a ledge in reach is taken at once, without a
        // jump frame first.
        JumpingStart();
        parryObject(false);
        MidAutoClimbing();
        EdgeClimbing();

        if (_m_Climb_Ray.collider != null && CanClimb)
        {
            // The hit height is measured from the pivot. For example, a hit at y 3.0 with the
            // pivot at 2.2 gives 0.8, which is below 1.1, so a mid climb starts. Any mid hit, even
            // a higher one, skips the edge-climb branch on this frame.
            float hitHeight = _m_Climb_Ray.point.y - transform.position.y;
            
            if (hitHeight < 1.1f)
            {
                _m_Climb_HitPoint = _m_Climb_Ray.point;
                ActiveState = "midAutoClimb";
            }
        }
        else if (_h_Climb_Ray.collider != null && CanClimb)
        {
            _h_Climb_HitPoint = _h_Climb_Ray.point;
            ActiveState = "autoClimb";
        }
        // The lines below still run after a climb state is chosen above.
        _plane.color = Color.red;
        print("Jump");
    }
    protected void jump_Update()
    {
        xMovement(Data.VampMoveSpeed, _extraSpeed, true);
        JumpingActions();
        EdgeClimbing();
        WallClimbing();

        if (_h_Climb_Ray.collider != null && CanClimb)
        {
            _h_Climb_HitPoint = _h_Climb_Ray.point;
            ActiveState = "autoClimb";
        }
        else if(_wallClimbRay_F.collider != null)
        {
            ActiveState = "wallClimb";
        }
        //Cancel jump
        else if (Y_Current < Maximum_Heighted && Jumping && !Falling)
        {
            ActiveState = "fall";
        }
        //Hit top
        else if (TopCollider)
        {
            ActiveState = "fall";
        }
    }
    protected void jump_Exit()
    {
        JumpingEnd();
    }

    protected void fall_Enter()
    {
        _plane.color = Color.blue;
        FallingStart();
        parryObject(false);
        print("Fall");
    }
    protected void fall_Update()
    {
        FallingActions();
        EdgeClimbing();
        xMovement(Data.VampMoveSpeed, _extraSpeed, true);
        
        if (_h_Climb_Ray.collider != null && CanClimb)
        {
            _h_Climb_HitPoint = _h_Climb_Ray.point;
            ActiveState = "autoClimb";
        }
        else if (Ground && GameInput.JumpPressed)
        {
            ActiveState = "jump";
        }
        else if (Ground && !MoveTowardGround && Mathf.Abs(GameInput.Horizontal) < 0.1f)
        {
            ActiveState = "idle";
        }
        else if (Ground && !MoveTowardGround && Mathf.Abs(GameInput.Horizontal) > 0.1f)
        {
            ActiveState = "run";
        }
    }
    protected void fall_Exit()
    {
        FallingEnd();
    }

    Vector2 _h_ClimbPoint_A;
    Vector2 _h_Climb_HitPoint;
    Vector2 _h_Climb_startP;
    Vector2 _h_Climb_lastP;
    RaycastHit2D _h_Climb_Ray;

    Vector2 _m_Climb_PointRay;
    Vector2 _m_Climb_HitPoint;
    RaycastHit2D _m_Climb_Ray;
    protected void autoClimb_Enter()
    {
        AvatarAnimator.SetTrigger("climb");
        parryObject(false);
        AllColliderState(false);
        if (FaceDirection) {
            // The end point is shifted from the ledge hit by EdgeClimb_HorizOffset, with the sign
            // mirrored by FaceDirection.
            _h_Climb_lastP = new Vector2(_h_Climb_HitPoint.x - Data.EdgeClimb_HorizOffset, _h_Climb_HitPoint.y);
        }
        else {
            _h_Climb_lastP = new Vector2(_h_Climb_HitPoint.x + Data.EdgeClimb_HorizOffset, _h_Climb_HitPoint.y);
        }
        // The start point keeps the current x and sits HighClimbVEndOffset below the ledge top, so
        // the body is first drawn straight up against the edge.
        _h_Climb_startP = new Vector2(transform.position.x, _h_Climb_HitPoint.y - Data.HighClimbVEndOffset);
        _climbPoint = _h_Climb_startP;
        print("High Auto Climb");
    }
    protected void autoClimb_Update()
    {
        // The body moves toward the start point at EdgeClimbTiming units per second until the
        // animation on layer 0 has played past its end. Then it snaps to the end point and turns
        // its colliders back on.
        transform.position = Vector2.MoveTowards(transform.position, _h_Climb_startP, Time.deltaTime * Data.EdgeClimbTiming);
        if (AvatarAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1 && !AvatarAnimator.IsInTransition(0))
        {   
            transform.position = _h_Climb_lastP;
            AvatarAnimator.SetTrigger("OnIdle");
            ActiveState = "idle";
            AllColliderState(true);
        }
    }
    protected void autoClimb_Exit()
    {
        // Mathf.Floor rounds down, so ending a climb at y 3.7 stores a Ground_Height of 3.
        Ground_Height = Mathf.Floor(transform.position.y);
    }

    protected void midAutoClimb_Enter()
    {
        AvatarAnimator.SetTrigger("midClimb");
        print("High Auto Climb");
    }
    protected void midAutoClimb_Update()
    {
        Vector2 startPoint = Vector2.zero;
        Vector2 endPoint = Vector2.zero;
        // Both points are rebuilt every frame. The start point's y is the current y, so
        // MoveTowards only slides the body sideways until the animation ends and it snaps to the
        // ledge top.
        if(FaceDirection) {
            endPoint = new Vector2(_m_Climb_HitPoint.x - Data.MidClimbHorizEndOffset, _m_Climb_HitPoint.y);
            startPoint = new Vector2(_m_Climb_HitPoint.x + Data.MidClimbHorizStartOffset, transform.position.y);
        }
        else {
            endPoint = new Vector2(_m_Climb_HitPoint.x + Data.MidClimbHorizEndOffset, _m_Climb_HitPoint.y);
            startPoint = new Vector2(_m_Climb_HitPoint.x - Data.MidClimbHorizStartOffset, transform.position.y);
        }

        transform.position = Vector2.MoveTowards(transform.position, startPoint, Time.deltaTime * Data.MidAutoClimbTiming);
        if (AvatarAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1 && !AvatarAnimator.IsInTransition(0))
        {
            transform.position = endPoint;
            AvatarAnimator.SetTrigger("OnIdle");
            ActiveState = "idle";
        }

    }
    protected void midAutoClimb_Exit()
    {
        Ground_Height = Mathf.Floor(transform.position.y);
    }

    /// <summary>
    /// _wallJumpState and _wallJumpTimer track an ongoing jump between walls inside wallClimb. The
    /// timer runs from 0 and stands for the fraction of the jump done.
    /// </summary>
    bool _wallJumpState = false;
    float _wallJumpTimer = 0.0f;

    Vector2 _wallClimbPoint_Front;
    Vector2 _wallClimbPoint_Back;
    Vector2 _wallJumpPoint;
    Vector2 _wallCurrentPos;
    [Space]
    [Header("WallClimbing Properties")]
    RaycastHit2D _wallClimbRay_F;
    RaycastHit2D _wallClimbRay_B;
    /// <summary>
    /// Extra gap kept between the capsule and the back wall when a wall jump lands.
    /// </summary>
    [SerializeField] private float s_wallOffset;
    /// <summary>
    /// Scales how fast _wallJumpTimer advances. At 1.0 a wall jump takes about one second.
    /// </summary>
    [SerializeField] private float s_wallSwapeSpeed = 1.0f;
    protected void wallClimb_Enter()
    {
        Climbing = true;
        AvatarAnimator.SetTrigger("wallClimb_Idle");
        parryObject(false);
    }
    protected void wallClimb_Update()
    {
        yMovement(Data.WallClimb_Speed, true);
        EdgeClimbing();
        WallClimbing();
        // A jump press with a back wall in reach records the start and the landing point. For
        // example, a back hit at x 5 with a capsule 1 wide, s_wallOffset 0.2 and FaceDirection
        // true gives 5 - 0.5 - 0.2 = 4.3. A later press during the jump records a new start but
        // keeps the timer.
        if (_wallClimbRay_B.collider != null && GameInput.JumpPressed)
        {
            _wallCurrentPos = transform.position;
            //Check direction
            if (FaceDirection)
            {
                _wallJumpPoint.x = _wallClimbRay_B.point.x - (CapsulCollider.size.x / 2) - s_wallOffset;
            }
            else
            {
                _wallJumpPoint.x = _wallClimbRay_B.point.x + (CapsulCollider.size.x / 2) + s_wallOffset;
            }
            _wallJumpPoint.y = _wallCurrentPos.y;
            print(_wallCurrentPos);
            print(_wallJumpPoint);
            _wallJumpState = true;
        }

        if (_wallJumpState)
        {
            yMovement(Data.WallClimb_Speed, false);
            // The curve value times WallClimb_CurveMulti lifts both ends equally, so the body
            // follows an arc. Vector2.Lerp clamps the timer at 1, so the body reaches the landing
            // x.
            float jump_Y = Data.WallClimb_Curve.Evaluate(_wallJumpTimer) * Data.WallClimb_CurveMulti;
            Vector2 curPos = new Vector2(_wallCurrentPos.x, _wallCurrentPos.y + jump_Y);
            Vector2 finalPos = new Vector2(_wallJumpPoint.x, _wallJumpPoint.y + jump_Y);
            transform.position = Vector2.Lerp(curPos, finalPos, _wallJumpTimer);
            _wallJumpTimer += Time.deltaTime * s_wallSwapeSpeed;

            // On arrival the avatar is mirrored to face the new wall and the jump state is
            // cleared. While a jump is in progress, the other exits below are skipped.
            if (Mathf.Abs(transform.position.x - finalPos.x) <= 0.001f)
            {
                SwapAvatarTransform();
                _wallJumpTimer = 0.0f;
                _wallJumpState = false;
            }
        }
        else if (_h_Climb_Ray.collider != null && CanClimb)
        {
            _h_Climb_HitPoint = _h_Climb_Ray.point;
            ActiveState = "autoClimb";
        }
        // Climbing down, the climb ends once the foot rays find the ground.
        else if (Ground && GameInput.Vertical < -0.5f)
        {
            ActiveState = "idle";
        }
        else if (_wallClimbRay_F.collider == null)
        {
            // Losing the front wall, for example by climbing past its top, drops the body into
            // fall.
            ActiveState = "fall";
        }
    }
    protected void wallClimb_Exit()
    {
        Climbing = false;
    }
    //Turning
    protected Quaternion Rot1;
    protected Quaternion Rot2;
    /// <summary>
    /// RotateValue runs from 0 to 1 as the blend factor between Rot1 and Rot2. It grows by twice
    /// the frame time, so each turn takes half a second.
    /// </summary>
    protected float RotateValue = 0.0f;
    /// <summary>
    /// This field is static, so the inverse flag is shared by every instance of the controller.
    /// turnA toggles it, and each form's turnB sets it to that form's side.
    /// </summary>
    protected static bool InverseMode;

    private void turnA_Enter()
    {
        // Movement is locked and the avatar turns from its current rotation to edge-on at (90,
        // 180, 0), toggling the shared InverseMode.
        CanMove = false;
        RotateValue = 0.00f;
        Rot1 = AvatarCenter.rotation;
        Rot2 = Quaternion.Euler(90, 180, 0);
        AvatarAnimator.StopPlayback();
        InverseMode = !InverseMode;
        parryObject(false);
    }
    private void turnA_Update()
    {
        // The rotation only starts once the base Timer passes 0.5 seconds.
        if (Timer > 0.5f)
        {
            RotateValue += Time.deltaTime * 2;
            Turn(Rot1, Rot2, RotateValue);
        }
        if (RotateValue >= 1.0f)
        {
            AvatarCenter.rotation = Quaternion.Euler(90, 180, 0);
            // Edge-on, the other form takes over and goes on with turnB.
            PlayerManager.Instance.PlayerToInverse();
        }
    }
    private void turnB_Enter()
    {
        CanMove = true;
        RotateValue = 0.00f;
        Rot1 = AvatarCenter.rotation;
        Rot2 = Quaternion.Euler(0, 180, 0);
        AvatarAnimator.StopPlayback();
        InverseMode = false;
        parryObject(false);
    }
    private void turnB_Update()
    {
        RotateValue += Time.deltaTime * 2;
        Turn(Rot1, Rot2, RotateValue);
        // turnB needs both the base Timer at 1.6 or more and a finished rotation before it snaps
        // to (0, 180, 0) and lets the body fall.
        if (Timer >= 1.6f && RotateValue >= 1.0f)
        {
            AvatarCenter.rotation = Quaternion.Euler(0, 180, 0);
            ActiveState = "fall";
        }
    }

    /// <summary>
    /// Written by autoClimb_Enter and read only by OnDrawGizmos.
    /// </summary>
    Vector2 _climbPoint = Vector2.zero;

    //Ray customize
    protected Vector2 Climbing_Ray_Center = Vector2.zero;
    private TrailRenderer _trail;

    [Space]
    private float _extraSpeed;

    /// <summary>
    /// The current sprint length and the time spent in it. Sprint extends the length and Update
    /// counts the time.
    /// </summary>
    private float _sprintDuration;
    private float _sprintTimer;

    /// <summary>
    /// Colour shows the state: white for idle, green for run, red for jump and blue for fall.
    /// </summary>
    protected SpriteRenderer _plane;

    private void sit_Enter()
    {
        Sitting = true;
        parryObject(false);
        print("Sit state");
    }

    private void sit_Update()
    {
        bool sit = sitState();
        // Sitting ends only on the ground once the stick is released. In the air the state stays
        // sit.
        if (Ground && !sit)
        {
            print("FFF");
            Sitting = false;
            ActiveState = "idle";
        }
    }

    private void parry_Enter()
    {
        // Clearing ParryDone here stops idle and run from going back into parry right after this
        // one ends.
        ParryWidow.ParryDone = false;
        AvatarAnimator.SetTrigger("parry");
    }

    private void parry_Update()
    {
        xMovement(Data.VampMoveSpeed, 0.0f, false);
        // The parry ends when the current layer-0 animation has played past its end and no
        // transition is running.
        if(AvatarAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1 && !AvatarAnimator.IsInTransition(0))
        {
            AvatarAnimator.SetTrigger("OnIdle");
            ActiveState = "idle";
        }
    }
}
