/*
 * Shows a splash screen whose tip text blinks in a loop until the player continues. When
 * GreenTool.Current.Waiting is true at setup, the loading text replaces the tip, and autoSkip
 * makes Update continue on its own once Waiting turns false. Otherwise any key press continues.
 * Continuing closes the splash, opens the title menu and starts the normal background music.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class UIMenuSplash : XUIControllerBase
{

    [SerializeField]
    private RectTransform tipsHolder;

    [Space(8)]
    [SerializeField]
    [Tooltip("用来让其循环闪烁")]
    private Text tips;

    [SerializeField]
    [Tooltip("就是loading字样的一个物体，只有在GreenTool的Waiting的状况下才会显示的，跟tips并列到同一个父物体")]
    private GameObject waitingTxt;

    private bool autoSkip = false;

    protected override void OnSetup()
    {
        mask.alpha = 0;

        tipsHolder.localScale = new Vector3(1, 0, 1);
        // Kills earlier tweens on tips before building a new blink, so running setup again does
        // not stack loops; each loop fades out over 0.5 s and back in over 0.5 s.
        tips.DOKill(false);

        var seq = DOTween.Sequence().SetTarget(tips);
        seq.Append(tips.DOFade(0, 0.5f).SetEase(Ease.Linear));
        seq.Append(tips.DOFade(1, 0.5f).SetEase(Ease.Linear));
        seq.SetLoops(9999);

        tips.gameObject.SetActive(!GreenTool.Current.Waiting);
        waitingTxt.SetActive(GreenTool.Current.Waiting);

        autoSkip = GreenTool.Current.Waiting;
    }
    protected override void OnPlayOpenAnim(Sequence seq)
    {
        mask.alpha = 1;
        tipsHolder.localScale = new Vector3(1, 1, 1);
    }

    protected override void OnPlayCloseAnim(Sequence seq)
    {
        seq.Append(tipsHolder.DOScaleY(0, 0.5f).XEaseElasticAIn());
        seq.Join(mask.DOFade(0, 0.5f).SetEase(Ease.Linear));
        // Hides the whole object only after the scale and fade have finished.
        seq.AppendCallback(()=> 
        {
            gameObject.SetActive(false);
        });
    }

    public void OnTapContinue()
    {
        // Taps are ignored while waiting, so manual input cannot skip the loading state.
        if (GreenTool.Current.Waiting) { return; }

        if (LockInput(0.25f))
        {
            return;
        }

        GoNextMenu();
    }

    private void GoNextMenu()
    {
        Close(0);
        MainMenuController.Current.OpenMenuTitle(1);

        XAudioCenter.Current.PlayBGMusic("bgm_normal", inTime:0, delay: 0, volume:1);
    }

    private void Update()
    {
        if (Opened)
        {
            if (autoSkip)
            {
                if (!GreenTool.Current.Waiting)
                {
                    OnTapContinue();
                }
            }
            else
            {
                if (Input.anyKeyDown)
                {
                    OnTapContinue();
                }
            }
        }
    }
}
