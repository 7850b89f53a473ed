/*
 * Static helpers that play short fire-and-forget DOTween sequences on a RectTransform for button
 * feedback. Each sequence ignores Time.timeScale and each helper returns a duration. Two Tweener
 * extensions apply preset elastic eases.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// UI特效
/// </summary>
public class XUITools
{
    /// <summary>
    /// 按钮点击动画，回弹效果
    /// </summary>
    /// <returns>动画时间</returns>
    public static float Fx_buttonTap_offset(RectTransform target, Vector2 offset)
    {
        Sequence seq = DOTween.Sequence();
        seq.SetUpdate(true);
        seq.Append(target.DOAnchorPos(offset, 0.01f).SetEase(Ease.OutBack));
        seq.AppendInterval(0.2f);
        // The target returns to anchored position (0, 0) rather than its starting one, so it is
        // expected to rest at zero. The returned 0.5 is a fixed value.
        seq.Append(target.DOAnchorPos(new Vector2(0, 0), 0.2f).SetEase(Ease.OutElastic, 0.5f, 0.1f));
        return 0.5f;
    }

    /// <summary>
    /// 按钮点击动画，回弹效果
    /// </summary>
    /// <returns>动画时间</returns>
    public static float Fx_buttonTap_scale(RectTransform target, float scale = 1.15f)
    {
        return Fx_buttonTap_scale(target, new Vector2(scale, scale));
    }

    /// <summary>
    /// 按钮点击动画，回弹效果
    /// </summary>
    /// <returns>动画时间</returns>
    public static float Fx_buttonTap_scale(RectTransform target, Vector2 scale)
    {
        Sequence seq = DOTween.Sequence();
        seq.SetUpdate(true);
        seq.Append(target.DOScale(new Vector3(scale.x, scale.y, 1), 0.05f).SetEase(Ease.OutElastic));
        seq.AppendInterval(0.2f);
        // The target ends at scale 1 on all axes regardless of its starting scale.
        seq.Append(target.DOScale(new Vector3(1, 1, 1), 0.2f).SetEase(Ease.OutElastic));
        return 0.5f;
    }

    /// <summary>
    /// 用于收垃圾特效
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    public static float Fx_buttonTap_scaleGel(RectTransform target, float scale = 1.15f, float time = 0.8f)
    {
        time = time > 0 ? time : 0.8f;
        // Width shrinks as height grows: scale 1.25 gives x 0.8 and y 1.25, the same pair used
        // when scale is not positive.
        float xScale = scale > 0 ? 1 / scale : 0.8f;
        float yScale = scale > 0 ? scale : 1.25f;
        Sequence seq = DOTween.Sequence();
        seq.SetUpdate(true);
        // The two phases take 25% and 75% of time, so the returned time equals the sequence
        // length: with 0.8 that is 0.2 + 0.6.
        seq.Append(target.DOScale(new Vector3(xScale, yScale, 1), 0.25f * time).SetEase(Ease.OutSine));
        seq.Append(target.DOScale(new Vector3(1, 1, 1), 0.75f * time).SetEase(Ease.OutElastic, 1.5f, 0.15f));
        return time;
    }
}

/// <summary>
/// DoTweening 的扩展
/// </summary>
public static class XDotweenExt
{
    /// <summary>
    /// 加粗Tweener的入场动画
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    public static Tweener XEaseElasticAIn(this Tweener target)
    {
        // Applies an elastic ease with amplitude 0.2 and period 0.5.
        return target.SetEase(Ease.InElastic, 0.2f, 0.5f);
    }

    /// <summary>
    /// 加粗Tweener的入场动画
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    public static Tweener XEaseElasticAOut(this Tweener target)
    {
        return target.SetEase(Ease.OutElastic, 0.2f, 0.5f);
    }
}
