/*
 * Score pickup. On collection it plays a sound and rolls a score around the configured base. It
 * adds that score to the car at once and bursts it out as crystals of up to 500 points each, which
 * fly toward that car.
 */
using UnityEngine;

/// <summary>
/// 加分类型的道具
/// </summary>
public class PickupBonus : PickupBase {

    /// <summary>
    /// 得分道具
    /// </summary>
    [SerializeField]
    [Space]
    [Tooltip("用来表示得分的晶石prefab")]
    private Spar sparPrefab;

    /// <summary>
    /// 单次道具增加的得分
    /// </summary>
    [Space]
    [SerializeField]
    [Range(2000, 10000)]
    private int score = 5000;

    [Tooltip("在score的基础上加上上下这个值的随机浮动")]
    [SerializeField]
    [Range(0, 1000)]
    private int scoreVar = 500;

    protected override void OnSetup() {
    }

    protected override void OnPicked(CarBase car) {

        XAudioCenter.Current.PlayFxSound("snd_pickBonus", 0, 2);    // 功力强劲的音效啊

        // Integer Random.Range excludes the upper bound, so with 5000 and 500 the result lies in
        // 4500..5499.
        int ds = score + Random.Range(-scoreVar, scoreVar);
        // 得分，根据得分生成得分动画道
        this.SpawnSpars(car, ds);
        car.AddScore(ds);

    }


    void SpawnSpars(CarBase target, int ds) {

        var position = this.transform.position + new Vector3(0, 0.5f, 0);
        // Splits the score into 500-point chunks plus a remainder: 5230 yields ten spars of 500
        // and one of 230. A score of zero or less spawns none.
        while (ds > 0) {
            int sparScore = ds >= 500 ? 500 : ds;
            ds -= 500;
            var go = XGameObjectPool.Current.GrabFromPool(sparPrefab.gameObject, position, Quaternion.identity);
            Spar spar = go.GetComponent<Spar>();
            spar.Owner = target;
            spar.Score = sparScore;
            spar.Bump();
        }

    }

}
