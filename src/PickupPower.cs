/*
 * Boost pickup. It fills the car's power and starts a rush. For the configured time it then
 * refills power every frame and restarts the rush whenever it stops. A pooled effect stays
 * parented to the car until the time ends.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// 获得这个道具的时候，会让小车进入无限加速状态
/// </summary>
public class PickupPower : PickupBase {

    /// <summary>
    /// 用来展示拾取之后的动画效果的粒子prefab
    /// </summary>
    [SerializeField]
    private GameObject powerFx_prefab;

    /// <summary>
    /// 加速无限加速增加的持续时间总共是多少
    /// </summary>
    [Tooltip("这个是无限加速的时间")]
    [Space]
    [SerializeField]
    [Range(2.5f, 12.5f)]
    private float time = 5.5f;

    protected override void OnSetup() {
    }

    protected override void OnPicked(CarBase car) {

        XAudioCenter.Current.PlayFxSound("snd_pickPower", 0, 2);    // 功力强劲的音效啊

        car.FillPower();
        car.StartRushing();
        // Completes, with callbacks, any earlier power sequence targeting this car, so that
        // sequence's effect is returned to the pool before a new one is attached.
        car.DOComplete(true);
        var fx = XGameObjectPool.Current.GrabFromPool(powerFx_prefab, new Vector3(), Quaternion.identity);
        fx.SetActive(true);
        fx.transform.SetParent(car.transform, false);
        fx.transform.localScale = new Vector3(1, 1, 1);

        // 这个计时用来重复开始冲刺
        float avoidTimer = 0;
        // 展示点东西
        Sequence seq = DOTween.Sequence();
        seq.SetTarget(car);
        // OnUpdate is attached to the whole sequence, so it runs on each frame of the interval.
        seq.AppendInterval(time).OnUpdate(() => {

            car.FillPower();
            if (!car.Rushing) {
                // 持续冲刺
                if (avoidTimer < 0.035f) {
                    avoidTimer += Time.deltaTime;
                } else {
                    car.StartRushing();
                    avoidTimer = 0;
                }
            }

        });
        seq.AppendCallback(() => {
            XGameObjectPool.Current.DestroyToPool(fx);
        });

    }

}
