using UnityEngine;

/// <summary>
/// A state of a StateManager; each step is overridable and does nothing by default.
/// </summary>
public class State
{
    public virtual void OnEnter()
    {
    }

    public virtual void OnUpdate()
    {
    }

    public virtual void OnExit()
    {
    }
}
