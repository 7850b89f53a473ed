using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
namespace XUI
{
    /// <summary>
    /// Virtual joystick whose axis is the stick offset from the pad centre, scaled into a circle of
    /// radius radiusScale times the pad's inscribed radius.
    /// </summary>
    public class XJoyStick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
    {
        [SerializeField]
        [Tooltip("用来接受触摸事件的物体，其实就是当前物体,需要能响应事件")]
        private RectTransform touchPad;

        [SerializeField]
        [Tooltip("注意保证其位于中心的时候anchored position为0")]
        private RectTransform stick;

        [Tooltip("这个是以touchPad的内切圆半径为单位1")]
        [Range(0.01f, 2.0f)]
        [SerializeField]
        private float radiusScale = 0.5f;

        private Vector2 axis = new Vector2(0, 0);

        #region IDragHandler implementation

        public void OnDrag(PointerEventData data)
        {
            OnChangeStickPos(data);
        }
        #endregion
        #region IPointerDownHandler implementation

        public void OnPointerDown(PointerEventData data)
        {
            OnChangeStickPos(data);
        }
        #endregion
        #region IPointerUpHandler implementation

        public void OnPointerUp(PointerEventData data)
        {
            // Releasing recentres the stick and zeroes the axis.
            axis = new Vector2(0, 0);
            stick.anchoredPosition = new Vector2(0, 0);
        }
        #endregion

        public void OnCancel(BaseEventData eventData)
        {
            OnPointerUp(null);
        }

        private void OnChangeStickPos(PointerEventData data)
        {
            //当前touchPad的位置区域内找到本地坐标
            //由于stick是相对于touchPad的本地坐标系，因此要改变坐标
            //只需给当,当然要受内切圆半径约束的
            //其实inner touch pad必须比outer touchpad要大才行的。。
            float radius = radiusScale * (Mathf.Min(touchPad.sizeDelta.x, touchPad.sizeDelta.y) / 2);
            // The limit radius is radiusScale times half the pad's smaller side; a 200×300 pad with
            // 0.5 gives radius = 50.
            Vector2 pos = GetRectTransformPos(data);

            // Outside the circle the axis is a unit vector and the stick is clamped to the rim;
            // inside, the axis scales linearly, e.g. pos (25,0) with radius 50 gives (0.5,0).
            if (pos.magnitude > radius)
            {
                //保证轨迹从原点作为起始点，并且是单位向量，才能作为摇杆的轴
                axis = pos.normalized;
                //将位置换算成这个原点为起始点的单位向量(围绕原点)，并乘以co得到在圆上的点
                pos = axis * radius;
            }
            else
            {
                //如果真的某个轴是0，那就不用考虑约束条件了
                axis = pos / radius;
            }
            // 设置stick位置
            stick.anchoredPosition = pos;
        }

        /// <summary>
        /// 获得摇杆当前的位置
        /// 就是相对其父acrchored position那个0点的本地坐标
        /// </summary>
        /// <returns>The rect transform position.</returns>
        /// <param name="data">Data.</param>
        private Vector2 GetRectTransformPos(PointerEventData data)
        {
            //这个函数可以实现这个功能
            Vector2 localPos = new Vector2();
            // Converts the screen point into the pad's local space, which is why the stick's
            // anchored position must be 0 at the centre.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(touchPad, data.position, data.pressEventCamera, out localPos);
            return localPos;
        }

        /// <summary>
        /// Gets摇杆的倾斜的单位向量。
        /// </summary>
        /// <returns>The axis.</returns>
        public Vector2 GetAxis()
        {
            //兜底的
            if (!enabled)
            {
                // A disabled joystick reports no input, whatever axis was last stored.
                return new Vector2(0,0);
            }
            return axis;
        }
    }
}
