using UnityEngine ;
using System.Collections.Generic ;
 
// A simple state machine base
public class StateManager : MonoBehaviour 
{
	// Tracking variables to make things easier and more understandable
	// Tracks the current state we are in
	public State ActiveState;

	// State to go to if none is specified / for init
	protected State DefaultState;
 
	// Track the string of the current state
	protected string This_State;

	public string ClassState { get; set; }
    protected List<State> AllStates = new List<State>();

	protected virtual void Awake()
	{
        // Empty for inheritance
    }

	protected virtual void Start()
	{
		OnStart();

        // You can override this default logic in your inheriting classes to pass a different default state

        ActiveState = DefaultState;
		// DefaultState must be set in OnStart, which runs first.
		ActiveState.OnEnter();
    }

    protected virtual void OnStart()
	{
    }

	protected virtual void Update()
	{
		// Just let the current state do it's update
		ActiveState.OnUpdate();
		
		This_State = ActiveState.ToString();
	}

	public void TransitionTo<T>() where T : State
	{
        State nextState = null;

        for (int i = 0; i < AllStates.Count; i++)
        {
            // Matches the exact runtime type only, so a subclass of T is not picked; the first
            // match in list order wins.
            if (typeof(T) == AllStates[i].GetType())
            {
                nextState = AllStates[i];
                break;
            }
        }

        // A state that isn't registered leaves nextState null, and the active state stays.
        if (nextState == null || nextState == ActiveState)
        {
            Debug.LogError("the State is available NOW! in " + gameObject.name);
            return;
        }

		// Exit the old state before swapping so its cleanup runs while it is still active.
		ActiveState.OnExit();
        ActiveState = nextState;
		ActiveState.OnEnter();
	}
}
