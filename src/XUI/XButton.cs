/*
 * Turns pointer down and pointer up on a UI element into two inspector events plus a Pressing
 * flag, so a control can react to being held.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace XUI
{
    /// <summary>
    /// 用来自定义button等操作的，单独使用却并不代表有button的纯粹功能
    /// 因此限制性要少些，和button进行区分
    /// 如果同时有button，则不要使用 IPointerDownHandler
    /// 而是使用IPointClickHandler
    /// </summary>
    public class XButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, ICancelHandler
    {
        [SerializeField]
        private UnityEvent onPressBegin;

        [SerializeField]
        private UnityEvent onPressEnd;


        /// <summary>
        /// True from pointer down until pointer up or cancel; read through Pressing.
        /// </summary>
        private bool pressing = false;

        #region IPointerDownHandler implementation

        public void OnPointerDown(PointerEventData data)
        {
            pressing = true;

            if (onPressBegin != null)
            {
                onPressBegin.Invoke();
            }
        }
        #endregion
        #region IPointerUpHandler implementation

        public void OnPointerUp(PointerEventData data)
        {
            pressing = false;

            if (onPressEnd != null)
            {
                onPressEnd.Invoke();
            }
        }
        #endregion

        #region ICancelHandler implementation

        public void OnCancel(BaseEventData eventData)
        {
            // Cancel reuses the pointer-up path, so onPressEnd fires and Pressing clears; passing
            // null works because OnPointerUp does not read its argument.
            OnPointerUp(null);
        }
        #endregion

        public bool Pressing
        {
            get { return pressing; }
        }
    }
}
