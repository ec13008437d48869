/*
 * Sets up a level time bar once at start. The slider spans the level's total time and shows the
 * current big timer. Three star markers are placed along the bar's width in proportion to their
 * times.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiBigTimeBar : MonoBehaviour
{
    //三顆星桿的基準座標
    public RectTransform SssMarker;
    public RectTransform SsMarker;
    public RectTransform SMarker;

    float _currentTime;
    Slider _slider;
    RectTransform _xform;   

    void Start()
    {

        _xform = GetComponent<RectTransform>();
        _slider = GetComponent<Slider>();

        _slider.maxValue = GameManager.Instance.TimeOfLevel;
        _slider.value = GameManager.BigTimer;

        //UI長度* 標記值/最大值 + 基底標記記錄    //set the stars mark
        SssMarker.anchoredPosition = UtilitiesMethods.SetMarkerPos(GameManager.Instance.Ssstar, _xform.rect.width, _slider.maxValue, SssMarker.anchoredPosition.y);
        // All three markers take SssMarker's anchored y, so they sit on one row and only their x
        // varies.
        SsMarker.anchoredPosition = UtilitiesMethods.SetMarkerPos(GameManager.Instance.Sstar, _xform.rect.width, _slider.maxValue, SssMarker.anchoredPosition.y);
        SMarker.anchoredPosition = UtilitiesMethods.SetMarkerPos(GameManager.Instance.Star, _xform.rect.width, _slider.maxValue, SssMarker.anchoredPosition.y);

    }

}
