/*
 * Keeps one UI manager instance and a name-keyed registry of every panel in UIGroup, then shows,
 * hides and animates those panels for the game's phases. Awake fills the transform and Animator
 * dictionaries by GameObject name, hides every panel and sets CanTouch. The other members look
 * panels up by fixed names, so each name they use must exist in UIGroup. The iterator methods are
 * coroutines that a caller must run with StartCoroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//記得輸入： if (UiManager.CanTouch) ---物件先於 Manager載入會出現 nullReferenceException
public class UiManager : MonoBehaviour
{
    //singleton
    public static UiManager Instance;
    public static bool CanTouch;
    //UI專屬
    [Header("Members")]
    public GameObject[] UIGroup;                        //所有UI面版事先儲存備用 !DON'T MIX: (Scene UI、popup Dialogues)  

    //these RectTransform record all RectTransform of time bar
    [Space]
    public RectTransform TimeBarTrans;

    //-避免汙染的私有字典 / Recording GameObject and Animator into Dic
    readonly Dictionary<string, Transform> _transList = new Dictionary<string, Transform>();
    readonly Dictionary<string, Animator> _animeList = new Dictionary<string, Animator>();

    #region Init  
    void Awake()
    {
        print("UI MANAGER");

        //UiManager是否出現在場中
        if (Instance != null)
        {
            // Execution continues after the destroy, so the rest of Awake still runs and CanTouch
            // is still set.
            DestroyImmediate(this.gameObject);//DestroyImmediate 編輯時play前用
        }
        else
        {
            Instance = this;
        }

        //-紀錄物件包含animator
        if (UIGroup.Length > 0)
        {
            for (int i = 0; i < UIGroup.Length; i++)
            {
                // Entries are keyed by GameObject name with indexer assignment, so two panels with
                // the same name leave only the later one registered.
                Transform _transform = UIGroup[i].transform;
                Animator _animator = UIGroup[i].GetComponent<Animator>();

                //--add Dic--
                _transList[UIGroup[i].name] = _transform;

                if (_animator != null)
                {
                    _animeList[UIGroup[i].name] = _animator;
                }
                // Every registered panel starts hidden; the methods below are what turn them on.
                UIGroup[i].SetActive(false);
            }

        }
        CanTouch = true;
        
    }
    #endregion

    #region Scope    

    public void Scope(bool b) {

        // The indexer throws KeyNotFoundException if no panel named scopePanel with an Animator
        // was registered.
        Animator _scopeAnime = _animeList["scopePanel"];

        if (b)//scope status
        {

            _scopeAnime.gameObject.SetActive(true);
            _scopeAnime.Play("anime_scopeIn");

        }
        else if (!b)//otherwise
        {
            _scopeAnime.gameObject.SetActive(true);
            _scopeAnime.Play("anime_scopeOut");

        }
    }
    #endregion   
    #region PanelToggle 啟動某面向

    public void PanelToggle(string s, bool b) {

        Transform _panel;
        // TryGetValue leaves _panel null on a missing name, so an unknown name is logged instead
        // of throwing.
        _transList.TryGetValue(s, out _panel);

        if ( _panel != null)
        {
            _panel.gameObject.SetActive(b);
        }
        else { Debug.Log("there is no the target !!!"); }
    }

    public void InputButtonsPanel(bool b) {

        Transform _panel = _transList["inputButtons"];

        // A missing key throws in the indexer before this check, so the check only catches a
        // registered object that has since been destroyed.
        if (_panel != null)
        {
            _panel.gameObject.SetActive(b);
        }

    }
    public void InputPanelState(bool b) {
        Transform _panel = _transList["inputButtons"];

        _panel.gameObject.SetActive(b);
    }

    #endregion
    #region func state
    /// <summary>
    /// An intro of about 4.1 s. Name and fade are shown, the name clip plays at 0.1 s, and the fade
    /// clip and time bar come at 1.1 s. The input buttons appear at 2.1 s, and name and fade are
    /// hidden again at 4.1 s.
    /// </summary>
    public IEnumerator iPreRun() {

        Animator _fade = _animeList["fade"];
        Animator _name = _animeList["levelName"];
        Transform _timeBar = _transList["timeBar"];
        Transform _inputsP = _transList["inputButtons"];

        _fade.gameObject.SetActive(true);
        _name.gameObject.SetActive(true);

        yield return new WaitForSeconds(0.1f);


        _name.Play("anime_levelName");

        yield return new WaitForSeconds(1);

        _fade.Play("anime_fadeInGame");
        _timeBar.gameObject.SetActive(true);

        yield return new WaitForSeconds(1f);

        _inputsP.gameObject.SetActive(true);

        yield return new WaitForSeconds(2);

        _fade.gameObject.SetActive(false);
        _name.gameObject.SetActive(false);

        _fade.StopPlayback();
        _name.StopPlayback();

        yield return null;
    }

    public IEnumerator iOnPause(bool inputBtn, bool dark, bool pPanel) {

        Transform _darkness = _transList["OverlayDarkness"];
        Transform _inputsP = _transList["inputButtons"];
        Transform _pauseP = _transList["pausePanel"];

        _inputsP.gameObject.SetActive(inputBtn);
        _darkness.gameObject.SetActive(dark);
        _pauseP.gameObject.SetActive(pPanel);

        // Zeroes the shared move axis so a direction held when pausing does not carry on.
        UiInputButton.BtnMove = 0;

        yield return null;
    }

    public IEnumerator iPreEnding()
    {

        Scope(true);

        yield return null;
    }

    public IEnumerator iEnding()
    { 
        Transform _endPanle = _transList["endingPanel"];

        _endPanle.gameObject.SetActive(true);

        yield return null;
    }
    #endregion


}
