/*
 * Turns pointer presses and drags on a touch pad into a stick offset and an axis vector of length
 * at most 1. The stick is clamped to a radius derived from the pad's size and returns to the
 * centre on release.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// UI虚拟摇杆
/// 一共有两个构件 一个用来接受触摸事件 可以透明
/// </summary>
public sealed class XUIJoyStick : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    // 用来接受触摸事件的物体
    [SerializeField]
    [Tooltip("用来接受触摸事件的物体，其实就是当前物体,需要能响应事件")]
    RectTransform touchPad;

    // 摇杆
    [SerializeField]
    [Tooltip("注意保证其位于中心的时候anchored position为0")]
    RectTransform stick;

    // 摇杆的活动范围半径
    [SerializeField]
    [Range(0.01f, 2f)]
    [Tooltip("这个是以touchPad的内切圆半径为单位1")]
    float radiusScale = 0.5f;

    // 获取当前的输入值
    public Vector2 GetAxis()
    {
        // A disabled component reports zero but keeps its last axis.
        if (!this.enabled)
        {
            return new Vector2(0, 0);
        }
        return axis;
    }

    // 当前摇杆的位置
    Vector2 axis = new Vector2(0, 0);

    //拖动回调
    public void OnDrag(PointerEventData data)
    {
        OnChangeStickPos(data);
    }

    // 按下
    public void OnPointerDown(PointerEventData data)
    {
        OnChangeStickPos(data);
    }

    //弹起
    public void OnPointerUp(PointerEventData data)
    {
        axis = new Vector2(0, 0);
        stick.anchoredPosition = new Vector2(0, 0);
    }
    //取消
    public void OnCancel(BaseEventData eventData)
    {
        OnPointerUp(null);
    }

    // 更改位置
    void OnChangeStickPos(PointerEventData data)
    {
        // 计算摇杆运动半径 取决于接受触摸事件的范围
        float r = radiusScale * (Mathf.Min(touchPad.sizeDelta.x, touchPad.sizeDelta.y) / 2);

        // 计算当前触摸坐标 相对于相应事件物体
        Vector2 pos = GetRectTransformPos(data);

        // 根据半径确定摇杆位置
        if (pos.magnitude > r)
        {
            // Example: a 200 x 300 pad with radiusScale 0.5 gives r = 50. A touch at local (60,
            // 80), length 100, sets axis (0.6, 0.8) and puts the stick at (30, 40). A touch at
            // (30, 40) gives the same axis without clamping.
            axis = pos.normalized;
            pos = axis * r;
        }
        else
        {
            axis = pos / r;
        }

        // 设置摇杆位置
        stick.anchoredPosition = pos;

    }

    //获取触摸点相对于给定组件的位置
    Vector2 GetRectTransformPos(PointerEventData data)
    {
        Vector2 localPos;
        // The point is in touchPad's local space relative to its pivot, which is why the stick
        // must sit at anchored position 0 when centred.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(touchPad, data.position, data.pressEventCamera, out localPos);
        return localPos;
    }

}
