/*
 * Sends the player back to the main menu scene through the level manager.
 */
using UnityEngine;

public class UiInfo : MonoBehaviour
{
    public AudioClip Music;
    public void OnHome()
    {

        Level_Manager.LoadingScene("lv_mainMenu");

    }
}
