/*
 * Routes scene changes through a loading scene. LoadingScene stores the target in a static field,
 * loads the loading scene and picks music; that scene's instance of this component waits one
 * second in Start and then loads the stored target. NextLevel moves through the numbered levels up
 * to 10, and LevelUnlocker marks the next level as unlocked in saved data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Level_Manager : MonoBehaviour {

    public static string SceneToLoad = "Game";

    IEnumerator Start()
    {
        yield return new WaitForSeconds(1f);
        SceneManager.LoadScene(SceneToLoad);
    }

    public static void LoadingScene (string name)
    {
        SceneToLoad = name;
        SceneManager.LoadScene("lv_loading");

        MusicController mScript = MusicController.Instance;
        // The main menu and info scenes get their own clips; any other scene gets the first clip
        // in Audio_C, and PlayClip is skipped when that clip is already on the source.
        if (SceneToLoad == "lv_mainMenu")
            mScript.PlayClip(mScript.Menu);
        else if(SceneToLoad == "lv_info")
            mScript.PlayClip(mScript.Info_Music);
        else if(mScript.Music_Source.clip != mScript.Audio_C[0])
            mScript.PlayClip(mScript.Audio_C[0]); //Load the audio that normal levels
    }

    public static void NextLevel()
    {
        int levelNumber = GameManager.Instance.Number_OfLevel;
        // Example: from level 3 this loads lv_4 through the loading scene; from level 10 it loads
        // lv_info directly, with no loading scene and no music change.
        if (levelNumber < 10)
            LoadingScene("lv_" + (levelNumber + 1));
        else
            SceneManager.LoadScene("lv_info");
    }

    public static void LevelUnlocker (int i)
    {
        // Level 10 has no next level, so nothing is unlocked; a stored value of 1 already means
        // unlocked and skips the write.
        if (i == 10)
            return;
        string point = "lv_lock_" + (i + 1);
        if (SaveLoad_Manager.GetFloat(point,0f) == 1f)
            return;
        SaveLoad_Manager.SetFloat(point,1f);
        print(SaveLoad_Manager.GetFloat(point,0f));
    }
}
