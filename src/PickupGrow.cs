/*
 * Giant pickup: doubles the collecting car's scale for the configured time, then shrinks it back,
 * with rigidbody mass set to 2 meanwhile.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 巨大化道具
/// </summary>
public class PickupGrow : PickupBase {

    /// <summary>
    /// 巨大化的时间
    /// </summary>
    [Tooltip("这个是巨大化的时间")]
    [Space]
    [SerializeField]
    [Range(5, 15)]
    private float time = 7.5f;

    protected override void OnSetup() {
    }

    protected override void OnPicked(CarBase car) {

        XAudioCenter.Current.PlayFxSound("snd_pickGrow", 0, 2);    // 功力强劲的音效啊

        // 使用DoTween来做一些事情
        car.transform.DOKill(false);
        car.GetComponent<Rigidbody>().mass = 2;         // 当变大之后，增大质量避免因为碰撞产生不合理的翻身
        Sequence seq = DOTween.Sequence();
        seq.SetTarget(car.transform);
        seq.Append(car.transform.DOScale(2, 0.5f).SetEase(Ease.OutSine));
        seq.AppendInterval(time);
        seq.Append(car.transform.DOScale(1, 0.5f).SetEase(Ease.InBack));
        seq.AppendCallback(() => {
            car.GetComponent<Rigidbody>().mass = 1;
        });

    }

}
