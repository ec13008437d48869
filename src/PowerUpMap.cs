/*
 * Keeps a scene-wide record of power-ups. Awake registers the static singleton and maps each
 * object tagged Power Up, by instance ID, to its starting position. PowerUp sets ReachedPowerID on
 * each pickup.
 */
using System.Collections.Generic;
using UnityEngine;


public class PowerUpMap : MonoBehaviour {

    public static PowerUpMap Instance = null;

    public static int ReachedPowerID;

    public GameObject[] PowerUpList;
    public Dictionary<int, Vector3> PowerUpsPos = new Dictionary<int, Vector3>();

    private void Awake()
    {
        if(Instance != null)
        {
            DestroyImmediate(gameObject);
        }
        else
        {
            Instance = this;
        }

        GameObject[] _power_up = GameObject.FindGameObjectsWithTag("Power Up");
        PowerUpList = new GameObject[_power_up.Length];
        for (int i = 0; i < _power_up.Length; i++)
        {
            PowerUpList[i] = _power_up[i];
            PowerUpsPos.Add(PowerUpList[i].GetInstanceID(), PowerUpList[i].transform.position);
        }
    }
}
