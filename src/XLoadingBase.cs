/*
 * Drives a two-step scene change. LeadToScene or LeadAgain records the destination in a static
 * field and opens a loading scene, where this component or a subclass loads the destination
 * asynchronously. Activation is held back while loading reaches 90%. The shown percentage is then
 * animated to 100 before the new scene may activate. Subclasses hook in through OnSetup,
 * OnRenewProgress, OnFinishProgress and OnUpdate.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class XLoadingBase : MonoBehaviour {
	
	/// <summary>
	/// Static, so it survives the switch into the loading scene. If LeadToScene gets an empty name,
	/// the previous value is kept, or the current scene is named when there is none.
	/// </summary>
	private static string nextSceneName = string.Empty;
	
	
	int progressIndicatorTarget = 0;
	int progressIndicator = 0;
	
	
	[Tooltip("延迟异步加载的开始，从加载当前关卡开始算起。\n这个值可以让你做一些进场动画效果等")]
	[SerializeField]
	[Range(0, 5)]
	float delayLoad= 0.5f;
	
	[Range(0, 5)]
	[Tooltip("异步加载完成100%以后激活新关卡的延后时间。\n这个值可以让你处理后续的退场动画效果等")]
	[SerializeField]
	float delayActivate = 0.5f;
	
	
	#region interface
	
	
	//在开始异步加载新关卡之前调用。
	//这个接口可以让你处理一些特殊效果，比如提前告诉玩家
	//回收不用的物体，清除不用的资源等。
	//被覆盖可实现功能。
	protected virtual void OnSetup () {}
	
	
	//加载进度刷新的接口。加载进度更新频率比较稳定，60帧/s
	//被覆盖可实现功能。
	protected virtual void OnRenewProgress (int p) {}
	
	//加载过程结束，在激活新关卡之前调用。
	//这个接口可以让你处理退出动画效果
	//被覆盖可实现功能。
	protected virtual void OnFinishProgress () { }
	
	//类似MonoBehaviour.Update
	//这里加载动画的帧率，不会和游戏主帧率冲突
	//被覆盖可实现功能。
	protected virtual void OnUpdate(float dt) { }
	
	
	// 设置新关卡叫什么名字。不调用这个接口就重新加载当前关卡
	public static void LeadToScene (string toSceneName, string loadingSceneName = "loading")
	{
		if(toSceneName.Length > 0) {
			
			nextSceneName = toSceneName;
		} else if(nextSceneName.Length == 0) {
			
			nextSceneName = SceneManager.GetActiveScene().name;
		}
		
		SceneManager.LoadScene(loadingSceneName);
	}
	
	public static void LeadAgain (string loadingSceneName = "loading")
	{
		// 从当前关卡开始问起
		nextSceneName = SceneManager.GetActiveScene().name;
		
		SceneManager.LoadScene(loadingSceneName);
	}
	
	
	public static string Scene {
		get { return nextSceneName; }
	}
	
	protected float DelayLoad {
		// Setting this inside OnSetup still counts, because Start reads delayLoad only after it
		// calls OnSetup.
		set { delayLoad = Mathf.Clamp(value, 0f, 5f); }
	}
	
	protected float DelayActivate {
		set { delayActivate = Mathf.Clamp(value, 0f, 5f); }
	}
	
	#endregion
	
	
	void Start () {
		OnSetup();
		
		// Invoke runs on scaled time, so a timeScale of 0 holds the load back.
		Invoke("WillStartLoadNextScene", delayLoad + 0.01f);
	}
	
	void Update () {
		
		UpdateProgress(Time.deltaTime);
		OnUpdate(Time.deltaTime);
	}
	
	
	// to next scene!
	void WillStartLoadNextScene () {
		
		// 这里比较耗资源，为了让开销平均分布，不要和切换场景的操作一起处理
		Resources.UnloadUnusedAssets();
		
		
		StartCoroutine(SeqLoadNextSceneAsnyc());
	}
	
	IEnumerator SeqLoadNextSceneAsnyc () {
		
		Debug.Log("loading scene: " + nextSceneName);
		
		AsyncOperation async = SceneManager.LoadSceneAsync(nextSceneName);
		
		// 确保加载界面的读条是均匀过渡的，最后激活场景的开关需要我们自己控制
		async.allowSceneActivation = false;
		
		while (true) {
			
			// 这里不用 > 0.9 ，是因为加载完成以后progress会停留在到0.9上的时候很长的时间
			// 使读条走的不顺滑。最好是走到100%再去停留，所以后面用了一个等待的协同程序
			if (async.isDone ||  async.progress>=0.9f) {
				break;
			}
			
			SetProgress(Mathf.FloorToInt(async.progress * 100));
			
			yield return null;
		}
		
		
		// Once loading passes 90%, the target jumps straight to 100 and the indicator then walks
		// up to it.
		SetProgress(100);
		
		
		// 读条走到100%才停止犹豫
		while (true) {
			
			if(progressIndicator == progressIndicatorTarget)
				break;
			
			yield return null;
		}
		
		// OnFinishProgress runs before delayActivate is read, so it can still set DelayActivate.
		OnFinishProgress();
		
		// 多停留一会儿显示100%的读条..
		yield return new WaitForSeconds(delayActivate);
		
		
		async.allowSceneActivation = true;
		
	}
	
	void SetProgress(int p) {
		progressIndicatorTarget = p;
	}
	
	
	void UpdateProgress (float dt) {
		
		if(progressIndicatorTarget != progressIndicator)  {
			
			// Only the sign is kept, and Unity's Mathf.Sign gives 1 for 0, so the indicator moves
			// exactly one point per frame toward the target. Going from 0 to 100 takes 100 frames,
			// about 1.7 s at 60 fps.
			int deltaIndicator = Mathf.FloorToInt((progressIndicatorTarget - progressIndicator) * 0.05f * 60 * dt);
			deltaIndicator = Mathf.RoundToInt(Mathf.Sign(deltaIndicator));
			
			progressIndicator += deltaIndicator;
			
		}
		
		// Reported every frame, even when the value has not changed.
		OnRenewProgress(progressIndicator);
	}
	
}
