/*
 * Measures the frame rate from real-time deltas each frame, keeps the last samples readings, and
 * shows their average in a corner overlay. The static FPS property reads that average from the
 * current instance and returns 0 when none exists. When activeOpt is set, the newest reading
 * drives a time counter that steps the project quality level up or down. Awake also applies
 * fpsLimit as the target frame rate, and a newer instance destroys the older one's GameObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class XFpsStat : MonoBehaviour {
	
	static XFpsStat current = null;
	public static float FPS {
		get {
			if(current == null)
				return 0;
			
			return current.GetSmoothFPS();
		}
	}
	
	[Tooltip("在加载新关卡的时候要不要删掉这个物体")]
	[Space]
	[SerializeField]
	private bool notDestroy;
	
	
	[Tooltip("帧率计算取样数量，显示的帧率是连续取样多少帧算平均值")]
	[Range(1, 300)]
	[SerializeField]
	private int samples = 60;
	
	[SerializeField]
	[Tooltip("是否显示到屏幕上，一般用来检测帧率，发布产品的时候建议关掉")]
	private bool show = true;
	
	
	[Tooltip("设定运行的最大帧率")]
	[Range(30, 100)]
	[SerializeField]
	private int fpsLimit = 60;
	
	
	// FPS显示的纹理
	Texture2D blackTex;
	
	// 存储帧率值的队列
	List<int> fpsList = new List<int>();
	
	
	
	// 帧率优化开关
	[Space]
	[Tooltip("是否激活自动调整质量等级来优化。只有激活了这个，下面的数值才有效果")]
	[SerializeField]
	private bool activeOpt = true;
	
	[Range(24, 58)]
	[Tooltip("通过质量进行动态优化性能的帧率阀值。如果一定时间内帧率都低于这个值，那么就会开始处理游戏质量优化。质量等级在工程设置里设置")]
	[SerializeField]
	private int optFps = 45;
	
	[Tooltip("只有当前帧率在optFps基础上偏移了超过这个数值的时候就执行优化操作")]
	[Range(2, 10)]
	[SerializeField]
	private int optFpsVar = 5;
	
	[Tooltip("当偏移范围的帧率累计到这个时间，就会触发优化修正")]
	[Range(0.5f, 5)]
	[SerializeField]
	private float optTime = 1;
	
	// 当前累积时间
	private float optTimeCounter = 0;
	
	
	
	
	private float lastUpdateTimeCache = 0;
	
	
	
	
	
	
	// any awake code..
	void Awake () {
		
		Application.targetFrameRate = fpsLimit;
	
		if(current != null && current != this) {
			
			Destroy(current.gameObject);
		}
		
		current = this;
		
		if(notDestroy)
			DontDestroyOnLoad(gameObject);
	}
	
	void OnDestroy () {
		
		if(current == this) {
			current = null;
		}
	}
	
	// Use this for timing startup
	void Start () {
		
		blackTex = new Texture2D(1,1);
		blackTex.SetPixel(0, 0, new Color(0, 0, 0, 0.75f));
		
		blackTex.Apply();
	}

	// 计算帧率。
	void Update() {
		
		UpdateFps();
		
		if(activeOpt) {
			
			UpdateAutoOptimization(Time.deltaTime);
		}
	}
	
	void UpdateFps () {
		
		float realTime = Time.realtimeSinceStartup;
		// Real time is used, so Time.timeScale does not affect the reading; the first frame
		// measures from startup and so reads low.
		float deltaTime = realTime - lastUpdateTimeCache;
		
		// Floored to whole frames: a delta of 0.017 s gives 58.8, stored as 58.
		int fps = Mathf.FloorToInt(deltaTime > 0 ? (1/ deltaTime)
		                         : 0);
		
		if(fpsList.Count >= samples)
			fpsList.RemoveAt(0);
		
		fpsList.Add(fps);
		
		lastUpdateTimeCache = realTime;
	}
	
	float GetSmoothFPS () {
		
		if(fpsList.Count > 0) {
			float fps = 0;
			for(int i =0; i<fpsList.Count; i++) {
				fps += fpsList[i];
			}
			
			// Truncates the mean to one decimal: readings 59, 60 and 60 average 59.67, which is
			// 596 tenths, so 59.6.
			return Mathf.FloorToInt(fps / fpsList.Count * 10) / 10f;
		}
		
		return 0;
	}
	
	
	void OnGUI () {
		
		if(show) {
	
			GUI.DrawTexture(new Rect(0, 0, 80, 30), blackTex, ScaleMode.StretchToFill);
			
			GUI.Label(new Rect(10, 5, 80, 20), "FPS: " + GetSmoothFPS().ToString("F1"));
		}
	}
	
	// 动态优化性能
	void UpdateAutoOptimization (float dt) {
		
		if(fpsList.Count <= 0)
			return;
		

		int fpsLast = fpsList[fpsList.Count-1];

		// 计算上下浮动界限值帧率的累积时间
		if(fpsLast - optFps >= optFpsVar) {
			optTimeCounter += dt;
		}
		
		if(fpsLast - optFps <= -optFpsVar) {
			optTimeCounter -= dt;
		}
		
		// 当累计时间超过上界限的时候提高游戏质量，下界限的时候降低游戏质量
		if(Mathf.Abs(optTimeCounter) > optTime) {
			
			if(optTimeCounter > 0)
				OnIncreaseQuality();
			else
				OnDecreaseQuality();
			
			optTimeCounter = 0;
		}
	}
	
	void OnIncreaseQuality() {
		
		int currQLevel = QualitySettings.GetQualityLevel();
		
		// Stops at the highest level in the project's quality list.
		if(currQLevel >= QualitySettings.names.Length -1)
			return;
		
		QualitySettings.IncreaseLevel();
	}
	
	void OnDecreaseQuality() {
		int currQLevel = QualitySettings.GetQualityLevel();
		
		if(currQLevel <= 0)
			return;
		
		QualitySettings.DecreaseLevel();
	}
}
