/*
 * Runs a crumbling platform: a trigger contact starts a wait, then a shake, then a fall, and after
 * NormalDelay everything resets. State 0 keeps the solid collider on. OnTriggerEnter2D moves to
 * state 1 and turns the trigger off, so the cycle cannot restart midway. State 1 waits ShakeDelay
 * and state 2 tilts each avatar for FallDelay. State 3 drops the solid collider, sets each
 * avatar's fall flag and slides the avatars down. _timer is shared by all states and zeroed at
 * each change.
 */
using System.Collections.Generic;
using UnityEngine;

public class SlipPlatform : MonoBehaviour
{
    public Transform[] Avatar;
    public BoxCollider2D SolidCollider;
    public AnimationCurve Curve;
    public float ShakeRate;
    public float ShakeDelay;
    public float FallDelay;
    public float NormalDelay;

    [SerializeField] float _timer;
    float _shakeTimer;

    /// <summary>
    /// 0 idle, 1 waiting, 2 shaking, 3 falling.
    /// </summary>
    int _platformState;

    BoxCollider2D _selfCollider;
    Vector2 _target;
    /// <summary>
    /// Parallel to Avatar: index i holds the Animator of Avatar[i], so both keep the same order.
    /// </summary>
    List<Animator> _avatarAnime = new List<Animator>();

    void Start() {

        _selfCollider = GetComponent <BoxCollider2D>();
        _selfCollider.isTrigger = true;
        SolidCollider.isTrigger = false;
        _timer = 0;

        for (int i = 0; i < Avatar.Length; i++) {

            _avatarAnime.Add(Avatar[i].GetComponent<Animator>());

        }

    }

    void Update() {

        //default
        if (_platformState == 0) {

            SolidCollider.enabled = true;

        }

        //Trigger
        if (_platformState == 1) {

            if (_timer >= ShakeDelay) {

                _timer = 0;
                _platformState = 2;
                // Returning here makes the shake begin on the next frame with a fresh timer.
                return;

            }

            else
            {
                _timer += Time.deltaTime;

            }

        }

        //Shake
        if (_platformState == 2) {

            if (_timer >= FallDelay) {

                _platformState = 3;
                _timer = 0;
                _shakeTimer = 0;
                return;

            }

            else {
                
                _timer += Time.deltaTime;

                _shakeTimer += Time.deltaTime * ShakeRate;

                float _absSin = Mathf.Abs(Mathf.Sin(_shakeTimer));

                // Taking |sin| keeps the curve input within 0 to 1; the result, scaled by 0.15,
                // becomes the quaternion z, so a curve value of 1 gives z 0.15.
                float _curve = Curve.Evaluate(_absSin) * 0.15f;

                for (int i = 0; i < Avatar.Length; i++) {

                    // z is written directly with the old w kept, so the tilt is set by component
                    // rather than by an angle in degrees.
                    Quaternion _rota = new Quaternion(0, 0, _curve, Avatar[i].localRotation.w);
                    Avatar[i].localRotation = _rota;

                }
               
            }
        }

        //Fall
        if (_platformState == 3) {

            _timer += Time.deltaTime;

            SolidCollider.enabled = false;

            for (int i = 0; i < Avatar.Length; i++) {

                _avatarAnime[i].SetBool("fall", true);

            }

          
            if (_timer >= 0) {

                // Both pieces sink at 2 world units per second; the second starts 0.15 s after the
                // first, and only when there are at least two avatars.
                Avatar[0].Translate(Vector2.down * Time.deltaTime * 2.0f, Space.World);

            }

            if (_timer >= 0.15f)
            {

                if (Avatar.Length > 1) {

                    Avatar[1].Translate(Vector2.down * Time.deltaTime * 2.0f, Space.World);

                }


            }


            if (_timer >= NormalDelay) {

                _timer = 0;
                _platformState = 0;

                // Each avatar returns to local y 0 with its x kept, drops its fall flag and has
                // its quaternion z cleared.
                for (int i = 0; i < Avatar.Length; i++)
                {

                    //還原位置
                    Avatar[i].localPosition = new Vector2(Avatar[i].localPosition.x, 0);

                    _avatarAnime[i].SetBool("fall", false);

                    //還原角度
                    Quaternion _rotation = new Quaternion(0, 0, 0, Avatar[i].localRotation.w);

                    Avatar[i].localRotation = _rotation;

                    // The trigger is re-armed inside the loop, so it comes back only when Avatar
                    // has at least one entry.
                    _selfCollider.enabled = true;
                }


            }


        }

    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (_platformState == 0) {

            _platformState = 1;
            _selfCollider.enabled = false;


        }
    }
}
