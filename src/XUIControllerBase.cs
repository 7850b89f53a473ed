/*
 * Base for menus that open and close through DOTween sequences built by subclasses. It tracks
 * whether the menu is open and whether its open animation has finished. Open and Close each kill
 * earlier tweens targeted at this component and build a sequence that ignores Time.timeScale, with
 * an optional delay. The subclass appends its animation, and the sequence's end callback updates
 * state and the input-blocking CanvasGroup. LockInput lets subclasses refuse clicks until opening
 * completes, and for a short time after each accepted click.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// UI组件的基类
/// 可以调用Open/Close.
/// </summary>
public abstract class XUIControllerBase : MonoBehaviour
{
    //自动开启
    [SerializeField]
    [Tooltip("勾上的时候菜单会自动调用Open")]
    bool autoOpen;

    [SerializeField]
    [Tooltip("自动调用Open的延时")]
    [Range(0, 10)]
    float autoOpenDelay;

    //用来处理点击穿透，防止点到底层菜单
    [SerializeField, Space]
    [Tooltip("used for input mask.\n用来处理点击穿透，防止点到底层菜单")]
    protected CanvasGroup mask;

    //这个菜单是不是显示的
    bool opened = false;

    //菜单打开动画是否已经播放完成
    bool completeOpened = false;

    //当前正在播放动画了 快速点击可能会导致人为变快
    //这个事开关 开了之后会有延时，不怎么影响用户体验
    bool lockInput = false;


    // 开启菜单
    public float Open(float delay = 0)
    {
        // stop all the anim
        this.DOKill();

        // Setup also calls OnSetup, so subclass setup runs again on every Open and must be
        // repeatable.
        Setup();

        opened = true;
        completeOpened = false;

        // 阻塞
        if (mask != null)
        {
            mask.blocksRaycasts = true;
            mask.interactable = true;
        }

        //开启动画序列
        Sequence seq = DOTween.Sequence();
        seq.SetTarget(this).SetUpdate(true);
        if (delay > 0)
        {
            seq.AppendInterval(delay); //等待延时
        }
        OnPlayOpenAnim(seq); //播放动画
        seq.AppendCallback(() =>
        {
            completeOpened = true;
        });
        // Duration(true) includes the delay and the subclass animation: a 0.3 s open animation
        // with delay 0.2 returns 0.5.
        return seq.Duration(true);
    }

    /// <summary>
    /// 关闭菜单
    /// </summary>
    public float Close(float delay = 0.5f)
    {
        // stop all the anim
        this.DOKill();

        // opened stays true and the mask keeps blocking until the close sequence finishes. An Open
        // or Close called before then kills this sequence, so its callback never runs.
        completeOpened = false;

        Sequence seq = DOTween.Sequence();
        seq.SetTarget(this).SetUpdate(true);
        if (delay > 0)
        {
            seq.AppendInterval(delay);//等待延时
        }
        OnPlayCloseAnim(seq); //播放动画
        seq.AppendCallback(() =>
        {
            opened = false;

            // 阻塞
            if (mask != null)
            {
                mask.blocksRaycasts = false;
                mask.interactable = false;
            }
        });

        return seq.Duration(true);
    }

    //////////////////////////////////////////////////////////////////////////////////////////////

    /// <summary>
    /// 查询当前UI菜单是否已经打开了
    /// </summary>
    /// <returns></returns>
    public bool Opened { get { return opened; } }

    /// <summary>
    /// 用于初始化
    /// </summary>
    protected virtual void Start()
    {
        Setup();
        if (autoOpen)
        {
            Open(autoOpenDelay);
        }
    }

    /// <summary>
    /// 初始化组件
    /// </summary>
    protected virtual void OnSetup()
    {

    }

    /// <summary>
    /// 播放开启面板的动画
    /// </summary>
    /// <param name="seq"></param>
    protected virtual void OnPlayOpenAnim(Sequence seq)
    {

    }

    /// <summary>
    /// 播放关闭面板的动画
    /// </summary>
    /// <param name="seq"></param>
    protected virtual void OnPlayCloseAnim(Sequence seq)
    {

    }

    /// <summary>
    /// 用于锁定相应点击操作的处理
    /// </summary>
    /// <param name="lt">锁定的时间</param>
    /// <returns>如果返回true的话，那么拒绝响应点击事件</returns>
    protected bool LockInput(float lt = 0.5f)
    {
        // 如果当前还没有播放完成，那么直接屏蔽输入
        if (!completeOpened)
        {
            // Clicks are rejected while opening is in progress and also during closing, since
            // Close clears completeOpened at once.
            return true;
        }
        // 如果已经在锁定输入来了，那么也直接拒绝输入
        if (lockInput)
        {
            return true;
        }
        // 上锁一段时间
        lockInput = true;
        if (IsInvoking("WillResetLock"))
        {
            CancelInvoke("WillResetLock");
        }
        // WillResetLock is invoked by name, so renaming the method breaks the unlock.
        Invoke("WillResetLock", lt);

        return false;
    }

    void WillResetLock()
    {
        lockInput = false;
    }

    void Setup()
    {
        opened = false;
        completeOpened = false;

        // 阻塞
        if (mask != null)
        {
            mask.blocksRaycasts = false;
            mask.interactable = false;
        }
        OnSetup();
    }
}
