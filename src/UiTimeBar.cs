/*
 * Shows remaining level time on a Slider that starts full at GameManager's TimeOfLevel and follows
 * GameManager.BigTimer each frame. Three markers are placed along the bar from the star
 * thresholds. UtilitiesMethods holds the marker position math and a curve-offset interpolation
 * helper.
 */
using UnityEngine;
using UnityEngine.UI;

// This script is only for Time bar of gameplay.
public class UiTimeBar : MonoBehaviour {

    public RectTransform SssMarker;
    public RectTransform SsMarker;
    public RectTransform SMarker;

    private float _currentTime;

    private Slider _slider;
    private RectTransform _xform;

	void Start () {
        _xform = GetComponent<RectTransform>();
        _slider = GetComponent<Slider>();
        _slider.maxValue = GameManager.Instance.TimeOfLevel;
        _slider.value = GameManager.Instance.TimeOfLevel;

        // Each marker's x is its threshold's share of the bar width, computed once at start.
        SssMarker.anchoredPosition = UtilitiesMethods.SetMarkerPos(GameManager.Instance.Ssstar,_xform.rect.width,_slider.maxValue,SssMarker.anchoredPosition.y);
        SsMarker.anchoredPosition = UtilitiesMethods.SetMarkerPos(GameManager.Instance.Sstar,_xform.rect.width,_slider.maxValue, SssMarker.anchoredPosition.y);
        SMarker.anchoredPosition = UtilitiesMethods.SetMarkerPos(GameManager.Instance.Star,_xform.rect.width,_slider.maxValue, SssMarker.anchoredPosition.y);
	}

	void Update () {
        // Once the value falls below 0.001 it is pinned to 0 and BigTimer is no longer read.
        if ( _slider.value >= 0.001f ) {
           _slider.value = GameManager.BigTimer;
        }
        else
        {
            _slider.value = 0f;
        }
	}
}


// CLASSES
public static class UtilitiesMethods {

    public static Vector3 MoveTowardsWithCurve(float t, Vector2 node0, Vector2 node1, 
                                               float movementSpeed, AnimationCurve curve, float curveMultiply) {

        // Speed scales t before both the curve lookup and the Lerp; Vector3.Lerp clamps t to 0..1,
        // so any t past 1 returns the shifted end.
        t *= movementSpeed;

        float tC = curve.Evaluate(t) * curveMultiply;

        var currentPos = new Vector2(node0.x, node0.y);
        // The curve only shifts the end point's x, bending the horizontal path.
        var endPos = new Vector2(node1.x + tC, node1.y);

        return Vector3.Lerp(currentPos, endPos, t);
    }

    public static Vector2 SetMarkerPos(float visionTime, float width, float maxValue, float fixedY) {

        // Proportional placement, negated: width 400, visionTime 30 and maxValue 120 give x =
        // -100, while maxValue 0 gives an infinite or NaN x.
        float posX = width * visionTime / maxValue;

        return new Vector2(-posX,fixedY);
    }
}
