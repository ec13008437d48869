/*
 * Moves a spawned trail object along a path from the active player to this object, bobbing it
 * sideways by a curve. Start creates the trail hidden. InitialCalculates must run before
 * EffectPlay is set, because it turns this object's local left toward the player and stores both
 * path ends in local space. Each frame of play, smokeEffect advances _t, shifts both ends by the
 * curve in local Y and places the trail by lerping between them.
 */
using UnityEngine;

public class SmokeTrail : MonoBehaviour
{
    public Transform Effect;
    public AnimationCurve Curve;
    public AnimationCurve[] Curve2;
    public float CurveMultiply;
    public float MovementSpeed; 
    public float YOffset;
    public bool EffectPlay;

    Vector2 _target {get { return PlayerManager.Instance.ActivePlayer.transform.position; } }
    
    //指定兩個節點
    Vector2 _node0;
    Vector2 _node1;

    float _t;
    Transform _trail;

    private void Start()
    {
        EffectPlay = false;
        _trail = Instantiate(Effect, transform.position, Quaternion.identity);
        _trail.gameObject.SetActive(false);
    }

    private void Update()
    {
        if (EffectPlay) {

            _trail.gameObject.SetActive(true);
            smokeEffect();

        }
      
    } 

    public void InitialCalculates() {

        initialCalculates();

    }

    void initialCalculates() {

        Vector2 _vec = Vector3.zero;

        if (PlayerManager.Instance.ActivePlayer.GetType() == typeof(Vamp_Controller)) {
            //計算初始方向 

            _vec = _target + new Vector2(0,YOffset) - (Vector2)transform.position;
            transform.rotation = Quaternion.FromToRotation(Vector3.left, _vec);
            // The player point is captured once, so later player movement does not change the
            // path.
            _node0 = transform.InverseTransformPoint(_target + new Vector2(0, YOffset));

        }
        else {
            
            _vec = _target - (Vector2)transform.position;
            transform.rotation = Quaternion.FromToRotation(Vector3.left, _vec);
            _node0 = transform.InverseTransformPoint(_target);

        }

        // This object's own position in its own space, so this end is the local origin.
        _node1 = transform.InverseTransformPoint(transform.position);

      }
    void smokeEffect() {

        _t += Time.deltaTime * MovementSpeed;

        float _moveY = Curve.Evaluate(_t) * CurveMultiply;

        Vector2 _n0 = new Vector2(_node0.x, _node0.y + _moveY);
        Vector2 _n1 = new Vector2(_node1.x, _node1.y + _moveY);
        _n0 = transform.TransformPoint(_n0);
        _n1 = transform.TransformPoint(_n1);

        // Vector3.Lerp clamps _t to 1, so once _t passes 1 the trail rests at this object's end,
        // still shifted by the curve.
        _trail.position = Vector3.Lerp(_n0, _n1, _t);
    }

}
