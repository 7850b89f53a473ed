/*
 * Tracks whether a UI pointer is held on this object and raises one serialized event when a press
 * starts and another when it ends. Callers can poll Pressing or react to the events, and a cancel
 * event ends the press the same way a release does.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

/// <summary>
/// 自定义按钮，可以做长按显示功能
/// </summary>
public sealed class XButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, ICancelHandler
{
    //按下的时候调用
    [SerializeField]
    UnityEvent onPressBegin;
    //按下停止的时间
    [SerializeField]
    UnityEvent onPressEnd;
    //按住状态
    bool pressing;

    /// <summary>
    /// 当前按住状态
    /// </summary>
    public bool Pressing { get { return pressing; } }
    
    //按下
    public void OnPointerDown(PointerEventData data)
    {
        pressing = true;
        if (onPressBegin != null)
        {
            onPressBegin.Invoke();
        }
    }

    //松开
    public void OnPointerUp(PointerEventData data)
    {
        pressing = false;
        if (onPressEnd != null)
        {
            onPressEnd.Invoke();
        }
    }

    //取消
    public void OnCancel(BaseEventData eventData)
    {
        // Passing null works because OnPointerUp never reads its event data.
        OnPointerUp(null);
    }

}
