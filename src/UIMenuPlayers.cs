/*
 * Drives the menu where each of the four player slots is set up. OnSetup reads DataCenter's
 * playersList to show each slot as Player or AI, refreshes the difficulty buttons, parks the tips,
 * list and buttons off screen, and hides the car showers. The open sequence scales the list in,
 * then shows the showers and slides in the buttons and tips; the close sequence hides the showers
 * first and reverses the rest. Tap handlers are ignored while LockInput reports true. Otherwise
 * they play tap feedback, then open the garage for a slot, cycle an AI slot's difficulty, or close
 * this menu and open the maps or title menu.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIMenuPlayers : XUIControllerBase {

	[SerializeField]
	RectTransform tipsHolder;

	[SerializeField]
	RectTransform playerListHolder;

	[SerializeField]
	[Space]
	GameObject[] typesPlayer = new GameObject[4];

	[SerializeField]
	GameObject[] typesAI = new GameObject[4];

	[SerializeField]
	[Space]
	[Tooltip ("这些都要是4项")]
	GameObject[] btnsDifficulty = new GameObject[4];

	[SerializeField]
	GameObject[] btnEasyLabels = new GameObject[4];

	[SerializeField]
	GameObject[] btnNormalLabels = new GameObject[4];

	[SerializeField]
	GameObject[] btnHardLabels = new GameObject[4];

	[SerializeField]
	GameObject[] btnCrazyLabels = new GameObject[4];

	[SerializeField]
	RectTransform btnPrevHolder;

	[SerializeField]
	RectTransform btnNextHolder;

	protected override void OnSetup ()
	{
		this.tipsHolder.anchoredPosition = new Vector2 (0, 200);
		this.playerListHolder.localScale = new Vector3 (1, 0, 1);
		this.playerListHolder.anchoredPosition = new Vector2 (0, 9999);

		this.btnPrevHolder.anchoredPosition = new Vector2 (0, -300);
		this.btnNextHolder.anchoredPosition = new Vector2 (0, -300);

		// Indexes 0 to 3 are read without checks, so playersList and every serialized array here
		// need at least four entries.
		for (int i = 0; i < 4; i++) {

			this.typesPlayer [i].SetActive (DataCenter.Current.playersList [i].type == GamePlayerDefine.GamePlayerType.Player);
			this.typesAI [i].SetActive (DataCenter.Current.playersList [i].type == GamePlayerDefine.GamePlayerType.AI);
		}
		
		this.RenewDifficultyBtns();

		this.ShowersVisible = false;
	}

	protected override void OnPlayOpenAnim (Sequence seq)
	{
		seq.AppendCallback (() => {
			this.playerListHolder.anchoredPosition = new Vector2 (0, 0);
		});

		seq.Append (this.playerListHolder.DOScaleY (1, 0.4f).SetEase (Ease.InElastic).OnPlay(() => {
			
			XAudioCenter.Current.PlayFxSound ("snd_flash", 0.2f);	
                }));

        // The showers are switched on only after the list has finished growing.
        seq.AppendCallback(() => {
            this.ShowersVisible = true;
		});
		
		seq.Append (this.btnPrevHolder.DOAnchorPosY (0, 0.5f).XEaseElasticAOut().OnPlay(() => {
			XAudioCenter.Current.PlayFxSound ("snd_move", 0.25f);	
		}));

		seq.Join (this.btnNextHolder.DOAnchorPosY (0, 0.5f).XEaseElasticAOut());


		seq.Join (this.tipsHolder.DOAnchorPosY (0, 0.5f).XEaseElasticAOut());

	}

	protected override void OnPlayCloseAnim (Sequence seq)
	{
		// The showers are hidden before anything collapses, which mirrors the open order.
		seq.AppendCallback (() => {
			this.ShowersVisible = false;
		});

		seq.Append (this.playerListHolder.DOScaleY (0, 0.4f).SetEase (Ease.OutElastic).OnPlay(() => {
			
			XAudioCenter.Current.PlayFxSound ("snd_flash");	
		}));
		
		seq.Join (this.btnPrevHolder.DOAnchorPosY (-300, 0.5f).XEaseElasticAOut().OnPlay(() => {
			XAudioCenter.Current.PlayFxSound ("snd_move");	
		}));

		seq.Join (this.btnNextHolder.DOAnchorPosY (-300, 0.5f).XEaseElasticAOut());

		seq.Join (this.tipsHolder.DOAnchorPosY (200, 0.5f).XEaseElasticAOut());

		// Runs after the joined tweens end, parking the list at 9999 again so the next open starts
		// from the state OnSetup left it in.
		seq.AppendCallback (() => {
			this.playerListHolder.anchoredPosition = new Vector2 (0, 9999);
		});
		
	}

	/// <summary>
	/// Write-only property; setting it just forwards the value to MainMenuController's
	/// CarShowersVisibility.
	/// </summary>
	bool ShowersVisible {
		set {
			MainMenuController.Current.CarShowersVisibility = value;
		}
	}

	/// <summary>
	/// The four P handlers are the same except for the slot index 0 to 3 that they pass on.
	/// </summary>
	public void OnTapP1Set (RectTransform target)
	{
		if (this.LockInput (0.5f)) {
			return;
		}

		XUITools.Fx_buttonTap_scale (target);
		XAudioCenter.Current.PlayFxSound ("snd_buttonSmall");
		
		this.OnSetPlayer (0);
	}

	public void OnTapP2Set (RectTransform target)
	{

		if (this.LockInput (0.5f)) {
			return;
		}

		XUITools.Fx_buttonTap_scale (target);
		XAudioCenter.Current.PlayFxSound ("snd_buttonSmall");
		
		this.OnSetPlayer (1);
	}

	public void OnTapP3Set (RectTransform target)
	{

		if (this.LockInput (0.5f)) {
			return;
		}

		XUITools.Fx_buttonTap_scale (target);
		XAudioCenter.Current.PlayFxSound ("snd_buttonSmall");
		
		this.OnSetPlayer (2);
	}

	public void OnTapP4Set (RectTransform target)
	{

		if (this.LockInput (0.5f)) {
			return;
		}

		XUITools.Fx_buttonTap_scale (target);
		XAudioCenter.Current.PlayFxSound ("snd_buttonSmall");
		
		this.OnSetPlayer (3);
	}

	/// <summary>
	/// The garage's static player index is set before the garage is opened for the same slot. Close
	/// is not waited on, so the garage opens while this menu is still animating out.
	/// </summary>
	private void OnSetPlayer (int p)
	{
		UIMenuGarage.SetPlayerIndex (p);

		this.Close (0.5f);
		MainMenuController.Current.OpenMenuGarage (p);
	}

	public void OnTapDifficultyP1 (RectTransform target)
	{
		if (this.LockInput (0.5f)) {
			return;
		}

		XUITools.Fx_buttonTap_scale (target);
		XAudioCenter.Current.PlayFxSound ("snd_buttonSmall");
		
		this.OnSwitchDifficulty (0);
	}

	public void OnTapDifficultyP2 (RectTransform target)
	{

		if (this.LockInput (0.5f)) {
			return;
		}

		XUITools.Fx_buttonTap_scale (target);
		XAudioCenter.Current.PlayFxSound ("snd_buttonSmall");
		
		this.OnSwitchDifficulty (1);
	}

	public void OnTapDifficultyP3 (RectTransform target)
	{

		if (this.LockInput (0.5f)) {
			return;
		}

		XUITools.Fx_buttonTap_scale (target);
		XAudioCenter.Current.PlayFxSound ("snd_buttonSmall");
		
		this.OnSwitchDifficulty (2);
	}

	public void OnTapDifficultyP4 (RectTransform target)
	{

		if (this.LockInput (0.5f)) {
			return;
		}

		XUITools.Fx_buttonTap_scale (target);
		XAudioCenter.Current.PlayFxSound ("snd_buttonSmall");
		
		this.OnSwitchDifficulty (3);
	}

	/// <summary>
	/// An index outside playersList skips the switch, but the buttons are still redrawn.
	/// </summary>
	private void OnSwitchDifficulty (int p)
	{
		if (p >= 0 && p < DataCenter.Current.playersList.Count) {
			DataCenter.Current.playersList [p].SwitchDifficulty ();
		}

		this.RenewDifficultyBtns ();
	}

	/// <summary>
	/// The difficulty button is shown only for AI slots. Of the four labels, only the one matching
	/// aiDifficulty is active; any other value leaves all four hidden.
	/// </summary>
	private void RenewDifficultyBtns ()
	{
		for (int i = 0; i < 4; i++) {
			this.btnsDifficulty [i].SetActive (DataCenter.Current.playersList [i].type == GamePlayerDefine.GamePlayerType.AI);
			
			this.btnEasyLabels [i].SetActive (DataCenter.Current.playersList [i].aiDifficulty == AIData.AIDifficulty.easy);
			this.btnNormalLabels [i].SetActive (DataCenter.Current.playersList [i].aiDifficulty == AIData.AIDifficulty.normal);
			this.btnHardLabels [i].SetActive (DataCenter.Current.playersList [i].aiDifficulty == AIData.AIDifficulty.hard);
			this.btnCrazyLabels [i].SetActive (DataCenter.Current.playersList [i].aiDifficulty == AIData.AIDifficulty.crazy);		
		}
	}

	public void OnTapNext (RectTransform target)
	{
		if (this.LockInput (0.5f)) {
			return;
		}

		XUITools.Fx_buttonTap_scale (target);
		XAudioCenter.Current.PlayFxSound ("snd_buttonLarge");
		
		this.Close (0.5f);
		MainMenuController.Current.OpenMenuMaps ();
	}

	public void OnTapPrev (RectTransform target)
	{
		if (this.LockInput (0.5f)) {
			return;
		}

		XUITools.Fx_buttonTap_scale (target);
		XAudioCenter.Current.PlayFxSound ("snd_buttonLarge");
		
		this.Close (0.5f);
		MainMenuController.Current.OpenMenuTitle ();
	}
}
