/*
 * Keeps one scene-wide manager that spawns every player form at start, keeps them hidden, and
 * swaps which one is visible on request. Awake instantiates each prefab in PlayerList, indexes it
 * by its controller's runtime type and picks the starting form, which StartSummon then places and
 * shows. The Transforming methods hand the camera point and facing to the target form, reset and
 * hide the old form, and repoint ActivePlayer. Other code reaches the current form through
 * Instance.ActivePlayer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerManager : MonoBehaviour {
    public static PlayerManager Instance;

    public Player_Controller ActivePlayer { get; set; }

    public GameObject[] PlayerList;

    public Characters FirstCharacter;

    public Vector3 RespawnPoint { get; set; }

    public float BatDeadline;
    /// <summary>
    /// Keyed by concrete controller type, so each prefab needs a different Player_Controller
    /// subclass; a second prefab with the same type makes Dictionary.Add throw in Awake.
    /// </summary>
    private Dictionary<Type, GameObject> _playerMap = new Dictionary<Type, GameObject>();

    private Vector2 _flagPoint;

    private Type _firstGenerate;
    private void Awake() {
        print("PLAYER MANAGER");
        // A second manager destroys itself and spawns nothing.
        if (Instance != null) {
            DestroyImmediate(this.gameObject);
            return;
        } else {
            Instance = this;
        }

        for (int i = 0; i < PlayerList.Length; i++) {
            var obj = Instantiate(PlayerList[i], transform.position, PlayerList[i].transform.rotation);
            var type = obj.GetComponent<Player_Controller>().GetType();
            _playerMap.Add(type, obj);
            obj.SetActive(false);
        }
        // The enum picks a slot by position: Vamp uses PlayerList[0], Bat [1] and VampInverse [2],
        // so the list must keep that order.
        switch (FirstCharacter) {
            case Characters.Vamp:
                _firstGenerate = PlayerList[0].GetComponent<Player_Controller>().GetType();
                break;

            case Characters.Bat:
                _firstGenerate = PlayerList[1].GetComponent<Player_Controller>().GetType();
                break;

            case Characters.VampInverse:
                _firstGenerate = PlayerList[2].GetComponent<Player_Controller>().GetType();
                break;
            default:
                break;
        }
        // The chosen form stays inactive here and appears only when StartSummon runs.
        ActivePlayer = _playerMap[_firstGenerate].GetComponent<Player_Controller>();
    }

    #region StartScene

    private void startSummon() {
        ActivePlayer.transform.position = transform.position;
        ActivePlayer.gameObject.SetActive(true);
    }

    private void startSummon(Vector2 Position) {
        ActivePlayer.transform.position = Position;
        ActivePlayer.gameObject.SetActive(true);
    }

    #endregion

    #region ScenePlay

    /// <summary>
    /// The flag is set before the state changes so that disappear_Enter can read it when it decides
    /// whether to play the death effect.
    /// </summary>
    private void finishPlay(bool b) {
        ActivePlayer.isDead = b;
        ActivePlayer.ActiveState = "disappear";
    }

    #endregion

    #region Methods

    /// <summary>
    /// Mirrors v's x so its sign matches the active form's avatar. Example: with an active x scale
    /// of -1, a new scale of (2,1,1) becomes (-2,1,1); with an active scale of 1, (-2,1,1) becomes
    /// (2,1,1).
    /// </summary>
    private Vector3 setDirection(Vector3 v) {
        int a = Math.Sign(ActivePlayer.AvatarTransform.localScale.x);
        if (a != Math.Sign(v.x)) {
            if (Math.Sign(v.x) > 0) {
                return new Vector3(a * v.x, v.y, v.z);
            } else {
                return new Vector3(-1 * v.x, v.y, v.z);
            }
        }
        return v;
    }

    /// <summary>
    /// The order matters: setDirection reads the old form's scale, and ResetProperties and
    /// deactivation act on the old form, so all of them run before ActivePlayer is reassigned. This
    /// overload keeps the old form's position.
    /// </summary>
    private void Transforming<T>() where T : Player_Controller {
        var nuObj = _playerMap[typeof(T)];
        var nu = nuObj.GetComponent<Player_Controller>();
        nuObj.SetActive(true);
        nu.CPoint = ActivePlayer.CPoint;
        nuObj.transform.position = ActivePlayer.transform.position;
        nu.AvatarTransform.localScale = setDirection(nu.AvatarTransform.localScale);
        ActivePlayer.ResetProperties();
        ActivePlayer.gameObject.SetActive(false);
        ActivePlayer = nu;
        ActivePlayer.gameObject.SetActive(true);
    }

    private void Transforming<T>(Vector2 position) where T : Player_Controller {
        var nuObj = _playerMap[typeof(T)];
        var nu = nuObj.GetComponent<Player_Controller>();
        nuObj.SetActive(true);
        nu.CPoint = ActivePlayer.CPoint;
        nuObj.transform.position = position;
        nu.AvatarTransform.localScale = setDirection(nu.AvatarTransform.localScale);
        ActivePlayer.ResetProperties();
        ActivePlayer.gameObject.SetActive(false);
        ActivePlayer = nu;
        ActivePlayer.gameObject.SetActive(true);
    }
    #endregion

    #region
    public void StartSummon() {
        startSummon();
    }

    public void StartSummon(Vector2 Position) {
        startSummon(Position);
    }

    public void FinishPlay(bool b) {
        finishPlay(b);
    }

    public void PlayerToBat(Vector2 position) {
        // When the active form is not the Vamp, no swap happens; instead the active object's
        // Bat_Controller has its restore timer set to BatDeadline.
        if (ActivePlayer.GetType() == typeof(Vamp_Controller)) {
            Instance.Transforming<Bat_Controller>(position);
        } else {
            ActivePlayer.GetComponent<Bat_Controller>().BatRestorTime = BatDeadline;
        }

    }

    public void PlayerToVamp() {
        // CheckHeadRoom is true when something on HeadLayer lies within 2 units above; in that
        // case the Vamp is placed 1.4 units below the current form.
        if (Instance.ActivePlayer.CheckHeadRoom()) {
            var pos = new Vector2(Instance.ActivePlayer.transform.position.x,
                Instance.ActivePlayer.transform.position.y - 1.4f);
            Instance.Transforming<Vamp_Controller>(pos);
        } else {
            Instance.Transforming<Vamp_Controller>();
        }
    }

    /// <summary>
    /// Swaps the Vamp for its upside-down form, or back, and the new form finishes the turn. The
    /// new form's feet go where the old one's head was, the capsule's height away.
    /// </summary>
    public void PlayerToInverse() {
        var height = ActivePlayer.GetComponent<CapsuleCollider2D>().size.y;
        if (ActivePlayer.GetType() == typeof(Vamp_Controller)) {
            Instance.Transforming<Vamp_Inverse>((Vector2)ActivePlayer.transform.position + Vector2.up * height);
        } else {
            Instance.Transforming<Vamp_Controller>((Vector2)ActivePlayer.transform.position + Vector2.down * height);
        }
        ActivePlayer.ActiveState = "turnB";
    }

    public void ChangeState(string s) {
        ActivePlayer.ActiveState = s;
    }

    #endregion
}
