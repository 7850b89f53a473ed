/*
 * Shows the on-screen joystick and rush button for touch play and feeds them to the first car of
 * GameController. Setup decides whether touch control is used, forcing it on for mobile platforms,
 * and stores that in the static CarPlayer.USE_TOUCH_CTL. Every frame, the joystick's horizontal
 * axis becomes a left, mid or right turning state, and the rush button asks the car to start
 * rushing. Both do nothing unless the menu is open and at least one car exists.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using XUI;
public class UIMenuTouchCtl : XUIControllerBase
{
    [Tooltip("单向开关，用来打开触摸操控，如果是mobile，会自动打开的。这里是为了方便编辑器来测试效果而做的开关")]
    [SerializeField]
    private bool useTouchCtl = false;

    [Space(8)]
    [SerializeField]
    private RectTransform joystickHolder;

    [SerializeField]
    private RectTransform btnRushHolder;

    [SerializeField]
    private XJoyStick stick;

    [Tooltip("虚拟摇杆横向超过多少才会算作是转向，用来调节手感而已")]
    [Range(0.0f, 1.0f)]
    [Space(12)]
    [SerializeField]
    private float steerThreshold = 0.25f;




    private void Update()
    {
        UpdateJoystickCtl();
    }


    protected override void OnSetup()
    {
        if (Application.isMobilePlatform)
        {
            useTouchCtl = true;
        }

        // Written on each setup, so the static flag follows the most recent setup of this menu.
        CarPlayer.USE_TOUCH_CTL = useTouchCtl;

        joystickHolder.anchoredPosition = new Vector2(-800, 0);
        btnRushHolder.anchoredPosition = new Vector2(800, 0);
    }
    protected override void OnPlayOpenAnim(Sequence seq)
    {
        seq.Append(joystickHolder.DOAnchorPosX(0, 0.5f).SetEase(Ease.OutSine));
        seq.Join(btnRushHolder.DOAnchorPosX(0, 0.5f).SetEase(Ease.OutSine));
    }

    protected override void OnPlayCloseAnim(Sequence seq)
    {
        seq.Append(joystickHolder.DOAnchorPosX(-800, 0.5f).SetEase(Ease.OutSine));
        seq.Join(btnRushHolder.DOAnchorPosX(800, 0.5f).SetEase(Ease.OutSine));
    }

    public void OnTapRush(RectTransform target)
    {
        if (!Opened)
        {
            return;
        }

        var gameCtl = GameController.Current;

        //兜底的，这个是main player
        if (gameCtl != null && gameCtl.Cars.Length > 0)
        {
            // The button scale effect plays only when StartRushing reports success.
            if (gameCtl.Cars[0].StartRushing())
            {
                XUITools.Fx_buttonTap_scale(target, 1.5f);
            }
        }
    }

    private void UpdateJoystickCtl()
    {
        if (!Opened)
        {
            return;
        }

        var gameCtl = GameController.Current;

        //兜底的，这个是main player
        if (gameCtl != null && gameCtl.Cars.Length > 0)
        {
            float h = stick.GetAxis().x;
            // Comparisons are strict: with the default 0.25, h = -0.3 turns left, while h = 0.25
            // stays mid.
            if (h < -steerThreshold)
            {
                gameCtl.Cars[0].Turning = CarBase.TurningState.left;
            }
            else if (h > steerThreshold)
            {
                gameCtl.Cars[0].Turning = CarBase.TurningState.right;
            }
            else
            {
                // Any axis within the threshold, including the zero axis after release, resets
                // steering to mid on every frame.
                gameCtl.Cars[0].Turning = CarBase.TurningState.mid;
            }
        }
    }


}
