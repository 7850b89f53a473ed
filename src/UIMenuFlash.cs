/*
 * Flash panel. The open animation plays layered flash sounds and flickers the image with
 * lengthening gaps. It then fades the image in and out and closes itself. Closing just hides the
 * image.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 点击Tap to start和游戏失败之后显示的闪烁面板
/// </summary>
public class UIMenuFlash : XUIControllerBase {

    [SerializeField]
    private Image flashImg;

    // 初始化一些东西
    protected override void OnSetup() {
        flashImg.gameObject.SetActive(false);
        // Full alpha is restored, since the open animation leaves the image faded to 0.
        flashImg.color = new Color(flashImg.color.r, flashImg.color.g, flashImg.color.b, 1);
    }

    protected override void OnPlayOpenAnim(Sequence seq) {
        seq.AppendCallback(() => {
            XAudioCenter.Current.PlayFxSound("snd_flash", 0, 0.6f);
            XAudioCenter.Current.PlayFxSound("snd_flash", 0.15f, 0.35f);
            XAudioCenter.Current.PlayFxSound("snd_flash", 0.25f, 0.35f);
        });
        // Starting hidden after OnSetup, nine toggles leave the image shown. The gaps are 0.01,
        // 0.02 ... 0.07, then 0.075 twice, about 0.43 seconds in total.
        for (int i = 0; i < 9; i++) {
            seq.AppendCallback(() => {
                flashImg.gameObject.SetActive(!flashImg.gameObject.activeSelf);
            });
            seq.AppendInterval(Mathf.Clamp(0.01f * (i + 1), 0, 0.075f));
        }
        seq.AppendCallback(() => {
            flashImg.gameObject.SetActive(true);
        });
        // Alpha snaps to 0 first so the half-second fade-in starts from transparent.
        seq.Append(flashImg.DOFade(0, 0.01f));
        seq.Append(flashImg.DOFade(1, 0.5f));
        seq.Append(flashImg.DOFade(0, 0.2f));
        seq.AppendCallback(() => {
            this.Close(0);
        });
    }

    protected override void OnPlayCloseAnim(Sequence seq) {
        seq.AppendCallback(() => {
            if (flashImg != null) {
                flashImg.gameObject.SetActive(false);
            }
        });
    }

}
