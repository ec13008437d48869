/*
 * At start, replaces the current scene with the splash scene and caps the frame rate at 60.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

//專門需要用到DoNotDootroy運作的class放這裡（用singleton的方式也可以
public class Starter : MonoBehaviour
{
    void Start()
    {
        //讀取起初載入畫面
        SceneManager.LoadScene("lv_splash");
        Application.targetFrameRate = 60;
    }
}
