/*
 * Plays the gate opening. Start spawns the door chosen by DoorPick and a hidden character at the
 * respawn point, offset in x. DoorStart, called from the game manager's pre-run, plays the door,
 * shows the character entering for a second, then plays the door's second state. Awake reads
 * GameManager.Instance, so the game manager must already exist.
 */
using System.Collections;
using UnityEngine;

public class OpeningController : MonoBehaviour 
{
	public static OpeningController Instance;

	public OpenClose_Data Data;

	GameObject _door_obj, _vamp_object;
	Animator _door_Anim, _vamp_Anim;

	void Awake()
	{
		print("OPENING CONTROLLER");
		if(Instance == null)
		{Instance = this;}
		else
		{
			DestroyImmediate(gameObject);
		}
        // The pre-run never calls DoorStart for a timeline opening, so this controller removes
        // itself.
        if (GameManager.Instance.Opening_State == Opening.Sequence)
        {
          DestroyImmediate(gameObject);
        }
	}

	void Start () 
	{
    transform.position
	  = new Vector2(GameManager.Instance.RespawnPoint.position.x +
                          Data.StartDoor_X_Offset, GameManager.Instance.RespawnPoint.position.y);

    Vector3 newZ = new Vector3(transform.position.x, transform.position.y, Data.Z_Offset);

    // DoorPick must be a valid index into Doors_Object.
    int picker = GameManager.Instance.DoorPick;
    _door_obj = Instantiate(Data.Doors_Object[picker], newZ, Quaternion.Euler(new Vector2(0f,-90f)));
    _vamp_object = Instantiate(Data.VampAction, transform.position, Quaternion.Euler(new Vector2(0f,180f)));

		_door_Anim = _door_obj.GetComponent<Animator>();
		_vamp_Anim = _vamp_object.GetComponent<Animator>();
		_vamp_object.SetActive(false);
	}

	public void DoorStart()
	{
		StartCoroutine(iDoorStarting());
	}

	IEnumerator iDoorStarting()
	{
		if(_door_Anim != null)
		_door_Anim.Play("0");
		yield return new WaitForSeconds(1f);
		_vamp_object.SetActive(true);
		_vamp_Anim.Play("enter");
		yield return new WaitForSeconds(1f);
		if(_door_Anim != null)
		_door_Anim.Play("00");
		_vamp_object.SetActive(false);
	}
}
