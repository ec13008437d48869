/*
 * At start, logs how many GameObjects were found, then logs the name of each one whose layer name
 * exactly equals Names.
 */
using UnityEngine;

public class LayerFinder : MonoBehaviour
{

    public string Names;

    private void Start()
    {
        GameObject[] _gameobjects = FindObjectsOfType<GameObject>();
        print("Numbers of all OBJ here = " + _gameobjects.Length);

        for (int i = 0; i < _gameobjects.Length; i++)
        {
            if(LayerMask.LayerToName(_gameobjects[i].layer) == Names)
            {
                print(_gameobjects[i].name);
            }
        }
    }
}
