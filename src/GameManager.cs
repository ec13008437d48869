/*
 * Runs a level as a state machine on the StateManager base. Pre-run plays the opening, summons the
 * player and waits for movement or a jump. Normal play counts the static BigTimer down and dies
 * near zero. Death waits two seconds and loads the current scene again, abandon loads the main
 * menu, and ending passes the level number to LevelUnlocker and runs the finish effects. Pause
 * stops time by setting timeScale to 0.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;

public class GameManager : StateManager
{
  public static GameManager Instance;
  public Opening Opening_State;
	public Ending Enging_State;

	public PlayableDirector[] Sequences;
	public bool Fix_Cam;

  [Space]
  public Transform RespawnPoint;

  /// <summary>
  /// These are static, so every GameManager shares them and they keep their values across scene
  /// loads. ExtraTime is only reset by AddExtraTime.
  /// </summary>
  public static float BigTimer, ExtraTime;
  public float TimeOfLevel, BestTime;
  public int DoorPick;

  public bool Running, TimerState, IsDoneLv, LevelIsFinish;
  public float Ssstar, Sstar, Star;

  int _capturedStars = 3;
  public int CapturedStars;

  public int Number_OfLevel { get; set; }

  bool _pause;
  public bool Pause
  {
    get
    {
      return _pause;
    }
    // Setting Pause also sets Time.timeScale to 0 or 1, so unpausing replaces any slow motion with
    // normal speed.
    set
    {
      _pause = value;
      if (_pause)
      {
        Time.timeScale = 0;
      }
      else
      {
        Time.timeScale = 1;
      }
    }
  }

  protected override void Awake()
  {
		print("GAME MANAGER");
        base.Awake();
    // The first instance stays as Instance; any later one destroys its own object.
    if (Instance != null)
    {
      print("THERE was A GAME MANAGER!!");
      DestroyImmediate(this.gameObject);
    }
    else
    { Instance = this; }

		//load Essential
		SceneManager.LoadScene("lv_essential", LoadSceneMode.Additive);

    // Falls back to the object tagged Respawn when none is assigned in the inspector.
    if (RespawnPoint == null)
      RespawnPoint
        = GameObject.FindWithTag("Respawn").transform;

    // Pre-run is registered as DefaultState, and each state gets this manager so it can call back
    // into it.
    DefaultState = new State_GM_PreRun(this);
    AllStates.Add(DefaultState);
    AllStates.Add(new State_GM_Normal(this));
    AllStates.Add(new State_GM_Restarting(this));
    AllStates.Add(new State_GM_Abandon(this));
	AllStates.Add(new State_GM_Ending(this));
    AllStates.Add(new State_GM_Death(this));
  }

  protected override void OnStart()
	{
    GameInput.Start();
    PlayerManager.Instance.transform.position
    = RespawnPoint.position;
    CapturedStars = _capturedStars;

    BigTimer = TimeOfLevel;
		// Used for logging only: the distance from the ending trigger's x at height 0 to the
		// respawn point.
		float len = Vector2.Distance
							(
								new Vector2
								(
									EndingTrigger.Instance
										.transform.position.x, 0f
								), RespawnPoint.position
							);
		Debug.Log("_____Length of the LEVEL = " + len);
		base.OnStart();
    // Reads the level number from the characters after the last underscore in the scene name,
    // parsing the growing string on each pass: lv_12 gives 1, then 12.
    string sceneName = SceneManager.GetActiveScene().name;
    int finder = sceneName.LastIndexOf("_");
    string str = null;
    for (int i = finder + 1; i < sceneName.Length; i++)
    {
      str += sceneName[i];
      Number_OfLevel = int.Parse(str);
    }
  }

  protected override void Update()
  {
    GameInput.Update();
    base.Update();
  }

	public void FinishLevel()
	{
		TransitionTo<State_GM_Ending>();
	}

  public float TimeCalculator()
  {
    // Counts down by frame time and returns what remains. State_GM_Normal calls this each frame
    // while Running and TimerState are both set.
    BigTimer -= Time.deltaTime;
    return BigTimer;
  }

  public void TimerStateSet(bool b)
  {
    TimerState = b;
  }

  public void AddExtraTime()
  {
    // Adds the pending ExtraTime once, then zeroes it so the same time cannot be added twice.
    BigTimer += ExtraTime;
    ExtraTime = 0;
  }

  public void DeathByHazard()
  {
    // Ignored while already dying, so repeated hazard hits do not restart the death sequence.
    if (ActiveState.GetType() != typeof(State_GM_Death))
      TransitionTo<State_GM_Death>();
  }

  public void SetState<T>() where T : State
  {
    TransitionTo<T>();
  }

  public void PauseState()
  {
    // Running becomes the inverse of the new pause flag, and the UI coroutine and the music are
    // given the same state.
    Pause = !Pause;
    Running = !_pause;
    StartCoroutine(UiManager.Instance.iOnPause(!_pause, _pause, _pause));
    if (Pause)
		{
			MusicController.Instance.PauseState(true);
		}
		else
		{
			MusicController.Instance.PauseState(false);
		}
  }

  public void SlowMotionState()
  {
    // Only an exact 1 counts as normal speed. While paused the scale stays at 0.
    if (_pause)
      return;
    if (Time.timeScale == 1)
      Time.timeScale = .2f;
    else
      Time.timeScale = 1;
  }

	void OnDrawGizmos()
	{
		if (RespawnPoint != null)
		Debug.DrawRay(RespawnPoint.position, Vector2.right * 1000, Color.green);
	}
}

class State_GM_PreRun : State
{
  GameManager _gameManager;
  /// <summary>
  /// iPreRun sets this after the opening and the summon finish, and OnExit clears it.
  /// </summary>
  bool _checkInput;

  public State_GM_PreRun(GameManager element)
  {
    _gameManager = element;
  }

  public override void OnEnter()
  {
    _gameManager.ClassState = ToString();
    _gameManager.StartCoroutine(iPreRun());
        if (MusicController.Instance != null)
        {
            MusicController.Instance.PauseState(false);
        }    
    }

  public override void OnUpdate()
  {
    if (_checkInput)
    {
      // Any horizontal input or a jump press starts the level. The player goes idle, the camera is
      // released unless Fix_Cam is set, and normal play begins.
      if (Mathf.Abs(GameInput.Horizontal) > 0f || GameInput.JumpPressed)
      {
        PlayerManager.Instance.ActivePlayer.ActiveState = "idle";
                if (CameraManager.Instance != null && !_gameManager.Fix_Cam)
                {
                    CameraManager.Instance.CanMove = true;
                    CameraManager.Instance.StateFinder();
                }       
        _gameManager.TransitionTo<State_GM_Normal>();
      }
    }
  }

	public override void OnExit()
	{
		// Leaving pre-run starts the run and the timer. Clearing _checkInput makes a later entry
		// wait for the opening again.
		_gameManager.Running = true;
		_gameManager.TimerState = true;
		_checkInput = false;
    }

  IEnumerator iPreRun()
  {
    if (UiManager.Instance != null)
    {
      _gameManager.StartCoroutine(UiManager.Instance.iPreRun());
    }
    else { Debug.Log("Ui is Null"); }
    // After this 1.5 s wait, the opening runs. OpenGate waits 2 s, matching the two one-second
    // waits in OpeningController's door sequence. Sequence waits for the first director's full
    // duration.
    yield return new WaitForSeconds(1.5f);

		switch (_gameManager.Opening_State)
		{
			case Opening.OpenGate:
				OpeningController.Instance.DoorStart();
				yield return new WaitForSeconds(2f);
				break;
			case Opening.Sequence:
				_gameManager.Sequences[0].Play();
				yield return new WaitForSeconds((float)_gameManager.Sequences[0].duration);
				_gameManager.Sequences[0].Stop();
				break;
			case Opening.FlashSummon:
				break;
			default:
				break;
		}
	
    if (PlayerManager.Instance != null)
    {
        PlayerManager.Instance.StartSummon(_gameManager.RespawnPoint.position);
    }
    else { Debug.Log("THERE IS NO PLAYER MANAGER !!!"); }

    yield return new WaitForSeconds(.5f);
    _checkInput = true;
    yield return null;
  }
	
}

class State_GM_Normal : State
{
  GameManager _gameManager;
  float _timeOfGame;
  public State_GM_Normal(GameManager element)
  {
    _gameManager = element;
  }

  public override void OnEnter()
  {
    _gameManager.TimerState = true;
  }

  public override void OnUpdate()
  {
    if (_gameManager.Running)
    {
      if (_gameManager.TimerState)
      {
        _timeOfGame = _gameManager.TimeCalculator();
        // A remainder below 0.001 counts as out of time.
        if ((_timeOfGame) < 0.001f)
        {
          _gameManager.TransitionTo<State_GM_Death>();
        }
      }
    }
  }
}

class State_GM_Restarting : State
{
  GameManager _gameManager;
  public State_GM_Restarting(GameManager element)
  {
    _gameManager = element;
  }

  public override void OnEnter()
  {
    _gameManager.ClassState = ToString();
    Debug.Log(_gameManager.ClassState);
    // Unpausing first restores a timeScale of 1 before the scene reload.
    if (_gameManager.Pause)
      _gameManager.Pause = false;
    Level_Manager.LoadingScene(SceneManager.GetActiveScene().name);
      
  }
}

class State_GM_Abandon : State
{
  GameManager _gameManager;
  public State_GM_Abandon(GameManager element)
  {
    _gameManager = element;
  }

  public override void OnEnter()
  {
    _gameManager.ClassState = ToString();
    Debug.Log(_gameManager.ClassState);
    if (_gameManager.Pause)
      _gameManager.Pause = false;
    Level_Manager.LoadingScene("lv_mainMenu");
  }
}

class State_GM_Death : State
{
  GameManager _gameManager;
  public State_GM_Death(GameManager element)
  {
    _gameManager = element;
  }

  public override void OnEnter()
  {
    if (_gameManager.Pause)
      _gameManager.Pause = false;
    // With more than 0.001 left on the timer, Running is cleared; a death from the timer running
    // out leaves it set.
    if(_gameManager.Running)
      if((GameManager.BigTimer) > 0.001f)
        _gameManager.Running = false;
    _gameManager.StartCoroutine(iDeath());
  }

  /// <summary>
  /// Ends play and parks the camera, then after 2 s restarts the level through State_GM_Restarting.
  /// </summary>
  IEnumerator iDeath()
  {
    PlayerManager.Instance.FinishPlay(true);
    CameraManager.Instance.StateSet<state_CM_idle>();
    yield return new WaitForSeconds(2f);
    _gameManager.SetState<State_GM_Restarting>();
    yield return null;
  }
}

class State_GM_Ending : State
{
  GameManager _gameManager;

  public State_GM_Ending(GameManager element) // constructor
  {
    _gameManager = element;
  }

  public override void OnEnter()
  {
		Debug.Log("Level is Done!!!...");
    	_gameManager.StartCoroutine(iEnding());
   		Level_Manager.LevelUnlocker(_gameManager.Number_OfLevel);
  }

  IEnumerator iEnding()
	{
		// Flashy also starts the ending trigger's effect. The player is then put on autopilot, the
		// input panel is hidden and the camera is switched, and the UI ending follows 2 s later.
		switch (_gameManager.Enging_State)
		{
			case Ending.Flashy:
				_gameManager.StartCoroutine(EndingTrigger.Instance.iEnding());
				break;
			default:
				break;
		}

		PlayerManager.Instance.ActivePlayer.ActiveState = "autoPilot";
		UiManager.Instance.InputPanelState(false);
		_gameManager.StartCoroutine(UiManager.Instance.iPreEnding());

		CameraManager.Instance.StateSet<state_CM_Ending>();
		yield return new WaitForSeconds(2);
		_gameManager.StartCoroutine(UiManager.Instance.iEnding());

		yield return null;
	}

}
