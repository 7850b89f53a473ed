// Part of the replacement for the DOTween library (namespace DG.Tweening), written from its callers
// in src/, not from DOTween's code: the settings chained on tweens and the shortcuts on components.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween => t.SetEase(ease, float.NaN, float.NaN);
        // overshoot is InBack/OutBack's overshoot, or the elastic eases' amplitude.
        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween => t.SetEase(ease, overshoot, float.NaN);

        public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween
        {
            t.ease = ease;
            t.easeA = amplitude;
            t.easeP = period;
            return t;
        }

        // A count (at least 1), or -1 for endless.
        public static T SetLoops<T>(this T t, int loops) where T : Tween => Set(t, x => x.loops = loops < 0 ? -1 : Math.Max(1, loops));
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
            => Set(t.SetLoops(loops), x => x.loopType = loopType);
        public static T SetRelative<T>(this T t) where T : Tween => Set(t, x => x.relative = true);
        public static T SetTarget<T>(this T t, object target) where T : Tween => Set(t, x => x.target = target);
        // Accepted only: the replacement has no time scale, so every tween runs on the frame time.
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween => t;
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween => Set(t, x => x.onUpdate = action);
        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween => Set(t, x => x.onPlay = action);

        static T Set<T>(T t, Action<Tween> set) where T : Tween
        {
            set(t);
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
            => V(t, () => t.position, v => t.position = v, endValue, duration);

        public static Tweener DOMoveX(this Transform t, float endValue, float duration)
            => F(t, () => t.position.x, x => t.position = With(t.position, 0, x), endValue, duration);

        public static Tweener DOMoveY(this Transform t, float endValue, float duration)
            => F(t, () => t.position.y, y => t.position = With(t.position, 1, y), endValue, duration);

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration)
            => F(t, () => t.localPosition.y, y => t.localPosition = With(t.localPosition, 1, y), endValue, duration);

        // Each euler angle turns from the current one toward endValue's, the shorter way round.
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration)
            => R(t, () => t.eulerAngles, v => t.eulerAngles = v, endValue, duration);

        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration)
            => R(t, () => t.localEulerAngles, v => t.localEulerAngles = v, endValue, duration);

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
            => V(t, () => t.localScale, v => t.localScale = v, endValue, duration);

        public static Tweener DOScale(this Transform t, float endValue, float duration)
            => t.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOScaleY(this Transform t, float endValue, float duration)
            => F(t, () => t.localScale.y, y => t.localScale = With(t.localScale, 1, y), endValue, duration);

        // Moves to endValue while a height offset rises to jumpPower and falls back, numJumps times.
        public static Tweener DOJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            int jumps = Math.Max(1, numJumps);
            // DOTween's own DOJump returns a Sequence; here one Tweener carries both the move and
            // the hop, and both follow the eased k. For example, with jumpPower 2, numJumps 2 and
            // k 0.25, u is 0.5 and the offset is 4*2*0.5*0.5 = 2, the top of the first hop.
            return DOTween.Make(() => t.position, v => t.position = v, endValue, duration, (a, b, k) =>
            {
                double u = Math.Max(0f, Math.Min(1f, k)) * jumps % 1.0;
                return a + (b - a) * k + new Vector3(0, (float)(4 * jumpPower * u * (1 - u)), 0);
            }, (a, b) => a + b).SetTarget(t);
        }

        public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration)
            => V(t, () => new Vector3(t.anchoredPosition.x, t.anchoredPosition.y, 0),
                v => t.anchoredPosition = new Vector2(v.x, v.y), new Vector3(endValue.x, endValue.y, 0), duration);

        public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration)
            => F(t, () => t.anchoredPosition.x, x => t.anchoredPosition = new Vector2(x, t.anchoredPosition.y), endValue, duration);

        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration)
            => F(t, () => t.anchoredPosition.y, y => t.anchoredPosition = new Vector2(t.anchoredPosition.x, y), endValue, duration);

        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration)
            => F(g, () => g.alpha, a => g.alpha = a, endValue, duration);

        public static Tweener DOFade(this Image i, float endValue, float duration)
            => F(i, () => i.color.a, a => i.color = WithAlpha(i.color, a), endValue, duration);

        public static Tweener DOFade(this Text x, float endValue, float duration)
            => F(x, () => x.color.a, a => x.color = WithAlpha(x.color, a), endValue, duration);

        public static Tweener DOFade(this AudioSource s, float endValue, float duration)
            => F(s, () => s.volume, v => s.volume = v, endValue, duration);

        public static int DOKill(this Component c, bool complete = false)
            => DOTween.Kill(c, complete);

        public static int DOComplete(this Component c, bool withCallbacks = false)
            => DOTween.Complete(c, withCallbacks);

        static Tweener F(object target, DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => DOTween.To(getter, setter, endValue, duration).SetTarget(target);

        static Tweener V(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
            => DOTween.To(getter, setter, endValue, duration).SetTarget(target);

        static Tweener R(Transform t, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
            => DOTween.Make(getter, setter, endValue, duration, (a, b, k) => a + Turn(b - a) * k, (a, b) => a + b).SetTarget(t);

        static Vector3 Turn(Vector3 v) => new Vector3(Turn(v.x), Turn(v.y), Turn(v.z));

        static float Turn(float angle)
        {
            angle %= 360f;
            return angle > 180f ? angle - 360f : angle < -180f ? angle + 360f : angle;
        }

        static Vector3 With(Vector3 v, int axis, float value)
        {
            if (axis == 0)
                v.x = value;
            else
                v.y = value;
            return v;
        }

        static Color WithAlpha(Color c, float a)
        {
            c.a = a;
            return c;
        }
    }
}
