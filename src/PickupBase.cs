/*
 * Base for collectible pickups. Each enabled instance registers itself in a shared static list and
 * grows in with a staged scale animation. It only becomes collectable a quarter second in. A car
 * entering or staying in its trigger claims it once: the pick particle replays in the car's
 * colour, the subclass OnPicked hook runs, and a shrink animation ends by returning the object to
 * the pool. All tweens use this component as their target, so DOTween.Kill(this) stops every one
 * of them at once.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 游戏中会出现的拾取物
/// </summary>
public abstract class PickupBase : MonoBehaviour {

    // 内部数据
    // ------------------------------------------------

    static List<PickupBase> currents = new List<PickupBase>();
    /// <summary>
    /// Returns a copy, so callers such as the spawner can iterate while pickups enable or disable
    /// and change the list.
    /// </summary>
    public static PickupBase[] Currents {
        get {
            return currents.ToArray();
        }
    }



    // 内部行为
    // ------------------------------------------------

    void OnDisable() {
        // Unregisters on disable so Currents only lists active pickups, which the spawner relies
        // on for its spacing check.
        if (currents.Contains(this)) {
            currents.Remove(this);
        }
    }



    // 外部行为和数据
    // ------------------------------------------------

    // 主体Holder
    [SerializeField]
    [Tooltip("拾取物的主体容器，用来做啫哩抖动的循环动画效果")]
    private Transform mainHolder;

    // 光晕Holder
    [SerializeField]
    [Tooltip("拾取物的光环主题容器，用来做魔法阵的旋转效果")]
    private Transform haloHolder;

    // Halo动画
    private float haloAngleY;

    /// <summary>
    /// 拾取时候的粒子，在拾取时候自动播放
    /// </summary>
    [SerializeField]
    [Tooltip("这个是在被拾取到的时候自动重新播放的粒子，注意不要开启loop")]
    private ParticleSystem pickParticle;


    /// <summary>
    /// Runs on every enable, including reuse from the pool, so all per-use state is reset here
    /// before the show animation starts. Leftover tweens are killed without completing, and both
    /// holders start at zero scale.
    /// </summary>
    void OnEnable() {
        if (!currents.Contains(this)) {
            currents.Add(this);
        }
        preparing = true;
        alreadyPicked = false;
        DOTween.Kill(this, false);
        mainHolder.localScale = new Vector3(0, 0, 0);
        haloHolder.localScale = new Vector3(0, 0, 0);
        if (pickParticle != null) {
            pickParticle.Stop();
            pickParticle.time = 0;
            pickParticle.loop = false;
        }
        // OnSetup runs after the reset and before the show animation, so subclasses see a fresh
        // instance.
        this.OnSetup();
        this.PlayShowAnim();
    }


    /// <summary>
    /// Timeline: the halo grows at 0s, the body at 0.15s, the pickup becomes collectable at 0.25s,
    /// and the endless jelly squash loop starts at 0.5s. Tweens created inside the callbacks also
    /// target this, so later kills reach them too.
    /// </summary>
    void PlayShowAnim() {
        Sequence seq = DOTween.Sequence();
        seq.SetTarget(this);
        seq.AppendCallback(() => {
            haloHolder.DOScale(1, 0.6f)
                      .SetEase(Ease.OutElastic, 0.8f, 0.25f)
                      .SetTarget(this);
        });
        seq.AppendInterval(0.15f);
        seq.AppendCallback(() => {
            mainHolder.DOScale(1, 0.3f)
                      .SetEase(Ease.OutBack)
                      .SetTarget(this);
        });
        seq.AppendInterval(0.1f);
        seq.AppendCallback(() => {
            // 可以被拾取
            preparing = false;
        });
        seq.AppendInterval(0.25f);
        seq.AppendCallback(() => {
            Sequence s = DOTween.Sequence();
            s.SetTarget(this);
            s.Append(mainHolder.DOScale(new Vector3(0.8f, 1.4f, 0.8f), 0.25f).SetEase(Ease.OutSine));
            s.Append(mainHolder.DOScale(new Vector3(1, 1, 1), 0.75f).SetEase(Ease.OutElastic, 1.5f, 0.15f));
            // One loop lasts 0.25 + 0.75 = 1 second, so 999 loops cover roughly 16 minutes.
            s.SetLoops(999);
        });
    }

    // 准备中，准备好之后才可以吸收
    private bool preparing = true;

    // 是否已经拾取过了
    private bool alreadyPicked;


    /// <summary>
    /// 游戏过程中持续的动画
    /// </summary>
    void UpdateAnim(float dt) {

        // 120 degrees per second, one full turn every 3 seconds.
        haloAngleY += 120 * dt;
        haloHolder.localEulerAngles = new Vector3(0, haloAngleY, 0);

    }


    void Update() {
        UpdateAnim(Time.deltaTime);
    }

    /// <summary>
    /// 是否可以被拾取
    /// </summary>
    protected bool Pickable {
        get {
            return !preparing && !alreadyPicked;
        }
    }


    void OnTriggerEnter(Collider other) {
        // Forwarded so the first contact and every later frame inside the trigger share one check.
        // A car already inside when preparing ends still collects on its next stay.
        this.OnTriggerStay(other);
    }


    void OnTriggerStay(Collider other) {

        // 处理拾取的逻辑
        if (!this.Pickable) {
            return;
        }
        // Searches parents, so any child collider of a car counts.
        var car = other.GetComponentInParent<CarBase>();
        if (car == null) {
            return;
        }

        // Set before any effects, so further trigger calls this frame or later fail the Pickable
        // check and the pickup is claimed only once.
        alreadyPicked = true;

        if (pickParticle != null) {
            pickParticle.Stop();
            pickParticle.time = 0;
            pickParticle.startColor = car.CarColor;     // 同步颜色
            pickParticle.Play();
        }

        this.PlayHideAnim();

        this.OnPicked(car);

    }


    void PlayHideAnim() {
        // Kills the show and jelly tweens first so they stop driving the scales during the shrink.
        DOTween.Kill(this, false);
        Sequence seq = DOTween.Sequence();
        seq.SetTarget(this);
        seq.Append(haloHolder.DOScale(0, 0.8f).SetEase(Ease.InElastic, 0.8f, 0.25f));
        seq.Join(mainHolder.DOScale(0, 0.25f).SetEase(Ease.OutSine));
        // The wait matches the particle's duration, or 1.2 seconds without a particle. After the
        // 0.8 second halo shrink that gives, for example, 0.8 + 1.2 = 2 seconds before pooling.
        seq.AppendInterval(pickParticle != null ? pickParticle.duration : 1.2f);
        seq.AppendCallback(this.DestroyToPool);
    }

    void DestroyToPool() {
        XGameObjectPool.Current.DestroyToPool(this.gameObject);
    }

    /// <summary>
    /// Hooks for subclasses: OnSetup runs on each enable, and OnPicked runs once when a car claims
    /// the pickup.
    /// </summary>
    protected virtual void OnSetup() { }
    protected virtual void OnPicked(CarBase car) { }

}
