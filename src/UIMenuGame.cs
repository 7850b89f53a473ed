/*
 * In-match HUD controller that slides its top bar, side bar, timer and help panels in and out
 * through the base class's open and close sequences. Each frame, Update refreshes the per-player
 * indicators and the countdown display from GameController.Current and DataCenter.Current. The
 * music, sound and indicator toggles flip their setting and then call RenewIcons, so the on/off
 * icon pairs always follow the current flags. Leaving the match takes two close taps, and the help
 * panel switches between a folded and an unfolded height tracked by helpFolded.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class UIMenuGame : XUIControllerBase {

	// --------------------- Private Inspector 变量代码开始 -------------- //
	
	[SerializeField]
	private UnityEngine.RectTransform topBarHolder = null; // 类型指定：UnityEngine.RectTransform

	[SerializeField]
	private UnityEngine.RectTransform sideBarHolder = null; // 类型指定：UnityEngine.RectTransform

	[SerializeField]
	private UnityEngine.RectTransform timerHolder = null; // 类型指定：UnityEngine.RectTransform

	[SerializeField]
	private UnityEngine.RectTransform helpHolder = null; // 类型指定：UnityEngine.RectTransform

	[SerializeField]
	private UnityEngine.GameObject btnFold = null; // 类型指定：UnityEngine.GameObject




	[Space]
	[SerializeField]
	private UnityEngine.UI.Text timerLabel = null; // 类型指定：UnityEngine.UI.Text

	[SerializeField]
	private UnityEngine.RectTransform timerNeedle = null; // 类型指定：UnityEngine.RectTransform

	[SerializeField]
	private UnityEngine.UI.Image timerProgress = null; // 类型指定：UnityEngine.UI.Image

	[Tooltip("这个是用来在时间少的时候开启警告显示效果用的，实际上就是用来营造啫喱效果的缩放")]
	[SerializeField]
	private UnityEngine.RectTransform timerWarning; // 类型指定：UnityEngine.RectTransform




	[Space]
	[SerializeField]
	private UnityEngine.GameObject iconMusicOn = null; // 类型指定：UnityEngine.GameObject

	[SerializeField]
	private UnityEngine.GameObject iconMusicOff = null; // 类型指定：UnityEngine.GameObject

	[SerializeField]
	private UnityEngine.GameObject iconFxSoundOn = null; // 类型指定：UnityEngine.GameObject

	[SerializeField]
	private UnityEngine.GameObject iconFxSoundOff = null; // 类型指定：UnityEngine.GameObject

	[SerializeField]
	private UnityEngine.GameObject iconIndicatorOn = null; // 类型指定：UnityEngine.GameObject

	[SerializeField]
	private UnityEngine.GameObject iconIndicatorOff = null; // 类型指定：UnityEngine.GameObject

	[SerializeField]
	private UnityEngine.RectTransform closeTipsHolder = null; // 类型指定：UnityEngine.RectTransform



	[Tooltip("需要四项，因为固定四个玩家")]
	[Space]
	[SerializeField]
	private UIItemGamePlayerInfo[] playerInfos = new UIItemGamePlayerInfo[4]; // 类型指定：UIItemGamePlayerInfo

	[Tooltip("需要按顺序指定3个元素，分别对应P1,P2,P3，因为最多能有三个可操作玩家。")]
	[Space]
	[SerializeField]
	private UIItemPlayerIndicator[] indicators = new UIItemPlayerIndicator[3]; // 类型指定：UIItemPlayerIndicator

	// --------------------- Private Inspector 变量代码结束 -------------- //




	// --------------------- Private 变量代码开始 -------------- //

	private int leftTimeCache = -1;

	/// <summary>
	/// Read each frame by UpdateIndicators and by RenewIcons, and flipped only by OnTapIndicator,
	/// so the indicator icons and the indicators themselves stay in step.
	/// </summary>
	private bool indicatorVisible = true;

	// --------------------- Private 变量代码结束 -------------- //



	private bool helpFolded = true;

    /// <summary>
    /// True from the first close tap until the tip sequence runs its final callback; while it is
    /// true, the next close tap leaves the match.
    /// </summary>
    private bool showCloseTips;




	private void Update(){
		UpdateIndicators();
		UpdateTimer();
	}




	protected override void OnSetup(){
		// Each holder starts at the offset its close animation returns it to, so the open
		// animation slides it to zero the same way every time; the close tip starts at zero scale.
		closeTipsHolder.localScale = new Vector3(0f, 0f, 1f);
		topBarHolder.anchoredPosition = new Vector2(0f, 200f);
		sideBarHolder.anchoredPosition = new Vector2(200f, 0f);
		timerHolder.anchoredPosition = new Vector2(-200f, 0f);
		helpHolder.anchoredPosition = new Vector2(0f, -100f);
		btnFold.SetActive(false);
		RenewIcons();



		// Called by method name a moment after setup, so renaming InitPlayerInfos breaks this
		// call; it reads GameController.Current.Cars, which must exist by then.
		Invoke("InitPlayerInfos", 0.01f);
	}




	/// <summary>
	/// The top bar drops in first; the side bar is appended after it, and the timer and help panels
	/// Join that second step, so those three arrive together.
	/// </summary>
	protected override void OnPlayOpenAnim(Sequence seq){
		seq.Append(topBarHolder.DOAnchorPosY(0f, 0.5f).SetEase(Ease.OutSine).OnPlay(() => {
			XAudioCenter.Current.PlayFxSound("snd_move", 0.25f);
		}));

		seq.Append(sideBarHolder.DOAnchorPosX(0f, 0.5f).XEaseElasticAOut().OnPlay(() => {
			XAudioCenter.Current.PlayFxSound("snd_move", 0.25f);
		}));

		seq.Join(timerHolder.DOAnchorPosX(0f, 0.5f).XEaseElasticAOut());
		seq.Join(helpHolder.DOAnchorPosY(0f, 0.5f).XEaseElasticAOut());
	}


	protected override void OnPlayCloseAnim(Sequence seq){
		seq.Append(topBarHolder.DOAnchorPosY(200f, 0.5f).XEaseElasticAOut().OnPlay(() => {
			XAudioCenter.Current.PlayFxSound("snd_move", 0f);
		}));
		seq.Join(sideBarHolder.DOAnchorPosX(200f, 0.5f).XEaseElasticAOut());
		seq.Join(timerHolder.DOAnchorPosX(-200f, 0.5f).XEaseElasticAOut());
		seq.Join(helpHolder.DOAnchorPosY(-100f, 0.5f).XEaseElasticAOut());
	}






	/// <summary>
	/// Pairs player data and car by the same index, so DataCenter's player list and the car array
	/// must each hold at least four entries.
	/// </summary>
	private void InitPlayerInfos(){
		for(int i = 0; i < 4; i++){
			playerInfos[i].SetData(DataCenter.Current.playersList[i], GameController.Current.Cars[i]);
		}
	}


	// 更新玩家定位器
	private void UpdateIndicators(){
		// Only the first three slots can have an indicator. Each is shown only when indicators are
		// switched on and the slot is a human player, and its target is set again every frame once
		// a car exists for that index.
		for(int i = 0; i < 3; i++){
			indicators[i].gameObject.SetActive(indicatorVisible && DataCenter.Current.playersList[i].type == GamePlayerDefine.GamePlayerType.Player);
			if(DataCenter.Current.playersList[i].type == GamePlayerDefine.GamePlayerType.Player && GameController.Current != null && GameController.Current.Cars.Length > i){
				indicators[i].SetTarget(GameController.Current.Cars[i]);
			}
		}
	}

	// 更新计时器
	private void UpdateTimer(){
		if(!Opened){ return; }


		var curGameCtrl = GameController.Current;
		if(curGameCtrl == null){ return; }


		// left is whole seconds and percent is the remaining fraction; with left = 125 the label
		// reads 2:05, and with percent = 0.5 the needle angle is 0.5 * 360 * 90 = 16200 degrees.
		var left = curGameCtrl.TimeLeftInt;
		var percent = curGameCtrl.TimeLeftNormalized;


		// min:second
		timerLabel.text = (left / 60) + ":" + (left % 60).ToString("D2");

		// euler，120每分钟，简单起见设计成90分钟吧
		timerNeedle.localEulerAngles = new Vector3(0f, 0f, (1f - percent) * 360f * 90);

		// 然后是进度条
		timerProgress.fillAmount = 0.25f + 0.75f * percent;
		// The fill never drops below a quarter: percent 0.5 gives 0.25 + 0.375 = 0.625, and
		// percent 0 gives 0.25. Below 0.25 the bar turns orange-red, from 0.25 up to 0.5 it turns
		// yellow, and at 0.5 or more its color is not set here.
		if(percent < 0.25f){
			timerProgress.color = new Color(255f / 255f, 100f / 255f, 0f);
		}
		else if(percent < 0.5f ){
			timerProgress.color = new Color(255f / 255f, 206f / 255f, 0F);
		}



		// 这个如果大于0，且跟过去的值不一样，那么就渲染一个额外的啫喱效果
		if(leftTimeCache > 0 && leftTimeCache != left){
			// The timer pulses once per new second under ten and on every multiple of ten: 31→30
			// pulses, 15→14 does not, 9→8 does.
			if(left < 10 || left % 10 == 0){
				XUITools.Fx_buttonTap_scaleGel(timerWarning, 1.25f, 0.8f);
			}
		}
		// Cached after the check so the next frame compares against this one; the starting value
		// of -1 stops a pulse on the first update.
		leftTimeCache = left;
	}









	public void OnTapClose(RectTransform target){
		// Close taps are ignored unless a match is running.
		if(!GameController.Current.Playing){ return; }

		if(LockInput(0.25f)){ return; }

		XUITools.Fx_buttonTap_scale(target);
		XAudioCenter.Current.PlayFxSound("snd_buttonSmall");


		// Second tap while the tip is still showing: leave the match and shrink the tip.
		if(showCloseTips){
			GameController.Current.OnForceToMainMenu();

			// The tip sequence targets closeTipsHolder, so this kills it together with its
			// callback that clears showCloseTips.
			closeTipsHolder.DOKill();
			closeTipsHolder.DOScale(0f, 0.3f).SetEase(Ease.InSine).SetTarget(closeTipsHolder);
		}
		else{
			showCloseTips = true;

			// 播放一个动画。
			Sequence seq = DOTween.Sequence();
			// Grows in 0.2 s, holds for 1.6 s and shrinks in 0.3 s, which leaves about 2.1 s for
			// the confirming tap before showCloseTips resets.
			seq.SetTarget(closeTipsHolder);
			seq.Append(closeTipsHolder.DOScale(1f, 0.2f).SetEase(Ease.OutBack));
			seq.AppendInterval(1.6f);
			seq.Append(closeTipsHolder.DOScale(0f, 0.3f).SetEase(Ease.InSine));
			seq.AppendCallback(() => {
				showCloseTips = false;
			});
		}
	}




	public void OnTapMusic(RectTransform target){
		if(LockInput(0.25f)){ return; }
		XUITools.Fx_buttonTap_scale(target);
		XAudioCenter.Current.PlayFxSound("snd_buttonSmall");

		// Flips the global setting, then RenewIcons shows the matching icon.
		XAudioCenter.BgMusicOn = !XAudioCenter.BgMusicOn;
		RenewIcons();
	}

	public void OnTapFxSound(RectTransform target){
		if(LockInput(0.25f)){ return; }
		XUITools.Fx_buttonTap_scale(target);
		XAudioCenter.Current.PlayFxSound("snd_buttonSmall");

		XAudioCenter.FxSoundOn = !XAudioCenter.FxSoundOn;
		RenewIcons();
	}

	public void OnTapIndicator(RectTransform target){
		if(LockInput(0.25f)){ return; }
		XUITools.Fx_buttonTap_scale(target);
		XAudioCenter.Current.PlayFxSound("snd_buttonSmall");

		indicatorVisible = !indicatorVisible;
		RenewIcons();
	}





	/// <summary>
	/// Each setting drives a pair of icons with exactly one active, so every toggle must call this
	/// afterwards.
	/// </summary>
	private void RenewIcons(){
		iconMusicOn.SetActive(XAudioCenter.BgMusicOn);
		iconMusicOff.SetActive(!XAudioCenter.BgMusicOn);

		iconFxSoundOn.SetActive(XAudioCenter.FxSoundOn);
		iconFxSoundOff.SetActive(!XAudioCenter.FxSoundOn);

		iconIndicatorOn.SetActive(indicatorVisible);
		iconIndicatorOff.SetActive(!indicatorVisible);
	}







	public void OnTapHelp(RectTransform target){
		if(LockInput(0.5f)){ return; }
		XUITools.Fx_buttonTap_scale(target);
		XAudioCenter.Current.PlayFxSound("snd_buttonSmall");

		// helpFolded picks the direction; FoldHelp and UnFoldHelp check it again along with Opened
		// and do nothing when the panel is already in place or the menu is closed.
		if(!helpFolded){
			FoldHelp();
		}
		else{
			UnFoldHelp();
		}
	}



	public void OnTapFoldHelp(){
		if(LockInput(0.5f)){ return; }

		FoldHelp();
	}


	private void FoldHelp(){
		if(!Opened){ return; }
		if(helpFolded){ return; }

		helpFolded = true;

		// The folded position 0 is also where the open animation leaves the help panel, which
		// matches helpFolded starting as true.
		helpHolder.DOAnchorPosY(0f, 0.35f).XEaseElasticAOut().SetTarget(this).OnPlay(() => {
			XAudioCenter.Current.PlayFxSound("snd_move");
		});



		btnFold.SetActive(false);
	}




	private void UnFoldHelp(){
		if(!Opened){ return; }
		if(!helpFolded){ return; }

		helpFolded = false;

		// The unfolded position is 188 - 13 = 175; the fold button is shown only in this state.
		helpHolder.DOAnchorPosY(188f - 13f, 0.35f).XEaseElasticAIn().SetTarget(this).OnPlay(() => {
			XAudioCenter.Current.PlayFxSound("snd_move", 0.15f);
		});




		btnFold.SetActive(true);
	}




}
