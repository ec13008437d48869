/*
 * Runs a one-shot spike trap. Any collider entering the trigger while idle starts it. The avatar
 * shakes for FirstDelay, then the pivot slides toward TargetPoint at MoveSpeed. When the pivot is
 * close enough, the component removes itself and leaves the objects where they stopped. _trapState
 * steps 0, 1, 2, 3, and only the trigger leaves state 0.
 */
using UnityEngine;

public class SpikeTrap : MonoBehaviour
{
    //參考用
    public Transform Avatar;
    public Transform Pivot;
    public Transform TargetPoint;

    //遊戲控制用
    public AnimationCurve Curve;
    public float FirstDelay;
    public float ShakeRate;
    public float ShakeFrequency;
    public float MoveSpeed;

    //內部參考用
    BoxCollider2D _boxCollider;

    [SerializeField] int _trapState;
    [SerializeField] float _timer;
    float _shakeTimer;

    void Start()
    {
        _boxCollider = GetComponent<BoxCollider2D>();
        _boxCollider.isTrigger = true;
        _timer = 0;
        _shakeTimer = 0;
        _trapState = 0;
    }

    void Update()
    {

        if (_trapState == 1) {

            _timer += Time.deltaTime;
            _shakeTimer += Time.deltaTime * ShakeRate;

            float _absSin = Mathf.Abs(Mathf.Sin(_shakeTimer));

            // ShakeFrequency scales the tilt value written into the quaternion z, while ShakeRate
            // sets how fast _shakeTimer advances.
            float _curve = Curve.Evaluate(_absSin) * ShakeFrequency;


            Quaternion _rota = new Quaternion(0, 0, _curve, Avatar.localRotation.w);
            Avatar.localRotation = _rota;

            if (_timer >= FirstDelay) {

                _rota = new Quaternion(0, 0, 0, Avatar.localRotation.w);
                Avatar.localRotation = _rota;
                _shakeTimer = 0;
                _timer = 0;
                _trapState = 2;

            }

        }

        else if (_trapState == 2) {

            Pivot.localPosition = Vector2.MoveTowards(Pivot.localPosition, TargetPoint.localPosition, Time.deltaTime * MoveSpeed);
            float _sqrDistance = Vector2.SqrMagnitude(TargetPoint.position - Pivot.position);

            // A squared distance of 0.001 is about 0.032 world units; it is measured between world
            // positions although the move uses local ones.
            if (_sqrDistance <= 0.001f) {
                _trapState = 3;
            }

        }

        //trap是否要消失
        else if (_trapState == 3) {

            // Destroys only this component, not the GameObject, so the trap never runs again.
            Destroy(this);

        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (_trapState == 0) {

            _trapState = 1;

        }
    }
}
