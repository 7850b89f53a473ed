/*
 * Customisation menu for one player slot, chosen through the static SetPlayerIndex before the menu
 * opens. Each tap handler changes the name, color, car or driver on that slot's DataCenter entry
 * and then calls RenewShow. RenewShow pushes the entry to MainMenuController's car display and
 * updates the label, the swatch and the icons. The camera rig is placed by slot index and slides
 * in with the panels. Done closes the menu and asks MainMenuController for the players menu.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class UIMenuGarage : XUIControllerBase {

	// --------------------- Private Inspector 变量代码开始 -------------- //
	
	[SerializeField]
	private UnityEngine.GameObject[] iconsCar = new UnityEngine.GameObject[5]; // 类型指定：UnityEngine.GameObject

	[SerializeField]
	private UnityEngine.GameObject[] iconsDriver = new UnityEngine.GameObject[4]; // 类型指定：UnityEngine.GameObject

	[SerializeField]
	private UnityEngine.RectTransform tipsHolder = null; // 类型指定：UnityEngine.RectTransform

	[SerializeField]
	private UnityEngine.RectTransform attrsHolder = null; // 类型指定：UnityEngine.RectTransform

	[SerializeField]
	private UnityEngine.RectTransform btnDoneHolder = null; // 类型指定：UnityEngine.RectTransform


	[Tooltip("这个就是用来渲染大的碰碰车的那个摄像机")]
	[SerializeField]
	private UnityEngine.Transform cameraHolder; // 类型指定：UnityEngine.Transform



	[Space]
	[SerializeField]
	private UnityEngine.UI.Text labelName = null; // 类型指定：UnityEngine.UI.Text

	[SerializeField]
	private UnityEngine.UI.Image iconColor = null; // 类型指定：UnityEngine.UI.Image


	// --------------------- Private Inspector 变量代码结束 -------------- //








	private static int playerIndexCache = 0;

	/// <summary>
	/// Static, so the slot set here holds for the next time the menu opens; OnSetup and every
	/// handler index playersList with it, and it must be a valid index there.
	/// </summary>
	public static void SetPlayerIndex(int p){
		playerIndexCache = p;
	}






	/// <summary>
	/// RenewShow runs first, so the name, color and icons are current before anything slides in;
	/// the camera starts 10 units short of its target.
	/// </summary>
	protected override void OnSetup(){
		RenewShow();

		// 这个镜头位置要调整一下
		cameraHolder.position = new Vector3(CameraPosXTarget - 10f, 0f, 0f);
		attrsHolder.anchoredPosition = new Vector2(-1000f, 0f);
		tipsHolder.anchoredPosition = new Vector2(0f, 200f);
		btnDoneHolder.anchoredPosition = new Vector2(0f, -300f);
	}



	protected override void OnPlayOpenAnim(Sequence seq){
		seq.Append(attrsHolder.DOAnchorPosX(0f, 0.5f).XEaseElasticAOut().OnPlay(() => {
			XAudioCenter.Current.PlayFxSound("snd_move", 0.15f);
		}));

		// Joined with the attributes panel, so the camera reaches its slot while the panel slides
		// in.
		seq.Join(cameraHolder.DOMoveX(CameraPosXTarget, 0.5f).SetEase(Ease.OutElastic));

		seq.Append(tipsHolder.DOAnchorPosY(0f, 0.5f).XEaseElasticAOut().OnPlay(() => {
			XAudioCenter.Current.PlayFxSound("snd_move", 0.15f);
		}));

		seq.Join(btnDoneHolder.DOAnchorPosY(0f, 0.5f).XEaseElasticAOut());
	}




	protected override void OnPlayCloseAnim(Sequence seq){
		seq.Append(attrsHolder.DOAnchorPosX(-1000f, 0.4f).XEaseElasticAIn().OnPlay(() => {
			XAudioCenter.Current.PlayFxSound("snd_move", 0.2f);
		}));

		seq.Join(cameraHolder.DOMoveX(CameraPosXTarget - 10, 0.4f).SetEase(Ease.InElastic));

		seq.Join(tipsHolder.DOAnchorPosY(200f, 0.5f).XEaseElasticAIn());
		seq.Join(btnDoneHolder.DOAnchorPosY(-300f, 0.5f).XEaseElasticAIn());
	}



	/// <summary>
	/// Camera x by slot: slot 0 gives 100 and slot 2 gives 100 + 2 * 100 = 300.
	/// </summary>
	private float CameraPosXTarget{
		get{ return 100 + playerIndexCache * 100; }
	}




	//ifpc Change Name
	public void OnTapChangeName(RectTransform target){
		if(LockInput(0.5f)){ return; }
		XUITools.Fx_buttonTap_scale(target);
		XAudioCenter.Current.PlayFxSound("snd_buttonSmall");

		string n = DataCenter.RandomName;
		// Draws again until the name differs from the current one, so each tap changes the shown
		// name.
		while(n == DataCenter.Current.playersList[playerIndexCache].playerName){
			n = DataCenter.RandomName;
		}
		DataCenter.Current.playersList[playerIndexCache].playerName = n;
		RenewShow();
	}


	//ifpc Change color prev
	public void OnTapColorPrev(RectTransform target){
		if(LockInput(0.1f)){ return; }
		XUITools.Fx_buttonTap_scale(target);
		XAudioCenter.Current.PlayFxSound("snd_buttonSmall");

		// Written through the PlayerColor property; RenewShow reads the value back to color the
		// swatch.
		DataCenter.Current.playersList[playerIndexCache].PlayerColor -= 1;
		RenewShow();
	}


	//ifpc Change color next
	public void OnTapColorNext(RectTransform target){
		if(LockInput(0.1f)){ return; }
		XUITools.Fx_buttonTap_scale(target);
		XAudioCenter.Current.PlayFxSound("snd_buttonSmall");

		DataCenter.Current.playersList[playerIndexCache].PlayerColor += 1;
		RenewShow();
	}


	//ifpc Change car prev
	public void OnTapCarPrev(RectTransform target){
		if(LockInput(0.2f)){ return; }
		XUITools.Fx_buttonTap_scale(target);
		XAudioCenter.Current.PlayFxSound("snd_buttonSmall");

		DataCenter.Current.playersList[playerIndexCache].PlayerCar -= 1;
		RenewShow();
	}


	//ifpc Change car next
	public void OnTapCarNext(RectTransform target){
		if(LockInput(0.2f)){ return; }
		XUITools.Fx_buttonTap_scale(target);
		XAudioCenter.Current.PlayFxSound("snd_buttonSmall");

		DataCenter.Current.playersList[playerIndexCache].PlayerCar += 1;
		RenewShow();
	}


	//ifpc Change driver prev
	public void OnTapDriverPrev(RectTransform target){
		if(LockInput(0.2f)){ return; }
		XUITools.Fx_buttonTap_scale(target);
		XAudioCenter.Current.PlayFxSound("snd_buttonSmall");

		DataCenter.Current.playersList[playerIndexCache].PlayerDriver -= 1;
		RenewShow();
	}


	//ifpc Change driver next
	public void OnTapDriverNext(RectTransform target){
		if(LockInput(0.2f)){ return; }
		XUITools.Fx_buttonTap_scale(target);
		XAudioCenter.Current.PlayFxSound("snd_buttonSmall");

		DataCenter.Current.playersList[playerIndexCache].PlayerDriver += 1;
		RenewShow();
	}








	//ifpc 显示
	private void RenewShow(){
		// Pushes the whole entry to the car display before updating the label and the swatch.
		MainMenuController.Current.SetCarShowerData(playerIndexCache, DataCenter.Current.playersList[playerIndexCache]);
		labelName.text = DataCenter.Current.playersList[playerIndexCache].playerName;
		iconColor.color = CarBase.CarColorOf(DataCenter.Current.playersList[playerIndexCache].PlayerColor);

		// Only the icon whose index equals the chosen car is active; the driver icons below follow
		// the same rule, and a value outside 0..Length-1 leaves all of them off.
		for(int i = 0; i < iconsCar.Length; i++){
			iconsCar[i].SetActive(DataCenter.Current.playersList[playerIndexCache].PlayerCar == i);
		}

		for(int i = 0; i < iconsDriver.Length; i++){
			iconsDriver[i].SetActive(DataCenter.Current.playersList[playerIndexCache].PlayerDriver == i);
		}
	}






	public void OnTapDone(RectTransform target){
		if(LockInput(0.5f)){ return; }

		XUITools.Fx_buttonTap_scale(target);
		XAudioCenter.Current.PlayFxSound("snd_buttonLarge");

		// Starts this menu's close, then asks for the players menu with 1 passed in.
		Close(0.5f);



		MainMenuController.Current.OpenMenuPlayers(1f);
	}
}
