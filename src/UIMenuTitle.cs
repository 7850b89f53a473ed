/*
 * Runs the title menu where the player picks one, two or three human players. Setup parks the
 * title above the screen, the three buttons 800 units out on alternating sides and the signature
 * below. The open sequence drops the title, slides the three buttons in together, then raises the
 * signature. Each button handler ignores taps while LockInput() is true, marks the chosen number
 * of players as human and the rest as AI in DataCenter, then closes this menu and the settings
 * menu and opens the players menu.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIMenuTitle : XUIControllerBase
{
    [SerializeField]
    private RectTransform titleHolder;

    [SerializeField]
    private RectTransform btn1PHolder, btn2PHolder, btn3PHolder;

    [SerializeField]
    private RectTransform signaturePHolder;

    protected override void OnSetup()
    {
        titleHolder.anchoredPosition = new Vector2(0, 500);
        
        btn1PHolder.anchoredPosition = new Vector2(800, 0);
        btn2PHolder.anchoredPosition = new Vector2(-800, 0);
        btn3PHolder.anchoredPosition = new Vector2(800, 0);

        signaturePHolder.anchoredPosition = new Vector2(0, -100);
    }
    protected override void OnPlayOpenAnim(Sequence seq)
    {
        seq.Append(titleHolder.DOAnchorPosY(0, 0.5f).XEaseElasticAOut()
            .OnPlay(() =>
            {
                XAudioCenter.Current.PlayFxSound("snd_move");
            })
            );
        // The three buttons form one step after the title lands, because 2P and 3P are joined to
        // this 1P tween.
        seq.Append(btn1PHolder.DOAnchorPosX(0, 0.5f).XEaseElasticAOut()
            .OnPlay(() =>
            {
                XAudioCenter.Current.PlayFxSound("snd_move");
            })
            );
        seq.Join(btn2PHolder.DOAnchorPosX(0, 0.5f).XEaseElasticAOut());
        seq.Join(btn3PHolder.DOAnchorPosX(0, 0.5f).XEaseElasticAOut());

        seq.Append(signaturePHolder.DOAnchorPosY(0, 0.25f).SetEase(Ease.OutSine)
            .OnPlay(() =>
            {
                XAudioCenter.Current.PlayFxSound("snd_reach", 0.125f);
            })
            );
    }

    protected override void OnPlayCloseAnim(Sequence seq)
    {
        // All exit tweens are joined, so the close plays as a single 0.5 s step; each button
        // leaves on the side opposite to the one it entered from.
        seq.Append(btn1PHolder.DOAnchorPosX(-800, 0.5f).XEaseElasticAIn()
            .OnPlay(() =>
            {
                XAudioCenter.Current.PlayFxSound("snd_move",0.25f);
            })
            );
        seq.Join(btn2PHolder.DOAnchorPosX(800, 0.5f).XEaseElasticAIn());
        seq.Join(btn3PHolder.DOAnchorPosX(-800, 0.5f).XEaseElasticAIn());

        seq.Join(titleHolder.DOAnchorPosY(500, 0.5f).XEaseElasticAIn());

        seq.Join(signaturePHolder.DOAnchorPosY(-100, 0.5f).SetEase(Ease.InSine));
    }

    public void OnTap1P(RectTransform target)
    {
        if (LockInput())
        {
            return;
        }

        XUITools.Fx_buttonTap_scale(target, 1.15f);

        XAudioCenter.Current.PlayFxSound("snd_buttonLarge");

        SetPlayerCount(1);
        
        GoNextMenu();
    }

    public void OnTap2P(RectTransform target)
    {
        if (LockInput())
        {
            return;
        }
        
        XUITools.Fx_buttonTap_scale(target, 1.15f);

        XAudioCenter.Current.PlayFxSound("snd_buttonLarge");

        SetPlayerCount(2);
        
        GoNextMenu();
    }

    public void OnTap3P(RectTransform target)
    {
        if (LockInput())
        {
            return;
        }
        
        XUITools.Fx_buttonTap_scale(target, 1.15f);

        XAudioCenter.Current.PlayFxSound("snd_buttonLarge");

        SetPlayerCount(3);
        
        GoNextMenu();
    }

    private void SetPlayerCount(int count)
    {
        // Values above 3 are clamped, and zero or less leaves every entry AI; with four players
        // and count 2, the types become Player, Player, AI, AI.
        if (count > 3) { count = 3; }
        for (int i = 0; i < DataCenter.Current.playersList.Count; i++)
        {
            DataCenter.Current.playersList[i].type
                = (i < count) ? GamePlayerDefine.GamePlayerType.Player : GamePlayerDefine.GamePlayerType.AI;
        }
    }

    /// <summary>
    /// Settings is closed here together with the title, so the players menu opens without it.
    /// </summary>
    private void GoNextMenu()
    {
        Close();
        MainMenuController.Current.CloseMenuSettings();
        MainMenuController.Current.OpenMenuPlayers();
    }
}
