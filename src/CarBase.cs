/*
 * Provides the shared movement, rushing, power, scoring and collision behaviour of every car, with
 * virtual hooks that subclasses such as CarAI override. Cars join a static list in Awake and leave
 * it in OnDestroy, which is how CarAI finds opponents. Each Update rebuilds the rigidbody velocity
 * from forward speed, lets the subclass act through OnUpdate, then applies turning and regenerates
 * power. A rushing head-on hit into another car's body scores, drops spars and may launch that car
 * on a DOTween jump, during which its logic stays disabled until the sequence restores it.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 负责车的基础控制
/// </summary>
public abstract class CarBase : MonoBehaviour
{	
	#region static
	
	/// <summary>
	/// 最小产生火星的撞击力，减少撞击音效密度
	/// </summary>
	private const float MIN_MAG_FOR_FX_HIT = 0.2f;

	/// <summary>
	/// 必然播放的动画的的撞击力
	/// </summary>
	private const float MUST_MAG_FOR_FX_HIT = 0.7f;

	/// <summary>
	/// 必然播放的撞击特效的允许再次生成的时间
	/// </summary>
	private const float TIME_GAP_FOR_FX_HIT = 0.25f;


	/// <summary>
	/// 这车辆的限速，防止炸飞
	/// </summary>
	private const float MAX_SPEED = 35f;

	
	private static List<CarBase> carsList = new List<CarBase>();
	
	/// <summary>
	/// 当前所有存在的车的实例
	/// </summary>
	public static CarBase[] Cars{
		// Returns a fresh array on each call, so callers can iterate while cars are added or
		// destroyed, at the cost of one allocation per access.
		get{ return carsList.ToArray();}
	}
	
	/// <summary>
	/// 随机产生的颜色
	/// </summary>
	public static readonly Color[] colors = {
		new Color( 41f/255f  , 208f/255f  , 153f/255f  )
		,new Color( 38f/255f  , 192f/255f  , 255f/255f  )
		,new Color( 166f/255f  , 66f/255f  , 255f/255f  )
		,new Color( 255f/255f  , 79f/255f  , 133f/255f  )
		,new Color( 255f/255f  , 60f/255f  , 47f/255f  )
		,new Color( 255f/255f  , 170f/255f  , 0f/255f  )
		,new Color( 163f/255f  , 223f/255f  , 25f/255f  )
		,new Color( 26f/255f  , 223f/255f  , 28f/255f  )
		,new Color( 47f/255f  , 167f/255f  , 117f/255f  )
		,new Color( 119f/255f  , 79f/255f  , 126f/255f  )
		,new Color( 131f/255f  , 84f/255f  , 73f/255f  )
		,new Color( 112f/255f  , 131f/255f  , 75f/255f  )
		,new Color( 224f/255f  , 230f/255f  , 233f/255f  )
		,new Color( 80f/255f  , 80f/255f  , 80f/255f  )
	};
	#endregion
	
	#region unity built-in event methods
	
	/// <summary>
	/// 如果自身维护了刚体，需要重新赋值这个给基类维护的值
	/// </summary>
	protected Rigidbody rbd;
	
	/// <summary>
	/// 初始化
	/// </summary>
	void Awake()
	{
		// Registering in Awake makes the car visible to others before any Start runs, and setting
		// Color here tints the model and rush effect with the first palette entry.
		carsList.Add( this );
		Color = 0;
		rbd = GetComponent<Rigidbody>();
	}
	
	/// <summary>
	/// 当对象销毁
	/// </summary>
	void OnDestroy()
	{
		if( carsList.Contains(this) )
			carsList.Remove(this);
	}

	/// <summary>
	/// 主要让车飞起来之后直接杀死推进，不过你也可以其他地方使用啦~
	/// </summary>
	/// <param name="cleanFlying">If set to <c>true</c> completes the flying tweens immediately.</param>
	public void KillCarLogic( bool cleanFlying=true )
	{
		// Completing the flight tweens first lets any recovery callback run before the lines
		// below, so the car still ends up kinematic and disabled.
		if( cleanFlying )
			rbd.DOComplete( true );

		rbd.isKinematic = true;
		ForceStopRushing();
		this.enabled = false;
	}

	/// <summary>
	/// 恢复杀死的车的逻辑
	/// </summary>
	public void RecoveryCarLogic()
	{
		rbd.isKinematic = false;
		this.enabled = true;
	}

	#endregion
	
	#region 玩家，颜色控制相关
	private int driver = 0;
	/// <summary>
	/// 角色序号，用来选择角色，它对齐角色列表的长度取模，所以始终是有效值
	/// </summary>
	public int Driver
	{
		get{ return driver; }
		set{ 
			// The index wraps into range, e.g. with three drivers -1 becomes 2 and 7 becomes 1; an
			// empty array logs an error and keeps the old index.
			if( drivers.Length > 0 ){
				while( value < 0 ) 
					value += drivers.Length;
				while( value >= drivers.Length )
					value -= drivers.Length;
			}
			else {
				Debug.LogError("车辆的driver序号超出drivers数组范围！设置Driver失败！");
				return;
			}
			
			for( int i =0; i < drivers.Length; i++ )
				drivers[i].SetActive( i==value );
			
			driver = value;
		}
	}
	
	[Tooltip("角色列表，请把角色全作为车辆的子物体然后按顺序指定，同一时间只会有1个显示出来")]
	[SerializeField]
	private GameObject[] drivers;
	
	private int color = 0;
	/// <summary>
	/// 颜色等级，它对于系统提供的颜色表长度取模，所以始终是有效值
	/// </summary>
	public int Color
	{
		get{ return color; }
		set{ 
			if( colors.Length > 0 ){
				while( value < 0 ) 
					value += colors.Length;
				while( value >= colors.Length )
					value -= colors.Length;
			}else{
				Debug.LogError("车辆的颜色列表为空，无法更改颜色！");
				return;
			}
			
			// Reading material gives each renderer its own material instance, so tinting one car
			// does not recolour other cars that share the asset.
			var renderers = GetComponentsInChildren<MeshRenderer>(true);
			foreach( var mr in renderers ){
				mr.material.color = colors[value];
			}
			
			color = value;

			RenewFxRushColor();
		}
	}
	
	/// <summary>
	/// 获取当前颜色的Color值（和映射到材质的不同）
	/// </summary>
	public Color CarColor
	{
		get{
			return colors[color];
		}
	}
	
	/// <summary>
	/// 获取指定值的颜色
	/// </summary>
	public static Color CarColorOf( int cc )
	{
		cc %= colors.Length;
		return colors[cc];
	}
	
	string playerName = string.Empty;
	/// <summary>
	/// 玩家名字
	/// </summary>
	/// <value>The name of the player.</value>
	public string PlayerName{
		get{ return playerName;}
		set{
			playerName = value;
		}
	}
	
	int playerIndex = -1;
	/// <summary>
	/// 玩家索引
	/// </summary>
	/// <value>The index of the player.</value>
	public int PlayerIndex{
		get{ return playerIndex;}
		set{
			playerIndex = value;
		}
	}

	#endregion
	public Material SparMaterial{ get;set;}
	#region OnStart, OnUpdate, OnHitCar
	/// <summary>
	/// 派生类的启动事件
	/// </summary>
	virtual protected void OnStart()
	{
		// do something if you want
	}
	
	/// <summary>
	/// 派生类的帧事件
	/// </summary>
	virtual protected void OnUpdate( float dt )
	{
		// do something if you want
	}
	
	/// <summary>
	/// 派生类的撞击事件
	/// </summary>
	virtual protected void OnHitCar( CarBase car )
	{
		// do something if you want
	}

	/// <summary>
	/// 派生类的得分事件
	/// </summary>
	virtual protected void OnGetScore(int ds )
	{
		// do something if you want
	}

	/// <summary>
	/// 碰到东西的时候的事件
	/// </summary>
	virtual protected void OnHit( Collision collision )
	{
		// do something if you want
	}
	#endregion

	[SerializeField]
	[Tooltip("车辆的属性配置,运行时只读属性")]
	private CarData config = new CarData();

	#region update
	/// <summary>
	/// 引擎control
	/// </summary>
	void Start()
	{
		OnStart();

		

	}
	
	/// <summary>
	/// 引擎control
	/// </summary>
	void Update()
	{
		float dt = Time.deltaTime;

		if( Rushing )
			rbd.velocity = transform.forward * config.SpeedRush;

		UpdateRushFx( dt );
		UpdateFxHit( dt );

		Vector3 vel = new Vector3( rbd.velocity.x, 0f, rbd.velocity.z );

		// Above the rated speed, the horizontal speed is cut by 5 percent instead of being
		// accelerated, so a rush at 25 leaves this step at 23.75.
		if( vel.magnitude > config.SpeedNormal )
		{
			float magnitude = vel.magnitude * 0.95f;
			vel = vel.normalized * magnitude;
		}
		else
		{
			// 速度不够自动加速
			rbd.AddRelativeForce(0,0, config.Acceleration * dt );
		}

		// 对于车辆失控的时候，保持跟随碰撞后的方向位移
		if( hitTimer > 0 )
		{
			// While hitTimer runs, the car keeps its post-impact drift direction; once it expires,
			// the velocity is snapped back onto the forward axis.
			hitTimer -= dt;

			// 限速略高额定速
			if( rbd.velocity.magnitude > config.SpeedNormal )
				rbd.velocity *= 0.95f;
			
		}
		else
		{
			// 纠正朝向，这样游戏体验会比较好！
			rbd.velocity = transform.forward * vel.magnitude;
		}

		// Adds a random horizontal nudge of length 0.1 each frame so motion is never perfectly
		// straight.
		rbd.velocity += new Vector3( UnityEngine.Random.Range(-1f,1f) , 0f , UnityEngine.Random.Range(-1f,1f) ).normalized * 0.1f;

		// Subclass logic runs after the velocity rebuild and before UpdateTurn, so a Turning value
		// set in OnUpdate is applied in this same frame.
		OnUpdate( dt );
		UpdateTurn( dt );
		UpdatePower( dt );

		LimitSpeed();

		// Pins the car to ground level only while physics drives it; during a flight the body is
		// kinematic and the jump tween controls the height.
		if( !rbd.isKinematic )
		{
			Vector3 pos = this.transform.position;
			pos.y = 0f;
			this.transform.position = pos;
		}
	}

	private TurningState turnStateCache = TurningState.mid;
	/// <summary>
	/// 转向状态，外部使用
	/// </summary>
	public TurningState Turning
	{
		get{ return turnStateCache; }
		set{ turnStateCache = value; }
	}

	public enum TurningState
	{
		mid = 0
		,left = 1
		,right = 2
	}

	/// <summary>
	/// Angular velocity is set directly rather than through torque: straight driving decays the yaw
	/// rate by 6 percent per frame, and a rushing turn is 25 percent faster, e.g. 2.8 becomes 3.5
	/// rad/s.
	/// </summary>
	private void UpdateTurn( float dt )
	{	
		// 转向的逻辑
		if( Turning == TurningState.left )
		{
			// 左拐
			rbd.angularVelocity  = new Vector3( 0, -config.TurnSpeed ,0 );
		}
		else if( Turning == TurningState.right )
		{
			// 右拐
			rbd.angularVelocity  = new Vector3( 0, config.TurnSpeed ,0 );
		}
		else
		{
			// 保持原来方向
			rbd.angularVelocity  = new Vector3( 0, rbd.angularVelocity.y * 0.94f ,0 );
		}

		if( Rushing )
		{
			// 冲锋状态下转向优先级更好一点
			if( Turning == TurningState.left || Turning == TurningState.right )
				rbd.angularVelocity *= 1.25f;
		}

	}
	#endregion

	#region 控制车体左右摇摆的计时器
	private float hitTimer = 0;

	/// <summary>
	/// 撞击的时候产生车辆失控效果
	/// </summary>
	public void TriggerHitTimer()
	{
		// A running timer longer than LostControlTime, such as the one SlippyMode sets, is not
		// shortened.
		if( hitTimer > config.LostControlTime )
			return;

		hitTimer = config.LostControlTime;
	}
	#endregion

	#region 鸡血模式（不轻易停下来）
	/// <summary>
	/// Counts how many more collisions the current rush survives: StartRushing sets it to 5, each
	/// collision removes one, a strong hit clears it, and no other code in this class ends a rush.
	/// </summary>
	private int rushing = 0;

	/// <summary>
	/// 是否开启打滑模式（长时间失控）
	/// </summary>
	public bool SlippyMode
	{
		// True gives a practically endless slide, while false leaves a normal short loss of
		// control rather than clearing it.
		set{ hitTimer = value?999999f: config.LostControlTime; }
	}

	/// <summary>
	/// 是否开启鸡血模式
	/// </summary>
	public bool Rushing{
		get{ return rushing > 0;}
	}
	/// <summary>
	/// 使用技能开启鸡血模式
	/// </summary>
	public bool StartRushing()
	{
		if( Rushing )
			return false;
		if( Power >= 1f )
		{
			-- this.Power ;
			rushing = 5;
			return true;
		}
		return false;
	}

	/// <summary>
	/// 一轮结束的时候停止冲锋，外部不应该外部调用
	/// </summary>
	private void StopRushing()
	{
		if( rushing > 0 )
			rushing--;
	}

	private void ForceStopRushing()
	{
		rushing = 0;
		// Refreshes the effect immediately with a nominal frame time, because a disabled car gets
		// no Update to stop the flames or reset the rush timer.
		UpdateRushFx(0.0167f);
	}
	#endregion

	#region rush特效控制
	[SerializeField]
	[Tooltip("冲刺的时候的效果，需指定子物体实例")]
	private FxCarRush fxRush;
	
	private float rushingTimeCounter = 0;
	
	/// <summary>
	/// 更新火焰尾巴效果
	/// </summary>
	private void UpdateRushFx( float dt )
	{
		if( Rushing )
			rushingTimeCounter += dt;
		else
			rushingTimeCounter = 0;

		if( fxRush == null )
			return;
		
		if( Rushing )
		{
			fxRush.Play();
		}
		else
		{
			fxRush.Stop();
		}
	}
		
	/// <summary>
	/// 当颜色变化时更新对应的尾巴特效颜色
	/// </summary>
	private void RenewFxRushColor()
	{
		if( fxRush != null ){
			fxRush.Color = CarColor;
		}
	}

	protected float RushingTime
	{
		get{ return rushingTimeCounter; }
	}

	#endregion

	#region 分数
	/// <summary>
	/// 车的得分
	/// </summary>
	public int Score
	{
		get{ return score; }
	}
	
	/// <summary>
	/// 给车加分
	/// </summary>
	public void AddScore( int ds )
	{
		score += ds;
		if( score < 0 )
			score = 0;
	}

	private int score = 0;
	#endregion

	#region 星星精灵
	[SerializeField]
	[Tooltip("用来表示得分的晶石prefab")]
	private Spar sparPrefab;

	/// <summary>
	/// 产生
	/// </summary>
	/// <param name="mag">Mag.力的大小</param>
	private void OnSpawnSpars( Vector3 point , float mag , int ds ){
		if( sparPrefab != null )
		{
			// Splits the points into spars of at most 500 each, e.g. 1270 yields 500, 500 and 270,
			// and each spar is taken from the pool, given this car as owner and bumped.
			while( ds > 0 )
			{
				int sparScore = ds >= 500?500:ds;
				ds-=500;
				
				var spar = XGameObjectPool.Current.GrabFromPool( sparPrefab.gameObject , point , Quaternion.identity ).GetComponent<Spar>();
				spar.Owner = this;
				spar.Score = sparScore;

				spar.Bump();
			}
		}
	}
	#endregion

	#region 能量
	/// <summary>
	/// 技能能量，可以使用这个能量冲撞一次
	/// </summary>
	/// <value>The power.</value>
	public float Power{
		get{return power; }
		set{
			power = Mathf.Clamp( value , 0f , config.PowerSocket );
		}
	}
	private float power = 0;

	/// <summary>
	/// 获取最大值
	/// </summary>
	public int PowerFull{
		get{ return config.PowerSocket; }
	}

	public float PowerProgress{
		get{
			return Mathf.Clamp01(power / config.PowerSocket);
		}
	}

	private void UpdatePower( float dt )
	{
		// With PowerSpeed 0.5 one unit takes two seconds, so three sockets fill from empty in six
		// seconds.
		Power += config.PowerSpeed * dt;
	}
	public void FillPower()
	{
		Power += 999;
	}

	#endregion

	#region 撞击特效的临时产生器
	/// <summary>
	/// 撞击频率控制
	/// </summary>
	private float fxHitAvoidTimer = 0;

	[SerializeField]
	[Tooltip("需要一个prefab，撞击冒火星的效果")]
	private FxHit FxHitPrefab;

	/// <summary>
	/// 产生
	/// </summary>
	/// <param name="mag">Mag.力的大小</param>
	private void OnShowHitFx( Vector3 point , float mag ){
		if( FxHitPrefab == null )
			return;

		// Hits weaker than 0.2 show nothing, and during the 0.25 s cooldown only hits of at least
		// 0.7 get through.
		if( mag < MIN_MAG_FOR_FX_HIT )
			return;

		if( fxHitAvoidTimer > 0 && mag < MUST_MAG_FOR_FX_HIT )
			return;

		fxHitAvoidTimer = TIME_GAP_FOR_FX_HIT;
		var go = XGameObjectPool.Current.GrabFromPool( FxHitPrefab.gameObject , point , Quaternion.identity );
		// Scale grows with force, from 0.44 at the minimum magnitude of 0.2 to 1.0 at magnitude 1.
		float scale = 0.3f + mag * MUST_MAG_FOR_FX_HIT;
		go.transform.localScale = new Vector3( scale , scale , scale );
	}

	/// <summary>
	/// 更新
	/// </summary>
	private void UpdateFxHit( float dt ){
		if( fxHitAvoidTimer > 0 )
			fxHitAvoidTimer -= dt;
	}

	#endregion

	#region 撞击逻辑
	void OnCollisionEnter( Collision coll )
	{
		// Score and effect strength both come from the impulse: an impulse of 10 gives 1000 points
		// and magnitude 0.5, and 20 or more saturates the magnitude at 1.
		int deltaScore = Mathf.CeilToInt( coll.impulse.magnitude * 100f );

		float mag = Mathf.Clamp01(deltaScore / 2000.0f);

		var impulse = coll.impulse;
		impulse.y = 0f;

		// 如果是车
		if( coll.rigidbody != null && coll.rigidbody.gameObject.layer == LayerMask.NameToLayer("car") )
		{
			var targetCar = coll.rigidbody.GetComponent<CarBase>();
			OnHitCar(targetCar);
			
			// Scoring needs this car to be rushing and to strike the other car's body collider
			// with its own head collider; any other contact only plays the plain hit sound.
			if( this.Rushing && coll.collider.gameObject.tag == "car_body" && coll.contacts[0].thisCollider.tag == "car_head" )
			{
				if( coll.impulse.magnitude > 0.5f )
				{
					// 对面是弱车就爽飞，主要考虑尺寸和速度

					// 飞起来！
					coll.rigidbody.AddForce( impulse * 320 );
					coll.rigidbody.AddTorque( new Vector3( 0f , ((Random.value>0.5f)?-1:1) * mag * 800 , 0f ) );
					
					// 自己反震
					rbd.AddForce( -impulse * 160 );
					rbd.AddTorque( new Vector3( 0f , ((Random.value>0.5f)?-1:1) * mag * (Rushing?500:300) , 0f ) );

					// 车辆爽飞条件：
					//	1. 车大了，身高*（1 + 冲锋时间）/ 对方身高 / (1+冲撞时间）
					float size = transform.localScale.y / targetCar.transform.localScale.y;
					float bonusForRushingTime = Mathf.Clamp01(RushingTime / 2.8f);// 越久越容易飞起来
					float bonusForBigSize = Mathf.Clamp01(size-1.0f);// 大小比例越大越容易飞起来
					// E.g. after 1.4 s of rushing against an equal-sized car the bonus is 0.5, so
					// the required magnitude drops from 0.85 to 0.6; the size > 0.9 check keeps a
					// much smaller car from launching a larger one.
					float minMagToFly = 0.85f - bonusForRushingTime * 0.5f - bonusForBigSize * 0.35f;

					if( mag >= minMagToFly && size > 0.9f/* 自己没对方超级大只的情况才不会随便飞起来 */)
					{
						OnHitCarToFly( targetCar );
						// A launch multiplies the points by a random factor from 1.5 to 2 and adds
						// 1000.
						deltaScore = Mathf.FloorToInt(deltaScore * Random.Range( 1.5f , 2f )) + 1000;

						XAudioCenter.Current.PlayFxSound("snd_fly_" + targetCar.Driver, 0f, 3f);
					}

					AddScore(deltaScore);
					OnGetScore(deltaScore);

					// 碰撞的冲量大于1000，就可以产生奖励星星，得分和冲量成正比可以搞笑那些降低分数的办法
					OnSpawnSpars( coll.contacts[0].point , mag , deltaScore );				

					XSimpleShaker.Shake( "main" , 0.3f , MIN_MAG_FOR_FX_HIT * mag );
					XAudioCenter.Current.PlayFxSound("snd_hitScore", 0f, mag );

				
				}else{
					XAudioCenter.Current.PlayFxSound("snd_hitNormal", 0f, Mathf.Clamp(mag, 0f, 0.5f));
				}
				
			}else{
				XAudioCenter.Current.PlayFxSound("snd_hitNormal", 0f, Mathf.Clamp(mag, 0f, 0.5f));
			}
		}
		else
		{
			XAudioCenter.Current.PlayFxSound("snd_hitNormal", 0f, Mathf.Clamp(mag, 0f, 0.5f));
		}


		// A very strong hit ends the rush outright; any other collision only uses up one of the
		// rush counter's charges.
		if( mag > 0.8f )
			ForceStopRushing();

		StopRushing();
		// 失去控制
		TriggerHitTimer();
		if( coll.rigidbody != null )
		{
			var otherCar = coll.rigidbody.GetComponent<CarBase>();
			if( otherCar != null )
				otherCar.TriggerHitTimer();
		}
		OnHit( coll );
		OnShowHitFx( coll.contacts[0].point , mag );
	}

	/// <summary>
	/// 撞车到起飞的事件
	/// </summary>
	private void OnHitCarToFly( CarBase car )
	{
		var to = car.transform.position;
		// The landing point mirrors the target's position through the world origin on the ground
		// plane and is pulled in by 12 percent when further than 4.5 away, e.g. (6, y, 8) lands at
		// (-5.28, 0, -7.04).
		to.x *= -1;to.y = 0;to.z *= -1;
		if( to.magnitude > 4.5f )
			to *= 0.88f;
		
		car.HitToFly( to );
	}

	/// <summary>
	/// 撞到天上指定点再落下去
	/// </summary>
	/// <param name="to">To.終點</param>
	private void HitToFly( Vector3 to )
	{
		// 直接劫持物理体控制权，防止飞行过程中不受控被撞
		var t = this.transform;
		
		// 飞起来你滚动，爽飞的效果
		Vector3[] spins =  new[]{
			new Vector3( 0f , 0.5f , 1f )
			,new Vector3( 0.35f , 0.4f , 0.9f ).normalized
			,new Vector3( 0.8f , 0 , 0.3f )
		};
		Vector3 speed = spins[Random.Range(0, spins.Length)].normalized * 900;
		Vector3 rot = t.localEulerAngles;

		// Logic stops without completing tweens, and earlier tweens on the body are killed, so the
		// new flight sequence alone moves the kinematic car.
		KillCarLogic( false );
		
		rbd.DOKill(false);
		Sequence seq = DOTween.Sequence();
		// Targeting the rigidbody ties the sequence to the DOComplete and DOKill calls on rbd, so
		// KillCarLogic can end a flight early.
		seq.SetTarget(rbd);
		// First comes a 2.5 s jump 10 units high, tumbling at an Euler rate of 900 degrees per
		// second along one of three preset directions. Two small hops over 0.6 s follow while the
		// car turns upright in 0.4 s, and the logic is then restored.
		seq.Append(
			t.DOJump( to , 10 , 1 , 2.5f ).SetEase(Ease.Linear).OnUpdate(()=>{
				rot += speed * Time.deltaTime;
				t.localEulerAngles = rot;
			})
		);
		seq.Append(
			t.DOJump( to , 1.8f , 2 , 0.6f ).SetEase(Ease.Linear)
		);
		seq.Join(
			t.DORotate( new Vector3(0f,0f,0f) , 0.4f ).SetEase(Ease.OutSine)	
		);
		seq.AppendInterval(0.01f);
		seq.AppendCallback(()=>{
			RecoveryCarLogic();
		});
		
	}


	/// <summary>
	/// 每个物理update
	/// </summary>
	void FixedUpdate()
	{
		// On each physics step, speed above the rated value decays by 4 percent before the hard
		// cap of MAX_SPEED applies.
		if( rbd.velocity.magnitude > config.SpeedNormal )
			rbd.velocity *= 0.96f;

		LimitSpeed();
	}

	/// <summary>
	/// 限速的逻辑
	/// </summary>
	private void LimitSpeed()
	{
		if( rbd.velocity.magnitude > MAX_SPEED )
		{
			rbd.velocity = MAX_SPEED*rbd.velocity.normalized;
		}
	}
	#endregion
}

/// <summary>
/// Per-car physical settings edited in the inspector and read by CarBase: rated and rush speed,
/// turn rate, acceleration, power sockets, regeneration rate and slide time.
/// </summary>
[System.Serializable]
public class CarData
{
	[SerializeField]
	[Range(5f,20f)]
	[Tooltip("额定速度，就是正常自动加速到的速度限制值")]
	private float speed = 11.5f;

	[SerializeField]
	[Range(15f,30f)]
	[Tooltip("冲刺速度")]
	private float speedRush = 25f;

	/// <summary>
	/// 额定速度
	/// </summary>
	public float SpeedNormal{
		get{return speed;}
	}

	/// <summary>
	/// 冲刺速度
	/// </summary>
	public float SpeedRush{
		get{ return speedRush; }
	}

	[SerializeField]
	[Range(1.5f,4.5f)]
	[Tooltip("转向控制速度")]
	private float turnSpeed = 2.8f;

	public float TurnSpeed{
		get{ return turnSpeed;}
	}

	[SerializeField]
	[Tooltip("启动加速度，影响加速快慢")]
	[Range(500f, 4000f)]
	private float acceleration = 2500f;

	public float Acceleration{
		get{ return acceleration; }
	}

	[SerializeField]
	[Range(1, 5)]
	[Tooltip("有多少个能量格，没冲刺一次会消耗一个能量格")]
	private int powerSocket = 3;

	public int PowerSocket{
		get{ return powerSocket; }
	}

	[SerializeField]
	[Range( 0.25f , 2.5f )]
	[Tooltip("能量恢复速度，每秒钟恢复多少格")]

	private float powerSpeed = 0.5f;

	public float PowerSpeed{
		get{ return powerSpeed; }
	}


	[SerializeField]
	[Range( 0.1f , 0.6f )]
	[Tooltip("撞击的时候会一定时间内车有点滑滑的感觉，就是这个时间")]
	
	private float lostTime = 0.25f;
	public float LostControlTime{
		get{ return lostTime; }
	}
	
}
