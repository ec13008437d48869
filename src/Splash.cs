/*
 * Waits First_Delay, plays the splash timeline for its full duration, then loads the main menu
 * scene in the background with activation held back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Playables;

public class Splash : MonoBehaviour
{
    public float First_Delay;
    public PlayableDirector Splash_Play;
    private AsyncOperation _aScene;

    private void Start() {
        StartCoroutine(iSplash());
        
    }

    IEnumerator iSplash() {
        
        yield return new WaitForSeconds(First_Delay);

        Splash_Play.Play();

        yield return new WaitForSeconds((float)Splash_Play.duration);

        _aScene = SceneManager.LoadSceneAsync("lv_mainMenu");
        _aScene.allowSceneActivation = false;

        while (!_aScene.isDone)
        {

            // While activation is blocked, Unity holds progress at 0.9, so reaching it means
            // loading is done and the scene may switch.
            if (_aScene.progress == 0.9f)
            {
                _aScene.allowSceneActivation = true;
            }

            Debug.Log(_aScene.progress);
            yield return null;
        }

    }
}
