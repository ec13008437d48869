using UnityEngine;

/// <summary>
/// The main camera's state machine: idle holds still, follow eases toward the player's camera
/// point, Ending centres on the player walking out.
/// </summary>
public class CameraManager : StateManager
{
    public static CameraManager Instance;

    public bool CanMove;
    public float Speed = 3f;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;

        DefaultState = new state_CM_idle(this);
        AllStates.Add(DefaultState);
        AllStates.Add(new state_CM_follow(this));
        AllStates.Add(new state_CM_Ending(this));
    }

    public void StateSet<T>() where T : State
    {
        TransitionTo<T>();
    }

    public void StateFinder()
    {
        if (CanMove)
            TransitionTo<state_CM_follow>();
        else
            TransitionTo<state_CM_idle>();
    }

    /// <summary>
    /// Eases toward the target at Speed, keeping the camera's own depth.
    /// </summary>
    public void MoveToward(Vector2 target)
    {
        Vector2 pos = Vector2.Lerp(transform.position, target, Time.deltaTime * Speed);
        transform.position = new Vector3(pos.x, pos.y, transform.position.z);
    }
}

class state_CM_idle : State
{
    CameraManager _camera;

    public state_CM_idle(CameraManager element)
    {
        _camera = element;
    }
}

class state_CM_follow : State
{
    CameraManager _camera;

    public state_CM_follow(CameraManager element)
    {
        _camera = element;
    }

    public override void OnUpdate()
    {
        if (_camera.CanMove)
            _camera.MoveToward(PlayerManager.Instance.ActivePlayer.CameraTargetPoint());
    }
}

class state_CM_Ending : State
{
    CameraManager _camera;

    public state_CM_Ending(CameraManager element)
    {
        _camera = element;
    }

    public override void OnUpdate()
    {
        _camera.MoveToward(PlayerManager.Instance.ActivePlayer.transform.position);
    }
}
