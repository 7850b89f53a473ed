using UnityEngine;

public sealed class XPresetFireworks : MonoBehaviour {
	
	[Tooltip("烟花发射器")]
	[SerializeField]
	private ParticleSystem particle;

	[Tooltip("通过XAudioCenter来播放烟花爆炸声音的id")]
	[SerializeField]
	private string soundID = "snd_fireworks";
	
	
	
	
	
	
	
	static XPresetFireworks current = null;
	
	public static XPresetFireworks Current {
		get {
			return current;
		}
	}
	
	void Awake () {
		current = this;

		particle.playOnAwake = false;
		particle.loop = false;
	}
	
	void OnDestroy () {
		
		if(current == this) {
			current = null;
		}
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	// 播放烟花效果。可以分批，组合播放
	public void Play(float delay = 0) {

		// Playing resets to time 0 and turns looping on, so Stop can just clear loop and let the
		// current burst finish.
		particle.Stop();
		particle.time = 0;
		particle.loop = true;

		// A pending delayed start and the running bang sounds are dropped, so only the latest Play
		// call's delay applies and the sounds never play in duplicate.
		if(IsInvoking("WillPlay"))
			CancelInvoke("WillPlay");
		if(IsInvoking("SeqPlaySfx"))
			CancelInvoke("SeqPlaySfx");

		if(delay>0) {

			Invoke("WillPlay", delay);
		} else {

			WillPlay();
		}

	}

	void WillPlay () {

		particle.Play();
		// The bang sounds repeat once per particle duration, in step with each emitter cycle.
		InvokeRepeating("SeqPlaySfx", 0, particle.duration);
	}

	void SeqPlaySfx () {

		XAudioCenter.Current.PlayFxSound(soundID, 0);
		XAudioCenter.Current.PlayFxSound(soundID, 0.1f);

		XAudioCenter.Current.PlayFxSound(soundID, 0.7f);
		XAudioCenter.Current.PlayFxSound(soundID, 0.8f);
	}

	// 停止烟花效果
	public void Stop () {

		particle.loop = false;

		// A delayed start that has not begun yet is dropped too.
		if(IsInvoking("WillPlay"))
			CancelInvoke("WillPlay");
		if(IsInvoking("SeqPlaySfx"))
			CancelInvoke("SeqPlaySfx");
	}
}
