/*
 * At start, writes the name of the scene being loaded into MyText, if one is assigned.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public class ui_levelName : MonoBehaviour
{
    //member
    public Text MyText;

    void Start()
    {
        if (MyText != null)
        {
            MyText.text = Level_Manager.SceneToLoad;
        }

    }

}
