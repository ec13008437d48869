/*
 * Runs a one-shot trap that shakes its pivot and then swings it to 90 degrees about Z. Entering
 * the trigger while idle starts state 1, which tilts the pivot for FisrtDelay and then zeroes the
 * tilt. State 2 rotates until the world Z angle passes 90 and snaps it there. State 3 removes this
 * component.
 */
using UnityEngine;

public class SpikeTrapB : MonoBehaviour
{

    public Transform Pivot;
    
    //遊戲控制用
    public AnimationCurve Curve;
    public float FisrtDelay;
    public float ShakeRate;
    public float ShakeFrequency;
    public float RotateSpeed;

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

        if (_trapState == 1)
        {
            _timer += Time.deltaTime;
            _shakeTimer += Time.deltaTime * ShakeRate;

            float _absSin = Mathf.Abs(Mathf.Sin(_shakeTimer));

            float _curve = Curve.Evaluate(_absSin) * ShakeFrequency;


            Quaternion _rota = new Quaternion(0, 0, _curve, Pivot.localRotation.w);
            Pivot.localRotation = _rota;

            if (_timer >= FisrtDelay)
            {
                _rota = new Quaternion(0, 0, 0, Pivot.localRotation.w);
                Pivot.localRotation = _rota;
                _shakeTimer = 0;
                _timer = 0;
                _trapState = 2;
            }
        }

        else if (_trapState == 2) {

            // Lerp clamps its factor at 1, so the step is 90.5 * deltaTime * RotateSpeed degrees,
            // at most 90.5; at 60 fps and RotateSpeed 6 that is about 9 degrees per frame.
            float _angle = Mathf.Lerp(0,90.5f, Time.deltaTime * RotateSpeed);

            // eulerAngles.z lies in 0 to 360, so a pivot already past 90 snaps straight to 90.
            // That includes one tipped slightly negative, which reads as near 360.
            if (Pivot.rotation.eulerAngles.z <= 90)
            {
                Pivot.Rotate(new Vector3(0, 0, _angle));
            }
            else {

                Pivot.eulerAngles = new Vector3(0, 0, 90);
                _trapState = 3;

            }

        }

        //trap是否要消失
        else if (_trapState == 3)
        {

            Destroy(this);

        }

    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (_trapState == 0)
        {

            _trapState = 1;

        }
    }
}
