/*
 * Runs the title menu: a fade-in and a blinking tap prompt, then camera pans to fixed points when
 * menu buttons are pressed. Update calls whatever method _actUpdate holds, and the public button
 * handlers swap in a pan routine. Each pan eases the camera toward its point, then after a fixed
 * time resets the timer, reopens input and switches to the empty idle method. _canTouch blocks
 * further presses until a pan finishes, and ExtendedItems supplies the half-second blink for the
 * prompt text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class UiMenuController : MonoBehaviour {

    public Transform MainCamera;
    public RectTransform ButtonsPanel;
    public Animator Fade;
    public GameObject TapToStart;
    [Space]
    [Header("Camera Points")]
    public Vector2 Point0, Point1, Point2, Point3;

    [Space]
    public float CameraSpeed;
    public bool OnGizmos = false;

    public AnimationCurve curve;

    /// <summary>
    /// Per-frame behaviour, swapped by the handlers instead of branching inside Update.
    /// </summary>
    private Action _actUpdate;

    private Transform _tapText;
    private float _timer;
    /// <summary>
    /// Set false by any handler that acts, and set true again only at the end of a pan.
    /// </summary>
    private bool _canTouch = true;

    private ExtendedItems _blink = new ExtendedItems();
    
	private void Start () {
        ButtonsPanel.gameObject.SetActive(false);

        _timer = 0f;
        _actUpdate = updateTapBlink;
        // Starts the camera at the origin while keeping its own z.
        MainCamera.position = new Vector3(0f, 0f, MainCamera.position.z);
        _tapText = TapToStart.transform.Find("Text");
        StartCoroutine(iStart());
	}
	
	private void Update () {
        _actUpdate();
	}

    IEnumerator iStart() {
        Fade.gameObject.SetActive(true);
        Fade.Play("anime_fadeIn");
        TapToStart.SetActive(false);
        yield return new WaitForSeconds(1.5f);
        TapToStart.SetActive(true);
        // The text is hidden when the prompt appears, so the blink starts from hidden and shows it
        // after half a second.
        _tapText.gameObject.SetActive(false);
        _actUpdate = updateTapBlink;
        yield return null;
    }

    public void OnMenu() {
        if (_canTouch) {
            _canTouch = false;
            _actUpdate = updateMenuPan;
        }
    }

    public void OnPlay() {
        if (_canTouch) {
            _canTouch = false;
            _actUpdate = updatePlayPan;
        }
    }

    public void OnCredits() {
        if (_canTouch) {
            _canTouch = false;
            _actUpdate = updateCreditsPan;
        }
    }

    public void OnPlayLevel(int i) {
        string scene = "lv_" + i;
        print(scene);
        // The scene name is printed even when input is locked, and a load happens only once
        // because _canTouch is not restored here; OnPlayLevel(3) loads lv_3.
        if (_canTouch) {
            _canTouch = false;
            Level_Manager.LoadingScene(scene);
        }
    }

    #region METHODS UPDATE
    private void updateTapBlink() {
        _blink.blinkObject(_tapText);
    }
    private void updateIdle() {
    }
    private void updateMenuPan() {
        TapToStart.SetActive(false);

        Vector2 point = new Vector2(MainCamera.position.x, MainCamera.position.y);
        // Squared distance, so 0.001 corresponds to about 0.03 units, below which the camera stops
        // moving.
        float distance = Vector2.SqrMagnitude(Point1 - point);
        _timer += Time.deltaTime;

        // Lerp starts from the camera's current position each frame, so the curve value acts as a
        // fraction of the remaining distance, easing toward the target; a value of 1 or more lands
        // on it.
        float curveValue = curve.Evaluate(_timer * CameraSpeed);

        if (distance > 0.001f) {
            MainCamera.position = (Vector3)Vector2.Lerp(point, Point1, curveValue) + new Vector3(0f, 0f, MainCamera.position.z);
        }

        // After 2 seconds the panel appears and control returns, whether or not the camera has
        // arrived.
        if (_timer >= 2f) {
            ButtonsPanel.gameObject.SetActive(true);
            _timer = 0f;
            _canTouch = true;
            _actUpdate = updateIdle; 
        }
    }
    private void updatePlayPan() {
        Vector2 point = new Vector2(MainCamera.position.x, MainCamera.position.y);
        float distance = Vector2.SqrMagnitude(Point2 - point);
        _timer += Time.deltaTime;

        float curveValue = curve.Evaluate(_timer * CameraSpeed);

        if (distance > 0.001f) {
            MainCamera.position = (Vector3)Vector2.Lerp(point, Point2, curveValue) + new Vector3(0f, 0f, MainCamera.position.z);
        }

        // Play and credits pans finish after 1.7 seconds and show no panel.
        if (_timer >= 1.7f) {
            _timer = 0f;
            _canTouch = true;
            _actUpdate = updateIdle; 
        }
    }
    private void updateCreditsPan() {
        Vector2 point = new Vector2(MainCamera.position.x, MainCamera.position.y);
        float distance = Vector2.SqrMagnitude(Point3 - point);
        _timer += Time.deltaTime;

        float curveValue = curve.Evaluate(_timer * CameraSpeed);

        if (distance > 0.001f) {
            MainCamera.position = (Vector3)Vector2.Lerp(point, Point3, curveValue) + new Vector3(0f, 0f, MainCamera.position.z);
        }

        if (_timer >= 1.7f) {
            _timer = 0f;
            _canTouch = true;
            _actUpdate = updateIdle; 
        }
    }
    #endregion METHODS UPDATE

    void OnDrawGizmos() {
        if (OnGizmos) {
            var panel = GetComponent<RectTransform>();
            // Point0 is only drawn here; each point is placed at the panel's z.
            Vector3[] array_points = {Point0, Point1, Point2, Point3};

            for(int i = 0; i < array_points.Length; i++) {
                array_points[i] = new Vector3(array_points[i].x, array_points[i].y, panel.position.z);
                Gizmos.color = Color.yellow;
                Gizmos.DrawWireSphere(array_points[i], 0.1f);
            }
        }
    }

}

// CLASSES
class ExtendedItems {
    /// <summary>
    /// Shared by both branches, so it counts time since the last toggle.
    /// </summary>
    private float _timer;

    public void blinkObject(Transform obj) {
        // Toggles the object's active state about every 0.5 seconds; activeInHierarchy also
        // reflects inactive parents.
        if (obj.gameObject.activeInHierarchy) {
            _timer += Time.deltaTime;
            if (_timer >= 0.5f) {
                _timer = 0f;
                obj.gameObject.SetActive(false); 
            }

        }
        if (!obj.gameObject.activeInHierarchy) {
            _timer += Time.deltaTime;
            if (_timer >= 0.5f) {
                _timer = 0f;
                obj.gameObject.SetActive(true); 
            }
        }
    }
}
