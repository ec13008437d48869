/*
 * Works as a one-shot trigger: the listed behaviours start disabled, and the first 2D trigger
 * entry enables all of them and deactivates this object. Gizmos draw a line to each target.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class Activator_By_Switch : MonoBehaviour
{
	public MonoBehaviour[] Behaviours;

	Collider2D _collider_2d;

	void Start()
	{
		_collider_2d = GetComponent<Collider2D>();
		// Forced to be a trigger so that OnTriggerEnter2D fires.
		_collider_2d.isTrigger = true;
		for (int i = 0; i < Behaviours.Length; i++)
		{
			Behaviours[i].enabled = false;
		}
	}

	void OnTriggerEnter2D()
	{
		for (int i = 0; i < Behaviours.Length; i++)
		{
			Behaviours[i].enabled = true;
		}
		gameObject.SetActive(false);
	}

	void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		if (Behaviours.Length > 0)
		{
			for (int i = 0; i < Behaviours.Length; i++)
			{
				Gizmos.DrawLine(transform.position, Behaviours[i].transform.position);
			}
		}
	}
}
