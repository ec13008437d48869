/*
 * Flies an object from where it spawned to the world position of the UI time bar, then grants
 * extra time. Start sets the trail's sorting, records the spawn point and spawns an inactive
 * effect. Each physics step reconverts the bar's screen position to a world point, so the target
 * follows the bar, and moves along a curve driven by elapsed time. On arrival it shows the effect,
 * adds extra time, restarts the game timer, destroys the effect after 1.5 seconds and destroys
 * itself.
 */
using UnityEngine;

public class NightKeeperObject : MonoBehaviour
{
    public AnimationCurve MainCurve;
    public GameObject Effect;
    public float Speed;
    public float CurveMlt;
    public string layerName;
    public int sortOrder;

    private RectTransform _rect;
    private GameObject _effect;
    private Vector3 _inWorld;
    private Vector3 _respawnPoint;
    private float _timer;
    TrailRenderer _trail;
    // Use this for initialization
    void Start()
    {
        _trail = GetComponent<TrailRenderer>();
        _trail.sortingLayerName = layerName;
        _trail.sortingOrder = sortOrder;

        _rect = UiManager.Instance.TimeBarTrans;
        RectTransformUtility.ScreenPointToWorldPointInRectangle(_rect,UiManager.Instance.TimeBarTrans.position,Camera.main,out _inWorld);
        _respawnPoint = transform.position;
        _timer = 0f;
        _effect = Instantiate(Effect,transform.position,Quaternion.identity);
        _effect.SetActive(false);
    }

    private void FixedUpdate()
    {
        RectTransformUtility.ScreenPointToWorldPointInRectangle(_rect, UiManager.Instance.TimeBarTrans.position, Camera.main, out _inWorld);
        _timer += Time.fixedDeltaTime;
        // Only the bar's x and y are chased; z is kept at the object's own depth, so the distance
        // check below can reach zero.
        Vector3 _targetPos = new Vector3(_inWorld.x, _inWorld.y, transform.position.z);
        transform.position = UtilitiesMethods.MoveTowardsWithCurve(_timer, _respawnPoint, _targetPos, Speed, MainCurve, CurveMlt);

        float _sqrDis = Vector3.SqrMagnitude(_targetPos - transform.position);
        // Arrival means within about 0.03 units (squared distance under 0.001). Position is
        // computed from _timer and the fixed spawn point, not from the current position.
        if(_sqrDis < 0.001f)
        {
            _effect.transform.position = transform.position;
            _effect.SetActive(true);
            GameManager.Instance.AddExtraTime();
            GameManager.Instance.TimerStateSet(true);     
            Destroy(_effect,1.5f);
            DestroyObject(gameObject);
        }
    }
}
