/*
 * Drives a side settings panel that slides in from x = -300 on open and back out on close. It
 * holds buttons for language, music, effect sound and help. The help button toggles a further
 * slide to x = 300 and back, tracked by unFolded; while unfolded, the btnFold CanvasGroup catches
 * raycasts so a tap elsewhere calls OnTapFold. Each tap handler returns at once when LockInput()
 * is true, then plays the tap scale effect and a click sound before acting. The music and sound
 * toggles flip static XAudioCenter flags, and RenewSettingsIcons mirrors those flags on the icons.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIMenuSettings : XUIControllerBase
{
    [SerializeField]
    private RectTransform panelHolder;

    [SerializeField]
    [Tooltip("用来在面板展开的时候点击其他地方可以实现收缩面板的功能")]
    private CanvasGroup btnFold;

    [SerializeField]
    private Image iconMusicOn, iconMusicOff, iconFxSoundOn, iconFxSoundOff;

    /// <summary>
    /// True only between UnFold and the next Fold; both methods check it, so a repeated call does
    /// nothing.
    /// </summary>
    private bool unFolded;
    protected override void OnSetup()
    {
        // Resets to the closed, folded layout, so every open starts from the x = -300 position the
        // open tween slides in from.
        panelHolder.anchoredPosition = new Vector2(-300, 0);
        btnFold.blocksRaycasts = false;
        btnFold.interactable = false;
        unFolded = false;

        RenewSettingsIcons();
    }
    protected override void OnPlayOpenAnim(Sequence seq)
    {
        seq.Append(panelHolder.DOAnchorPosX(0, 0.5f).XEaseElasticAOut()
            .OnPlay(()=> 
            {
                XAudioCenter.Current.PlayFxSound("snd_move");
            }));
    }
    protected override void OnPlayCloseAnim(Sequence seq)
    {
        seq.Append(panelHolder.DOAnchorPosX(-300, 0.5f).XEaseElasticAIn()
            .OnPlay(() =>
            {
                XAudioCenter.Current.PlayFxSound("snd_move", 0.25f);
            }));
        
    }

    public void OnTapLanguage(RectTransform target)
    {
        if (LockInput())
        {
            return;
        }

        XUITools.Fx_buttonTap_scale(target);

        XAudioCenter.Current.PlayFxSound("snd_buttonSmall");

        // Any language other than English switches to English; only English switches to
        // ChineseSimplified.
        XLocalizeBase.ChangeLanguage(XLocalizeBase.CurrentLanguage == SystemLanguage.English
            ? SystemLanguage.ChineseSimplified
            : SystemLanguage.English);

        // Runs after the language change, so each player's DataCenter.RandomName is read under the
        // new language; the car display at the same index i is then refreshed with that player.
        var playerList = DataCenter.Current.playersList;
        for (int i = 0; i < playerList.Count; i++)
        {
            playerList[i].playerName = DataCenter.RandomName;

            MainMenuController.Current.SetCarShowerData(i, playerList[i]);
        }
    }

    public void OnTapMusic(RectTransform target)
    {
        if (LockInput())
        {
            return;
        }
        
        XUITools.Fx_buttonTap_scale(target);

        XAudioCenter.Current.PlayFxSound("snd_buttonSmall");

        XAudioCenter.BgMusicOn = !XAudioCenter.BgMusicOn;
        RenewSettingsIcons();
    }

    public void OnTapFxSound(RectTransform target)
    {
        if (LockInput())
        {
            return;
        }
        
        XUITools.Fx_buttonTap_scale(target);

        XAudioCenter.Current.PlayFxSound("snd_buttonSmall");

        XAudioCenter.FxSoundOn = !XAudioCenter.FxSoundOn;
        RenewSettingsIcons();
    }

    /// <summary>
    /// Shows exactly one icon of each On/Off pair, matching the current static flags; OnSetup also
    /// calls it so the icons match the stored settings when the menu is built.
    /// </summary>
    private void RenewSettingsIcons()
    {
        iconMusicOn.gameObject.SetActive(XAudioCenter.BgMusicOn);
        iconMusicOff.gameObject.SetActive(!XAudioCenter.BgMusicOn);

        iconFxSoundOn.gameObject.SetActive(XAudioCenter.FxSoundOn);
        iconFxSoundOff.gameObject.SetActive(!XAudioCenter.FxSoundOn);
    }

    public void OnTapHelp(RectTransform target)
    {
        if (LockInput())
        {
            return;
        }
        
        XUITools.Fx_buttonTap_scale(target);

        XAudioCenter.Current.PlayFxSound("snd_buttonSmall");

        if (!unFolded)
        {
            UnFold();
        }
        else
        {
            Fold();
        }
    }

    public void OnTapFold()
    {
        if (LockInput())
        {
            return;
        }

        Fold();
    }

    private void Fold()
    {
        // Does nothing while the menu is closed or already folded, so OnTapFold on a folded panel
        // has no effect.
        if (Opened && unFolded)
        {
            // Slides back to the open position x = 0; SetTarget(this) ties the tween to this
            // controller rather than to the RectTransform.
            panelHolder.DOAnchorPosX(0, 0.25f).XEaseElasticAIn().SetTarget(this)
                .OnPlay(()=> 
                {
                    XAudioCenter.Current.PlayFxSound("snd_move", 0.1f);
                });
            btnFold.blocksRaycasts = false;
            btnFold.interactable = false;
            unFolded = false;
        }
    }

    private void UnFold()
    {
        if (Opened && !unFolded)
        {
            panelHolder.DOAnchorPosX(300, 0.25f).XEaseElasticAIn().SetTarget(this)
                .OnPlay(() =>
                {
                    XAudioCenter.Current.PlayFxSound("snd_move");
                });
            // The fold catcher now blocks raycasts, so a tap outside the panel reaches OnTapFold
            // instead of the controls behind it.
            btnFold.blocksRaycasts = true;
            btnFold.interactable = true;
            unFolded = true;
        }
    }
}
