// Part of the replacement for the DOTween library (namespace DG.Tweening), written from its callers
// in src/, not from DOTween's code: the core (DOTween, Tween, Tweener, Sequence, eases) and the
// object that drives the tweens each frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>
    /// This stub's LogBehaviour has only ErrorsOnly, while DOTween also has Default and Verbose.
    /// </summary>
    public enum LogBehaviour { ErrorsOnly }
    public enum LoopType { Restart, Yoyo }
    // Unset (and any name without a curve here) falls back to OutQuad.
    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, OutQuad, InQuint, InBack, OutBack, InElastic, OutElastic }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenDriver driver;
        static bool safeMode = true;
        internal static bool muted;

        /// <summary>
        /// recycleAllByDefault and logBehaviour are accepted and ignored in this stub, whereas
        /// DOTween applies recycling and the log level; only useSafeMode takes effect here.
        /// </summary>
        public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
        {
            if (useSafeMode.HasValue)
                safeMode = useSafeMode.Value;
            EnsureDriver();
        }

        public static Sequence Sequence() => Add(new Sequence());

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => Make(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b);

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
            => Make(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b);

        // Stops the top-level tweens whose target is target, completing them (with callbacks) first if asked.
        public static int Kill(object target, bool complete = false)
        {
            int n = 0;
            foreach (Tween t in Targeting(target))
            {
                if (t.killed)
                    continue;
                if (complete)
                    Finish(t, true);
                Remove(t);
                n++;
            }
            return n;
        }

        // Jumps the top-level tweens of target to their end; endless loops are left alone.
        internal static int Complete(object target, bool withCallbacks)
        {
            int n = 0;
            foreach (Tween t in Targeting(target))
            {
                if (t.loops >= 0 && !t.killed)
                {
                    Finish(t, withCallbacks);
                    Remove(t);
                    n++;
                }
            }
            return n;
        }

        internal static Tweener Make<T>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            return Add(new TweenerCore<T>(getter, setter, endValue, duration, lerp, add));
        }

        internal static void Detach(Tween t) => tweens.Remove(t);

        // One frame: tweens made in an earlier frame advance; those made in this one wait for the next.
        internal static void Step(DOTweenDriver caller, float dt)
        {
            if (caller != driver)
                return;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.killed || t.bornTick >= Time.frameCount)
                    continue;
                if (t.TargetGone)
                {
                    Remove(t);
                    continue;
                }
                float full = t.Duration(true);
                float to = t.position + dt;
                if (to > full - 1e-5f)
                    to = full;
                if (Guard(t, () => t.Goto(to)) && !t.killed && to >= full)
                    Remove(t);
            }
        }

        static T Add<T>(T t) where T : Tween
        {
            EnsureDriver();
            t.bornTick = Time.frameCount;
            tweens.Add(t);
            return t;
        }

        static void EnsureDriver()
        {
            if (driver != null)
                return;
            DropAll();
            GameObject go = new GameObject("[DOTween]");
            driver = go.AddComponent<DOTweenDriver>();
            UnityEngine.Object.DontDestroyOnLoad(go);
        }

        static void DropAll()
        {
            foreach (Tween t in tweens)
                t.killed = true;
            tweens.Clear();
        }

        static List<Tween> Targeting(object target)
        {
            if (driver == null)
                DropAll();
            return tweens.FindAll(t => !t.killed && ReferenceEquals(t.target, target));
        }

        static void Finish(Tween t, bool withCallbacks)
        {
            if (t.loops < 0 || t.busy)
                return;
            bool was = muted;
            muted = was || !withCallbacks;
            try
            {
                Guard(t, () => t.Goto(t.Duration(true)));
            }
            finally
            {
                muted = was;
            }
        }

        static void Remove(Tween t)
        {
            t.killed = true;
            tweens.Remove(t);
        }

        // Safe mode: an exception in a setter or callback is logged and ends that tween only.
        static bool Guard(Tween t, Action action)
        {
            if (!safeMode)
            {
                action();
                return true;
            }
            try
            {
                action();
                return true;
            }
            catch (Exception e)
            {
                Debug.LogWarning("DOTween: a tween's setter or callback threw, the tween is killed: " + e);
                Remove(t);
                return false;
            }
        }
    }

    // Made on first use, kept across scenes; advances the tweens by the engine's frame time.
    internal sealed class DOTweenDriver : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Step(this, Time.deltaTime);
        }
    }

    public abstract class Tween
    {
        internal object target;
        internal Sequence parent;
        internal Ease ease = Ease.Unset;
        internal float easeA = float.NaN;
        internal float easeP = float.NaN;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool relative, started, killed, busy;
        internal bool fresh = true;
        internal TweenCallback onUpdate, onPlay;
        internal float duration;
        internal float position;
        internal int bornTick;

        public float Duration(bool includeLoops = true)
        {
            if (!includeLoops || loops == 1)
                return duration;
            return loops < 0 ? float.PositiveInfinity : duration * loops;
        }

        internal bool IsKilled => parent != null ? parent.IsKilled : killed;
        internal bool TargetGone => target is UnityEngine.Object o && o == null;

        // Reads start values when it first runs.
        internal abstract void Startup();

        // Shows the state at local time b of one loop, coming from local time a (-1: the loop's start).
        internal abstract void Render(float a, float b);

        // Puts nested tweens back to their start position (for a restarting loop).
        internal virtual void Rewind()
        {
        }

        // Moves to position to (total time, loops included), either way, through each loop passed.
        internal void Goto(float to)
        {
            busy = true;
            try
            {
                if (!started)
                {
                    started = true;
                    fresh = true;
                    position = 0;
                    Startup();
                    Fire(onPlay);
                }
                float from = position;
                float d = duration;
                int n = loops < 0 ? int.MaxValue : loops;
                position = to;
                if (d <= 0)
                    Render(fresh ? -1 : 0, 0);
                else if (to >= from)
                {
                    int i0 = Index(from, n);
                    int i1 = Index(to, n);
                    bool startFirst = fresh;
                    if (i1 - i0 > 2)
                    {
                        i0 = i1 - 1;
                        startFirst = true;
                    }
                    for (int i = i0; i <= i1 && !IsKilled; i++)
                    {
                        bool start = i != i0 || startFirst;
                        if (start && i > 0 && loopType != LoopType.Yoyo)
                            Rewind();
                        Seek(i, start ? -1 : from - i * d, i == i1 ? to - i * d : d);
                    }
                }
                else
                {
                    int i0 = Index(from, n);
                    int i1 = Index(to, n);
                    for (int i = i0; i >= i1 && !IsKilled; i--)
                        Seek(i, i == i0 ? from - i * d : d, i == i1 ? to - i * d : 0);
                }
                fresh = false;
                if (!IsKilled)
                    Fire(onUpdate);
            }
            finally
            {
                busy = false;
            }
        }

        int Index(float pos, int n)
        {
            if (pos >= duration * (float)n)
                return n - 1;
            return (int)(pos / duration);
        }

        void Seek(int loop, float a, float b)
        {
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
                Render(duration - a, duration - b);
            else
                Render(a, b);
        }

        internal static void Fire(TweenCallback callback)
        {
            if (callback != null && !DOTween.muted)
                callback();
        }
    }

    public abstract class Tweener : Tween
    {
    }

    internal sealed class TweenerCore<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly Func<T, T, float, T> lerp;
        readonly Func<T, T, T> add;
        readonly T endValue;
        T from, to;

        internal TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
            this.add = add;
        }

        internal override void Startup()
        {
            from = getter();
            to = relative ? add(from, endValue) : endValue;
        }

        internal override void Render(float a, float b)
        {
            setter(lerp(from, to, b >= duration ? 1f : Eases.Evaluate(this, b / duration)));
        }
    }

    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
        }

        readonly List<Item> items = new List<Item>();
        float lastStart;

        internal Sequence()
        {
        }

        public Sequence Append(Tween t) => Add(duration, t, null);

        public Sequence Join(Tween t) => Add(lastStart, t, null);

        public Sequence Insert(float atPosition, Tween t) => Add(atPosition, t, null);

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback) => Add(duration, null, callback);

        Sequence Add(float at, Tween t, TweenCallback callback)
        {
            if (t != null)
            {
                DOTween.Detach(t);
                t.parent = this;
                lastStart = at;
                duration = Math.Max(duration, at + t.Duration(true));
            }
            int i = items.Count;
            while (i > 0 && items[i - 1].at > at)
                i--;
            items.Insert(i, new Item { at = at, tween = t, callback = callback });
            return this;
        }

        internal override void Startup()
        {
        }

        internal override void Rewind()
        {
            foreach (Item it in items)
            {
                if (it.tween != null)
                {
                    it.tween.position = 0;
                    it.tween.fresh = true;
                    it.tween.Rewind();
                }
            }
        }

        // Forward: items in time order, callbacks fired once when passed. Backward: tweens in
        // reverse order, callbacks not fired.
        internal override void Render(float a, float b)
        {
            if (b >= a)
            {
                for (int i = 0; i < items.Count && !IsKilled; i++)
                {
                    Item it = items[i];
                    if (it.at > b)
                        break;
                    if (it.tween != null)
                        Move(it, b);
                    else if (it.at > a)
                        Fire(it.callback);
                }
            }
            else
            {
                for (int i = items.Count - 1; i >= 0 && !IsKilled; i--)
                {
                    if (items[i].tween != null && items[i].tween.started)
                        Move(items[i], b);
                }
            }
        }

        static void Move(Item it, float b)
        {
            Tween t = it.tween;
            float p = Math.Max(0f, Math.Min(b - it.at, t.Duration(true)));
            if ((t.started && !t.fresh && p == t.position) || t.TargetGone)
                return;
            t.Goto(p);
        }
    }

    internal static class Eases
    {
        internal static float Evaluate(Tween tw, float t)
        {
            float s = float.IsNaN(tw.easeA) ? 1.70158f : tw.easeA;
            switch (tw.ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InSine:
                    return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine:
                    return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine:
                    return (float)(1 - Math.Cos(t * Math.PI)) / 2f;
                case Ease.InQuint:
                    return t * t * t * t * t;
                case Ease.InBack:
                    return t * t * ((s + 1) * t - s);
                case Ease.OutBack:
                    t -= 1;
                    return t * t * ((s + 1) * t + s) + 1;
                case Ease.InElastic:
                    return 1f - OutElastic(tw, 1f - t);
                case Ease.OutElastic:
                    return OutElastic(tw, t);
                default:
                    return 1f - (1f - t) * (1f - t);
            }
        }

        // Amplitude (at least 1) and period as a fraction of the tween; defaults 1 and 0.3.
        static float OutElastic(Tween tw, float t)
        {
            if (t <= 0 || t >= 1)
                return t <= 0 ? 0f : 1f;
            double a = float.IsNaN(tw.easeA) ? 1 : tw.easeA;
            double p = float.IsNaN(tw.easeP) || tw.easeP <= 0 ? 0.3 : tw.easeP;
            double s = p / 4;
            if (a < 1)
                a = 1;
            else
                s = p / (2 * Math.PI) * Math.Asin(1 / a);
            return (float)(a * Math.Pow(2, -10 * t) * Math.Sin((t - s) * 2 * Math.PI / p) + 1);
        }
    }
}
