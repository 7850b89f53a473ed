/*
 * Keeps a UI marker over its car each frame. It projects a point above the car to screen space,
 * converts that into the marker's parent rect, and tints the marker with the car colour.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 用来表示玩家位置的标识
/// </summary>
public class UIItemPlayerIndicator : MonoBehaviour {

    // 对就的车
    CarBase target;

    /// <summary>
    /// 用来处理位置移动的对象
    /// </summary>
    [Space]
    [SerializeField]
    [Tooltip("用来处理位置移动的对象")]
    private RectTransform anchor;

    /// <summary>
    /// 用来设置颜色的
    /// </summary>
    [Tooltip("用来设置文字的背景色")]
    [SerializeField]
    private Image color;

    /// <summary>
    /// 默认的偏移值
    /// </summary>
    [SerializeField]
    private Vector3 offset = new Vector3(0, 2, 0);


    /// <summary>
    /// 设置指定的目标，后续通过对目标的解析 
    /// </summary>
    public void SetTarget(CarBase car) {
        this.target = car;
    }


    void Update() {

        if (target == null || Camera.main == null) {
            // Without a car or main camera, the marker is parked far off screen rather than
            // disabled, so Update keeps running.
            anchor.anchoredPosition = new Vector2(0, 9999);     // 移动到看不见的地方
            return;
        }

        var screenPos = Camera.main.WorldToScreenPoint(target.transform.position + offset);
        Vector2 anchorPos;
        // A null camera suits a screen-space overlay canvas. Converting in the parent's space
        // yields a value usable directly as anchoredPosition.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(
            anchor.parent as RectTransform,
            new Vector2(screenPos.x, screenPos.y), null, out anchorPos);
        anchor.anchoredPosition = anchorPos;

        color.color = target.CarColor;

    }

}
