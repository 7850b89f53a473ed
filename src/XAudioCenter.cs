/*
 * Runs one scene-wide audio hub with two AudioSources: one plays one-shot effect sounds and one
 * loops background music. Clips are looked up by string id in the serialized soundList. Awake
 * publishes the instance through Current, and Setup creates any missing sources. Update keeps the
 * music source's enabled flag equal to the static BgMusicOn. Fades and delays run as DOTween
 * sequences with independent update, so they keep running while Time.timeScale is 0.
 */
using UnityEngine;
using System.Collections.Generic;

using DG.Tweening;

public sealed class XAudioCenter : MonoBehaviour {
	
	// 单例实例。
	private static XAudioCenter current;
	
	
	// 音效声道实例
	[Tooltip("assigned one audio source for this. \nShould not the same as audioBgMusic. \nIf not existed, will create one with default value instead.\n指定当前物体或者其子物体的AudioSource组件到这。\n注意不要和下面的指定同一个。\n一般情况下这个属性不用指定，会自动创建一个默认的。\n")]
	[SerializeField]
	private AudioSource audioFxSound;
	
	// 背景音乐声道
	[Tooltip("assigned one audio source for this. \nShould not the same as audioFxSound. \nIf not existed, will create one with default value instead.\n指定当前物体或者其子物体的AudioSource组件到这。\n注意不要和上面的指定同一个。\n一般情况下这个属性不用指定，会自动创建一个默认的。\n")]
	[SerializeField]
	private AudioSource audioBgMusic;
	
	
	
	// 音效定义列表
	[Tooltip("Set the item for usage when playing")]
	[SerializeField]
	private List<XAudioCenterClipItem> soundList;
	
	
	[System.Serializable]
	public struct XAudioCenterClipItem {
		
		public string id;
		
		public AudioClip clip;
		
		/// <summary>
		/// Lets an item stand wherever a string is expected, yielding its id.
		/// </summary>
		public static implicit operator string(XAudioCenterClipItem item) {
			
			return item.id;
		}
	}
	
	
	// 声音音量衰减，这个值衰减到0表示没有声音了。
	private float fxVolumeScale = 1;
	
	
	
	// 背景音乐和特效音乐控制开关。
	static bool bgMusicOn = true;
	
	/// <summary>
	/// Both switches are static, so they are shared by all instances and hold across scene loads.
	/// FxSoundOn is checked only when PlayFxSound is called, so sounds already waiting on a delay
	/// still play.
	/// </summary>
	static bool fxSoundOn = true;
	
	
	// 控制整体的开关
	public static bool AudioOn {
		// True while either channel is on; setting it switches both channels together.
		get { return BgMusicOn || FxSoundOn ; }
		set {
			BgMusicOn = value;
			FxSoundOn = value;
		}
	}
	
	// 背景音乐控制开关
	public static bool BgMusicOn {
		get { return bgMusicOn; }
		set { bgMusicOn = value; }
	}
	
	// 特效控制开关
	public static bool FxSoundOn {
		get { return fxSoundOn; }
		set { fxSoundOn = value; }
	}
	
	
	// 获取当前声音控制单例实例
	public static XAudioCenter Current {
		
		get { return current; }
	}
	
	
	
	
	
	
	// Use this for initialization
	void Awake () {
		// A later instance replaces the earlier one as Current; OnDestroy clears it only if it is
		// still the current one.
		current = this;
		
		Setup();
	}
	
	void OnDestroy () {
		
		if(current == this) {
			current = null;
		}
	}
	
	void Setup () {
		
		if(audioFxSound == null) {
			
			// Unassigned sources are added to this same GameObject as two separate components.
			audioFxSound = gameObject.AddComponent<AudioSource>();
		}
		
		audioFxSound.loop = false;
		audioFxSound.playOnAwake = false;
		
		if(audioBgMusic == null) {
			
			audioBgMusic = gameObject.AddComponent<AudioSource>();
		}
		
		audioBgMusic.loop = true;
		audioBgMusic.playOnAwake = true;
		
		audioBgMusic.Play();
	}
	
	void Start () {
		
	}
	
	void Update () {
		
		// Polled every frame, so a change to BgMusicOn takes effect on the next Update rather than
		// at once.
		if(audioBgMusic.enabled != BgMusicOn)
			audioBgMusic.enabled = BgMusicOn;
	}
	
	
	// 特效声音音量衰减
	public void FadeFxSound(float target, float time, float delay = 0) {
		// Only fxVolumeScale changes here. PlayOneShot reads it when a sound starts, so a fade
		// affects later sounds, not ones already playing. For example, after fading to 0.5, a call
		// with volumeScale 0.8 plays at 0.4.
		Sequence seq = DOTween.Sequence()
			.SetUpdate(true)
			.SetTarget(this);
		
		if(delay > 0)
			seq.AppendInterval(delay);
		seq.Append(DOTween.To(()=>fxVolumeScale, x=>fxVolumeScale = x,  target, time)
		           .SetEase(Ease.Linear));
	}
	
	//播放一个指定的声音(sound effect)
	public void PlayFxSound (string cid, float delay = 0, float volumeScale = 1) {
		
		if(!FxSoundOn)
			return;
		
		// List.Find returns a default item when no id matches, and its clip is null, so a missing
		// id falls into the check below.
		AudioClip clip = soundList.Find(x=>x.id == cid).clip;
		
		if(clip == null) {
			Debug.Log("The sound of cid: " + cid + ">> not found in XAudioCenter instance!");
			return;
		}
		
		if(delay > 0) {
			Sequence seq = DOTween.Sequence()
				.SetTarget(this)
					.SetUpdate(true);
			seq.AppendInterval(delay);
			// The volume is worked out when the callback fires, so a fade that runs during the
			// delay is applied.
			seq.AppendCallback(()=>{
				audioFxSound.PlayOneShot(clip, volumeScale * fxVolumeScale);
				
			});
		} else {
			audioFxSound.PlayOneShot(clip, volumeScale * fxVolumeScale);
			
		}
	}
	
	// 背景音乐声音音量衰减
	public void FadeBGMusic(float target, float time,  float delay = 0) {
		Sequence seq = DOTween.Sequence()
						.SetUpdate(true)
						.SetTarget(this);
		
		if(delay > 0)
			seq.AppendInterval(delay);
		
		seq.Append(audioBgMusic.DOFade(target, time)
			.SetEase(Ease.Linear));
	}
	
	//播放一个指定的背景音乐
	public void PlayBGMusic(string cid, float inTime = 0, float outTime = 0,  float delay = 0, float volume = 1) {
		
		// An empty cid means no clip: the music fades out and the source is left without a clip.
		AudioClip clip = cid==string.Empty ? null : soundList.Find(x=>x.id == cid).clip;
		
		if(cid != string.Empty && clip == null) {
			
			Debug.Log("The music sound of cid: " + cid + ">> not found in XAudioCenter instance!");
		}
		
		FadeBGMusicTo(clip, inTime, outTime, delay, volume);
	}
	
	void FadeBGMusicTo (AudioClip clip, float inTime, float outTime, float delay, float volume) {
		if(inTime < 0)
			inTime = 0;
		
		if(outTime <0 )
			outTime = 0;
		
		// A music switch still running is killed, so two never fade and swap clips at once. It
		// targets the music source, so delayed effect sounds are kept.
		audioBgMusic.DOKill();
		
		Sequence seq = DOTween.Sequence()
						.SetUpdate(true)
						.SetTarget(audioBgMusic);
		
		if(delay > 0) {
			seq.AppendInterval(delay);
		}
		
		// Only a source that is playing a clip is faded out; otherwise the volume jumps to 0 so
		// the fade-in starts from silence.
		if(audioBgMusic.clip != null && audioBgMusic.isPlaying) {
			seq.Append(audioBgMusic.DOFade(0, outTime)
				.SetEase(Ease.Linear));
		} else {
			seq.AppendCallback(()=>{
				audioBgMusic.volume = 0;
			});
		}
		
		seq.AppendInterval(0.0001f);
		
		
		// The clip is swapped while silent and restarted from 0 s; while the source is disabled,
		// the clip is assigned but not played.
		seq.AppendCallback(()=>{
			
			audioBgMusic.clip = clip;
			audioBgMusic.time = 0;
			
			if(audioBgMusic.enabled)
				audioBgMusic.Play();
		});
		
		// Example: PlayBGMusic(id, 1, 0.5f, 2) waits 2 s, fades out over 0.5 s, swaps the clip and
		// fades in to volume 1 over 1 s.
		seq.Append(audioBgMusic.DOFade(volume, inTime)
			.SetEase(Ease.Linear));
	}
	
}
