/*
 * Map selection menu that keeps DataCenter.Current.MapIndex and shows a tick on the chosen map.
 * While the menu is closed, the map list is flattened and parked far off screen; the open
 * animation brings it back before scaling it up, and the close animation parks it again at the
 * end. Fight starts the selected map through MainMenuController, and Prev returns to the players
 * menu.
 */
using UnityEngine;
using DG.Tweening;

public class UIMenuMaps : XUIControllerBase {

	// --------------------- Private Inspector 变量代码开始 -------------- //
	
	[SerializeField]
	private UnityEngine.RectTransform tipsHolder = null; // 类型指定：UnityEngine.RectTransform

	[SerializeField]
	private UnityEngine.RectTransform mapListHolder = null; // 类型指定：UnityEngine.RectTransform

	[SerializeField]
	private UnityEngine.RectTransform btnPrevHolder = null; // 类型指定：UnityEngine.RectTransform

	[SerializeField]
	private UnityEngine.RectTransform btnFightHolder = null; // 类型指定：UnityEngine.RectTransform


	[Tooltip("地图上的选择勾，同一时间智慧显示一个")]
	[Space]
	[SerializeField]
	private UnityEngine.RectTransform[] tickers = new UnityEngine.RectTransform[4]; // 类型指定：UnityEngine.RectTransform

	// --------------------- Private Inspector 变量代码结束 -------------- //


	protected override void OnSetup(){
		tipsHolder.anchoredPosition = new Vector2(0f, 200f);
		// Zero height plus a y of 9999 keeps the list out of view until OnPlayOpenAnim moves it
		// back to 0.
		mapListHolder.localScale = new Vector3(1f, 0f, 1f);
		mapListHolder.anchoredPosition = new Vector2(0f, 9999f);
		btnPrevHolder.anchoredPosition = new Vector2(0f, -300f);
		btnFightHolder.anchoredPosition = new Vector2(0f, -300f);




		RenewTickers();
	}




	protected override void OnPlayOpenAnim(Sequence seq){
		seq.AppendCallback(() => {
			mapListHolder.anchoredPosition = new Vector2(0f, 0f);
		});
		seq.Append(mapListHolder.DOScaleY(1f, 0.4f).SetEase(Ease.InElastic).OnPlay(() => {
			XAudioCenter.Current.PlayFxSound("snd_flash", 0.15f);
		}));
		seq.Append(btnPrevHolder.DOAnchorPosY(0f, 0.5f).XEaseElasticAOut().OnPlay(() => {
			XAudioCenter.Current.PlayFxSound("snd_move", 0.15f);
		}));
		seq.Join(btnFightHolder.DOAnchorPosY(0f, 0.5f).XEaseElasticAOut());
		seq.Join(tipsHolder.DOAnchorPosY(0f, 0.5f).XEaseElasticAOut());
	}


	protected override void OnPlayCloseAnim(Sequence seq){
		seq.Append(mapListHolder.DOScaleY(0f, 0.4f).SetEase(Ease.OutElastic).OnPlay(() => {
			XAudioCenter.Current.PlayFxSound("snd_flash", 0f);
		}));
		seq.Join(btnPrevHolder.DOAnchorPosY(-300f, 0.5f).XEaseElasticAOut().OnPlay(() => {
			XAudioCenter.Current.PlayFxSound("snd_move", 0f);
		}));
		seq.Join(btnFightHolder.DOAnchorPosY(-300f, 0.5f).XEaseElasticAOut());
		seq.Join(tipsHolder.DOAnchorPosY(200f, 0.5f).XEaseElasticAOut());

		// Runs only after the shrink and the joined tweens have finished, so the list is moved
		// away once it is already flat.
		seq.AppendCallback(() => {
			mapListHolder.anchoredPosition = new Vector2(0f, 9999f);
		});
	}




	public void OnTapMap(int idx){
		if(LockInput(0.5f)){ return; }
		XAudioCenter.Current.PlayFxSound("snd_buttonSmall");

		// Stored in DataCenter, where RenewTickers and OnTapFight read it.
		DataCenter.Current.MapIndex = idx;
		RenewTickers();
	}


	private void RenewTickers(){
		int idx = DataCenter.Current.MapIndex;
		// Only the ticker at MapIndex is active, and an index outside the array shows none. DOKill
		// stops any earlier pop, so repeated taps restart the scale from 2 back to 1.
		for(int i = 0; i < tickers.Length; i++){
			tickers[i].gameObject.SetActive(i == idx);
			if(i == idx){
				tickers[i].DOKill();
				tickers[i].localScale = new Vector3(2f, 2f, 1f);
				tickers[i].DOScale(1f, 0.5f).XEaseElasticAOut().SetTarget(tickers[i]);
			}
		}
	}







	public void OnTapFight(RectTransform target){
		if(LockInput(0.5f)){ return; }
		XUITools.Fx_buttonTap_scale(target);
		XAudioCenter.Current.PlayFxSound("snd_buttonPlay");
		Close(0.5f);



		// Starts the chosen map with 0.8 passed in, right after this menu begins closing.
		MainMenuController.Current.OnPlayGame(DataCenter.Current.MapIndex, 0.8f);
	}





	public void OnTapPrev(RectTransform target){
		if(LockInput(0.5f)){ return; }
		XUITools.Fx_buttonTap_scale(target);
		XAudioCenter.Current.PlayFxSound("snd_buttonLarge");
		Close(0.5f);



		MainMenuController.Current.OpenMenuPlayers(1f);
	}
}
