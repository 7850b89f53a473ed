/*
 * Holds the tunable difficulty and strategy parameters of an AI car as inspector-editable
 * serialized fields, exposed through read-only properties. CarAI scales these values into
 * per-frame probabilities and alignment thresholds, and reads the three timers to decide when to
 * switch target. SetPresetDifficulty overwrites only the four difficulty fields, so the strategy
 * fields and timers keep whatever values they already had.
 */
using System;
using UnityEngine;

[Serializable]
public class AIData
{

	public enum AIDifficulty
	{
		easy		//简单
		,normal		//普通
		,hard		//困难
		,crazy		//超级难
	}

	/// <summary>
	/// 预设难度等级
	/// 注意：只使用默认值情况还可，如果配置过再调用这个方法恐怕不会成功...
	/// </summary>
	public void SetPresetDifficulty( AIDifficulty diff )
	{
		// An enum value outside the four named cases matches no branch and leaves every field
		// unchanged.
		switch( diff )
		{
		case AIDifficulty.easy:
			rateTurning = 0.12f;
			thresholdMustRush = 0.45f;
			thresholdTryRush = 0.38f;
			rateRush = 0.25f;
			break;
		case AIDifficulty.normal:
			rateTurning = 0.28f;
			thresholdMustRush = 0.65f;
			thresholdTryRush = 0.55f;
			rateRush = 0.35f;
			break;
		case AIDifficulty.hard:
			rateTurning = 0.45f;
			thresholdMustRush = 0.95f;
			thresholdTryRush = 0.75f;
			rateRush = 0.5f;
			break;
		case AIDifficulty.crazy:
			rateTurning = 0.75f;
			thresholdMustRush = 0.99f;
			thresholdTryRush = 0.95f;
			rateRush = 0.80f;
			break;
		}
	}

	/// <summary>
	/// Range attributes only limit inspector editing and nothing in code clamps these fields,
	/// though every preset value stays inside its range.
	/// </summary>
	[SerializeField]
	[Header("-----下面参数用来调整ai的难度-----")]
	[Tooltip("转向密度，值越大，追踪目标越紧")]
	[Range(0.1f,1f)]
	private float rateTurning = 0.2f;

	/// <summary>
	/// CarAI compares 0.96 times this value with the dot product of its forward axis and the
	/// direction to its target, so a value of 0.65 rushes once alignment exceeds 0.624.
	/// </summary>
	[SerializeField]
	[Range(0.25f,1f)]
	[Tooltip("绝对开启冲撞的角度阀值，值越大，表示需要更加对准才能开启冲撞")]
	private float thresholdMustRush= 0.45f;

	[Tooltip("一定瞄准范围下开启冲撞的角度阀值，值越大，表示需要更加对准才能开启冲撞，最好比上一个值小")]
	[SerializeField]
	[Range(0.25f,1f)]
	private float thresholdTryRush= 0.38f;

	/// <summary>
	/// CarAI turns this into a per-frame chance of 0.035 or 0.025 times the value, e.g. 0.35 gives
	/// about 1.2 percent per frame.
	/// </summary>
	[Tooltip("转向密度，值越大，藏尸冲撞目标的概率也越大")]
	[SerializeField]
	[Range(0.1f,1f)]
	private float rateRush = 0.32f;

	[Tooltip("追踪容易撞到目标的时候位置和朝向的权重，0表示角度全中最大，1表示位置权重最大")]
	[Header("-----下面参数用来调整ai的策略-----")]
	[Range(0f,1f)]
	[SerializeField]
	[Space]
	private float biasAngleAndPos = 0.4f;

	[Tooltip("怎么样认为哪个算高分对象，值越小对高分越敏感")]
	[SerializeField]
	[Range(0.1f,0.8f)]
	private float biasHighScore = 0.333f;

	[Range(2.5f,12.5f)]
	[SerializeField]
	[Tooltip("使劲追踪同一辆车的最长时间")]
	private float chaseTime = 5.5f;

	[Range(2.5f,14.5f)]
	[SerializeField]
	[Tooltip("能忍受的最长时间无法得分，超过则换目标")]
	private float noScoreTime = 7.5f;

	[Tooltip("每多长时间会看看要不要追踪那些高分的对手")]
	[SerializeField]
	[Range(2.5f,17.5f)]
	private float highScoreTime = 8.5f;
	

	/// <summary>
	/// 转向密度，值越大，追踪目标越紧
	/// </summary>
	public float RateTurning
	{
		get{ return rateTurning; }
	}

	/// <summary>
	/// 角度阀值（计算临界，值越小越容易撞）
	/// </summary>
	public float ThresholdMustRush
	{
		get{ return thresholdMustRush;}
	}
	
	/// <summary>
	/// 角度阀值（计算临界，值越小越容易撞）
	/// </summary>
	public float ThresholdTryRush
	{
		get{ return thresholdTryRush; }
	}

	/// <summary>
	/// 冲撞概率，没概率的也会撞一下的（计算概率，值越大越容易撞）
	/// </summary>
	public float RateRush
	{
		get{ return rateRush; }
	}

	/// <summary>
	/// 位置和角度的权重
	/// </summary>
	public float BiasAngleAndPos
	{
		get{ return biasAngleAndPos; }
	}

	/// <summary>
	/// 怎么样认为哪个算高分对象
	/// </summary>
	public float BiasHighScore
	{
		get{ return biasHighScore; }
	}

	/// <summary>
	/// 对每一辆车的最大专心追踪时间，时间越长控制可能越稳定，所以不应该太常换目标
	/// </summary>
	/// <value>The chase time.</value>
	public float ChaseTime{
		get{ return chaseTime; }
	}

	/// <summary>
	/// 无法得分时的最长去撞其它车的时间，超过这个时间会故意放弃去撞车
	/// </summary>
	/// <value>The no score time.</value>
	public float NoScoreTime{
		get{ return noScoreTime; }
	}

	/// <summary>
	/// 每次追踪多久会尝试追踪高分的对手，哪怕不是自己近旁
	/// </summary>
	/// <value>The high score time.</value>
	public float HighScoreTime{
		get{ return highScoreTime; }
	}
}
