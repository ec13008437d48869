/*
 * Asset data for the opening: door prefabs, one more prefab and the placement offsets.
 */
using UnityEngine;

public class OpenClose_Data : ScriptableObject 
{
	public GameObject[] Doors_Object;

	[Space]
	public GameObject VampAction;

	public float StartDoor_X_Offset, EndDoor_X_Offset, Z_Offset;
}
