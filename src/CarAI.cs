/*
 * Drives a computer-controlled car by picking a target from the shared car list, then steering and
 * rushing toward it each frame. OnUpdate refreshes the score label and power bar, then runs
 * UpdateAI, which first calls UpdateFindTarget to keep or replace the target using three timers:
 * chase, no-score (reset by OnGetScore) and high-score check. Hitting the current target resets
 * the chase timer, so contact prolongs the pursuit. All control goes through the inherited Turning
 * state and StartRushing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// 车AI，控制自动追踪车等等的逻辑
/// </summary>
public class CarAI : CarBase
{
	private CarBase target = null;
	private float targetChaseTimer = 0;
	private float noScoreTimer = 0;
	private float highScoreTimer = 0;
	
	[SerializeField] private Text scoreLabel;
	[SerializeField] private RectTransform powerBar;

	[Space]
	[SerializeField]
	[Tooltip ("用来配置ai参数，运行时只读")]
	private AIData aiConfig = new AIData();

	/// <summary>
	/// 每次开始的时候调用
	/// </summary>
	override protected void OnStart()
	{

	}

	/// <summary>
	/// 每次刷新的时候调用
	/// </summary>
	override protected void OnUpdate(float dt)
	{
		UpdateUI();
		UpdateAI(dt);
	}

	/// <summary>
	/// 每当获取到得分的时候调用
	/// </summary>
	/// <param name="ds">获得的分值</param>
	override protected void OnGetScore(int ds)
	{
		noScoreTimer = 0;
	}

	/// <summary>
	/// 撞击到别的车的时候调用
	/// </summary>
	/// <param name="car">车辆脚本实例，如果这个是用来生成这个车的故意无视即可</param>
	override protected void OnHitCar(CarBase car)
	{
		if( car == target )
			targetChaseTimer = 0;
	}

	/// <summary>
	/// ai参数，只读属性
	/// </summary>
	public AIData AIConfig
	{
		get{ return aiConfig; }
	}

	/// <summary>
	/// 更新自动驾驶
	/// </summary>
	private void UpdateAI(float dt)
	{
		UpdateFindTarget(dt);

		// 没找到目标就直接开走。。
		if( target == null)
			return;

		// 计算放线，确定偏离度
		var carTrans = target.transform;
		var meTrans = transform;

		var vecMe2Target = carTrans.position - meTrans.position;
		// 给点随机因子，搞得好像没那么刻板似的
		float offset = Vector3.Dot( vecMe2Target.normalized + target.transform.right * UnityEngine.Random.Range(-.08f,+.08f), meTrans.forward );
		float bias = Vector3.Dot(vecMe2Target.normalized, meTrans.right);

		// Turning happens only by chance when misaligned: with RateTurning 0.28 the per-frame
		// probability is 0.042, so on other frames the else branch runs and the car drives
		// straight.
		if( offset < 0.85f && UnityEngine.Random.value < 0.15f * aiConfig.RateTurning )
		{
			// 太偏了，稍微修一下
			Turning = (bias > 0) ? TurningState.right : TurningState.left;
		}
		else
		{
			Turning = TurningState.mid;
			// 足够对准了，尝试冲撞
			if( offset > 0.96f *  aiConfig.ThresholdMustRush )
			{
				StartRushing();
			}
			else if( offset > 0.9f * aiConfig.ThresholdTryRush && UnityEngine.Random.value < 0.035f * aiConfig.RateRush )
			{
				StartRushing();
			}
			else
			{
				if( PowerProgress >= 1f && UnityEngine.Random.value < 0.025f * aiConfig.RateRush )
				{
					StartRushing();
				}
			}

		}
	}

	/// <summary>
	/// 根据一定的算法找找合适的追踪对象
	/// </summary>
	private void UpdateFindTarget(float dt)
	{
		var all = CarBase.Cars;

		// 没车？为什么没车？
		if( all.Length <= 0 )
			return;

		if( target == null )
			target = FindTargetRandom();
		
		// 追踪一定时间换一辆
		targetChaseTimer += dt;
		if( targetChaseTimer > aiConfig.ChaseTime )
		{
			targetChaseTimer = 0;
			target = FindTargetNearest();
		}

		// 如果太久没分了...
		noScoreTimer += dt;
		// On expiry the car switches to an easy-to-hit target and also restarts the chase timer,
		// so the nearest-car switch does not fire right after.
		if( noScoreTimer > aiConfig.NoScoreTime )
		{
			noScoreTimer = 0f;
			target = FindTargetEasyToHit();
			targetChaseTimer = 0;
		}

		// 干脆找个得分高的撞好了
		highScoreTimer += dt;
		if( highScoreTimer > aiConfig.HighScoreTime )
		{
			int minScore = 999999;
			int maxScore = -999999;
			int sumScore = 0;
			foreach( var car in all )
			{
				if( car.Score > maxScore )
					maxScore = car.Score;
				if( car.Score < minScore )
					minScore = car.Score;

				sumScore += car.Score;
			}

			sumScore /= all.Length;

			// Seeks a high scorer only when the leader sits further above the integer mean than
			// the lowest sits below it; scores 0, 100 and 800 give mean 300, and 500 > 300 passes.
			if( maxScore - sumScore > (sumScore - minScore) )
				target = FindTargetHighScore();

			// 如果发现一个现在够刺激的都没有...那就随机吧
			if( target == null )
				target = FindTargetRandom();
			else
			{
				// Whenever a target is held after this check, whether newly chosen or kept, both
				// other timers restart.
				targetChaseTimer = 0;
				noScoreTimer = 0;
			}

			highScoreTimer = 0;
		}
	}

	/// <summary>
	/// 找一个面对面或者差不多面对面的车
	/// </summary>
	/// <returns>The target easy to hit.</returns>
	private CarBase FindTargetEasyToHit()
	{
		var all = CarBase.Cars;
		float bestScore = -9999;
		CarBase finded = null;

		foreach( var car in all )
		{
			if( car == this )
				continue;

			float rate = aiConfig.BiasAngleAndPos;
			// The score blends heading agreement with forward distance; with bias 0.4, a car 10
			// units ahead facing the same way scores 0.4 + 0.6 * 10 = 6.4, so position dominates
			// as distances grow.
			float score = rate * Vector3.Dot( car.transform.forward , transform.forward ) + (1-rate) * Vector3.Dot(car.transform.position - transform.position, transform.forward);

			if( score > bestScore )
			{
				bestScore = score;
				finded = car;
			}
		}

		return finded;
	}

	/// <summary>
	/// 找一辆高分车
	/// </summary>
	/// <returns>The target high score.</returns>
	private CarBase FindTargetHighScore()
	{
		var all = CarBase.Cars;
		int avgScore = 0;
		foreach( var car in all )
			avgScore += car.Score;

		// A zero total means every score is zero, and the method then returns null so the caller
		// falls back to a random target.
		if( avgScore > 0 )
		{
			avgScore /= all.Length;
			List<CarBase> avaliable = new List<CarBase>();
			foreach( var car in all )
			{
				if( car == this || car.Score < avgScore )
					continue;
				
				// Each eligible car enters the draw ceil(1 + score / BiasHighScore / average)
				// times; score 300 against average 200 with bias 0.333 gives ceil(5.5) = 6
				// entries, so higher scores are drawn more often.
				int repeat = Mathf.CeilToInt(1f + car.Score / aiConfig.BiasHighScore / avgScore);
				for( int i = 0; i < repeat; i++ )
				{
					avaliable.Add(car);
				}
			}

			if( avaliable.Count > 0 )
			{
				return avaliable[UnityEngine.Random.Range(0, avaliable.Count)];
			}
		}


		return null;
	}

	/// <summary>
	/// 找一辆离自己最近的车撞吧
	/// </summary>
	/// <returns>The target nearest.</returns>
	private CarBase FindTargetNearest()
	{
		var all = CarBase.Cars;
		float minDist = 9999;
		CarBase finded = null;
		
		foreach( var car in all )
		{
			if( car == this )
				continue;

			float dist = (car.transform.position - this.transform.position).magnitude;
			if( dist < minDist )
			{
				minDist = dist;
				finded = car;
			}
		}

		return finded;
	}

	/// <summary>
	/// 随便抽一个
	/// </summary>
	/// <returns>The target random.</returns>
	private CarBase FindTargetRandom()
	{
		var all = CarBase.Cars;

		if( all.Length <= 0 )
			return null;

		// Any car but this one; the int overload excludes the upper bound, and this car's draw
		// goes to the last one.
		int rnd = UnityEngine.Random.Range(0, all.Length - 1 );
		if( all[rnd] == this )
			rnd = all.Length - 1;
		
		return all[rnd];

	}

	/// <summary>
	/// 更新界面
	/// </summary>
	private void UpdateUI()
	{
		if( scoreLabel != null ) 
			scoreLabel.text = Score.ToString();
		if( powerBar != null )
			powerBar.localScale = new Vector3(PowerProgress, 1f, 1f);
	}


}
