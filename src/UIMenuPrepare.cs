/*
 * Plays the pre-race countdown. The background opens, the four counter images pop in and out in
 * turn while the count sounds are queued, then the background collapses and the menu closes
 * itself. Closing only deactivates the GameObject.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIMenuPrepare : XUIControllerBase {

	[SerializeField]
	RectTransform bgHolder;

	[SerializeField]
	[Tooltip ("需要四个代表3,2,1,go的对象")]
	RectTransform[] counterImgs = new RectTransform[4];


	protected override void OnSetup ()
	{
		this.bgHolder.localScale = new Vector3 (1, 0, 1);

		// Each image is made active and set to scale 0, so it can pop up from nothing.
		foreach (var item in this.counterImgs) {
			item.gameObject.SetActive (true);
			item.localScale = new Vector3 (0, 0, 1);
		}
	}

	protected override void OnPlayOpenAnim (Sequence seq)
	{
		seq.Append (this.bgHolder.DOScaleY (1, 0.5f).XEaseElasticAIn().OnPlay(() => {
			XAudioCenter.Current.PlayFxSound ("snd_flash", 0.25f, 0.35f);	
		}));

		seq.AppendInterval (0.25f);

		seq.AppendCallback (() => {
			// The second argument, (3 - i), gives 0, 1, 2 and 3 for snd_count3 down to snd_count0.
			// Each image cycle below takes 0.2 + 0.5 + 0.3 = 1 s, so each step matches that
			// one-second spacing.
			for (int i = 3; i >= 0; i--) {
				XAudioCenter.Current.PlayFxSound ("snd_count" + i, (3 - i) * 1f);
			}
		});

		for (int i = 0; i < 4; i++) {
			seq.Append (this.counterImgs [i].DOScale (1, 0.2f).XEaseElasticAOut());
			seq.AppendInterval (0.5f);
			seq.Append (this.counterImgs [i].DOScale (0, 0.3f).XEaseElasticAOut());
		}

		seq.Append (this.bgHolder.DOScaleY (0, 0.5f).XEaseElasticAOut().OnPlay(() => {
			XAudioCenter.Current.PlayFxSound ("snd_flash");	
		}));

		// The menu closes itself at the end of its own open sequence.
		seq.AppendCallback (() => {
			this.Close (0);
		});

	}

	protected override void OnPlayCloseAnim (Sequence seq)
	{
		seq.AppendCallback (() => {
			this.gameObject.SetActive (false);
		});
	}
}
