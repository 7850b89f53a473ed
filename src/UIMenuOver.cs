/*
 * Drives the end-of-race results menu. OnSetup parks every element off its final place: the mask
 * is transparent, the stage camera holder is raised to y 6.5, the three info holders sit 200 up,
 * the ranking list is at y 9999 and flattened, and both buttons sit 150 down. The open sequence
 * fades the mask in, hides the in-game objects and fills the rankings behind it, fades it out,
 * then slides each element home and starts the fireworks. The close sequence sends them back. Each
 * button stops the fireworks, closes the menu and, once the close time has passed, loads the next
 * scene.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIMenuOver : XUIControllerBase {

	[Tooltip ("用来从游戏界面中过度到结束菜单的一个背景图片")]
	[SerializeField]
	CanvasGroup transitMask;

	[SerializeField]
	[Tooltip ("正常显示的时候其局部坐标必须保证是0，用来操纵颁奖台在画面中的位置")]
	Transform stageCameraHolder;

	[SerializeField]
	RectTransform infoNo1Holder;

	[SerializeField]
	RectTransform infoNo2Holder;

	[SerializeField]
	RectTransform infoNo3Holder;
	
	[SerializeField]
	[Tooltip ("排名列表")]
	RectTransform rankingHolder;

	[SerializeField]
	[Tooltip ("注意必须4项，因为这个就是四个玩家的排名列表")]
	[Space]
	UIItemOverPlayerInfo[] playerInfos = new UIItemOverPlayerInfo[4];

	[SerializeField]
	RectTransform btnMainMenuHolder;

	[SerializeField]
	RectTransform btnAgainHolder;

	[SerializeField]
	[Space]
	[Tooltip ("这些物体将会在菜单过渡的时候自动禁用，一般只要指向游戏中的玩家摄像机就可以")]
	GameObject[] needHideObjects;

	[SerializeField]
	[Tooltip ("烟花发射的控制器")]
	XPresetFireworks fireworks;


	protected override void OnSetup ()
	{
		this.transitMask.alpha = 0;
		this.stageCameraHolder.localPosition = new Vector3 (0, 6.5f, 0);

		this.infoNo1Holder.anchoredPosition = new Vector2 (0, 200);
		this.infoNo2Holder.anchoredPosition = new Vector2 (0, 200);
		this.infoNo3Holder.anchoredPosition = new Vector2 (0, 200);
		this.rankingHolder.anchoredPosition = new Vector2 (0, 9999);
		this.rankingHolder.localScale = new Vector3 (1, 0, 1);

		this.btnMainMenuHolder.anchoredPosition = new Vector2 (0, -150);
		this.btnAgainHolder.anchoredPosition = new Vector2 (0, -150);
	}

	protected override void OnPlayOpenAnim (Sequence seq)
	{

		// The list is moved on screen only once the sequence starts; its Y scale is still 0, so it
		// stays invisible until the DOScaleY step below.
		seq.AppendCallback (() => {
			this.rankingHolder.anchoredPosition = new Vector2 (0, 0);
		});
		
		seq.Append (this.transitMask.DOFade (1, 0.35f).SetEase (Ease.Linear));

		// Runs while the mask is fully opaque, so the player cameras switch off and the podium is
		// filled without the change being seen.
		seq.AppendCallback (() => {
			foreach (var item in this.needHideObjects)
                item.SetActive(false);

			this.SetupInfos ();
		});
		
		seq.Append (this.transitMask.DOFade (0, 0.15f).SetEase (Ease.Linear).OnPlay(() => {
			XAudioCenter.Current.PlayFxSound ("snd_move");
		}));

		// Drops the podium from 6.5 to 0 with an OutBack overshoot of 1.8. The joined info tweens
		// start at the same moment, and their 0.5, 0.6 and 0.7 s lengths make them land one after
		// another.
		seq.Append (this.stageCameraHolder.DOLocalMoveY (0, 0.8f).SetEase (Ease.OutBack, 1.8f));

		seq.Join (this.infoNo1Holder.DOAnchorPosY (0, 0.5f).XEaseElasticAOut());
		seq.Join (this.infoNo2Holder.DOAnchorPosY (0, 0.6f).XEaseElasticAOut());
		seq.Join (this.infoNo3Holder.DOAnchorPosY (0, 0.7f).XEaseElasticAOut());

		seq.Append (this.rankingHolder.DOScaleY (1, 0.6f).XEaseElasticAIn().OnPlay(() => {
			XAudioCenter.Current.PlayFxSound ("snd_flash", 0.35f);	
		}));

		seq.Append (this.btnMainMenuHolder.DOAnchorPosY (0, 0.5f).XEaseElasticAOut().OnPlay(() => {
			XAudioCenter.Current.PlayFxSound ("snd_move", 0.25f);	
		}));

		seq.Join (this.btnAgainHolder.DOAnchorPosY (0, 0.5f).XEaseElasticAOut());
		
		seq.AppendCallback (() => {
			fireworks.Play();
		});
	}

	protected override void OnPlayCloseAnim (Sequence seq)
	{
		seq.Append (this.btnMainMenuHolder.DOAnchorPosY (-150, 0.4f).XEaseElasticAOut().OnPlay(() => {
			XAudioCenter.Current.PlayFxSound ("snd_move");	
		}));

		seq.Join (this.btnAgainHolder.DOAnchorPosY (-150, 0.4f).XEaseElasticAOut());

		seq.Join (this.infoNo1Holder.DOAnchorPosY (200, 0.4f).XEaseElasticAOut());
		seq.Join (this.infoNo2Holder.DOAnchorPosY (200, 0.4f).XEaseElasticAOut());
		seq.Join (this.infoNo3Holder.DOAnchorPosY (200, 0.4f).XEaseElasticAOut());

		seq.Join (this.rankingHolder.DOScaleY (0, 0.5f).XEaseElasticAOut());

		// Every close tween is joined, so they all start together; at 0.75 s this one is the
		// longest.
		seq.Join (this.stageCameraHolder.DOLocalMoveY (6.5f, 0.75f).SetEase (Ease.InQuint));
	}

	private void SetupInfos ()
	{
		// Clone gives a separate array, so the sort below does not reorder GameController's own
		// Cars array. With fewer than four cars the method returns early, and the player infos and
		// ranking stage are left as they were.
		var infos = GameController.Current.Cars.Clone () as CarBase[];
		if (infos.Length < 4)
			return;

		// The comparer sorts by Score, highest first: for a = 10 and b = 30 it returns 20, so b is
		// placed before a.
		Array.Sort (infos, (a,b) => {
			
			return b.Score - a.Score;
			
		});

		for (int i = 0; i < 4; i++) {
			playerInfos [i].Setup (infos [i]);
		}
		
		GameController.Current.PlaceCarsToRankingStage(infos);
	}


	public void OnTapMainMenu (RectTransform target)
	{
		if (this.LockInput (0.5f)) {
			return;
		}

		XUITools.Fx_buttonTap_scale (target);
		XAudioCenter.Current.PlayFxSound ("snd_buttonLarge");
		

		fireworks.Stop ();
				
		float hideTime = this.Close (0.5f);
		// Invoke finds the method by its string name, so renaming WillTriggerMainMenu makes this
		// call find nothing. The delay is the close length that Close returned.
		Invoke ("WillTriggerMainMenu", hideTime);
	}

	private void WillTriggerMainMenu ()
	{
		GameController.Current.LoadMainMenu ();
	}

	public void OnTapPlayAgain (RectTransform target)
	{
		if (this.LockInput (0.5f)) {
			return;
		}

		XUITools.Fx_buttonTap_scale (target);
		XAudioCenter.Current.PlayFxSound ("snd_buttonPlay");
		
		fireworks.Stop ();
		float hideTime = this.Close (0.5f);
		Invoke ("WillTriggerAgain", hideTime);

		// Unlike OnTapMainMenu, this path also calls FadeBGMusic and passes it hideTime.
		XAudioCenter.Current.FadeBGMusic (0, hideTime, 0);
	}

	private void WillTriggerAgain ()
	{
		GameController.Current.LoadCurrentSceneAgain ();
	}
}
