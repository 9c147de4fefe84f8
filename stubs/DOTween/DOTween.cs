// Stand-in for DOTween (DG.Tweening), written from the calls in src: tweens, sequences, settings and
// the static DOTween/DOVirtual API. Tweens advance on UnityEngine.Engine.Updated.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>
    /// This stub has only these eases, and their numeric values differ from the longer Ease enum in
    /// real DOTween, so an Ease stored or cast as an int reads differently.
    /// </summary>
    public enum Ease { Unset, Linear, InOutSine, OutQuad, InOutQuad, OutQuint, InBack, OutBack, InOutBack, OutBounce }

    public abstract class Tween
    {
        internal object id, target;
        internal float delay, duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal bool speedBased, unscaled, started, completed, active = true, playing = true;
        internal TweenCallback onComplete;

        internal float Span { get { return delay + duration; } }
        internal virtual bool TargetGone { get { return target is UnityEngine.Object o && o == null; } }
        internal virtual void Startup() { }
        internal abstract void Apply(float local);

        // t is the time since the tween began, delay included.
        internal void Goto(float t)
        {
            if (completed) return;
            float local = t - delay;
            if (local < 0) return;
            if (!started)
            {
                started = true;
                Startup();
            }
            if (local < duration)
            {
                Apply(local);
                return;
            }
            Apply(duration);
            completed = true;
            if (onComplete != null) onComplete();
        }
    }

    /// <summary>Interpolates a value of 1 to 4 floats from its start (read when the tween starts) to its end.</summary>
    public class Tweener : Tween
    {
        readonly Func<float[]> _get;
        readonly Action<float[]> _set;
        float[] _start, _end, _exact;
        bool _fromSet;
        internal bool snapping;
        internal Func<float, float> punch;                 // value = start + end * punch(p), back to start at the end
        internal Func<float[], float[], float[]> adjustEnd; // e.g. shortest rotation path

        internal Tweener(object target, Func<float[]> get, Action<float[]> set, float[] end, float duration)
        {
            this.target = target;
            _get = get;
            _set = set;
            _end = end;
            this.duration = duration;
        }

        internal void SetFrom()
        {
            var current = _get();
            _start = _end;
            _end = current;
            _fromSet = true;
            Set(_start);
        }

        internal override void Startup()
        {
            if (!_fromSet) _start = _get();
            if (adjustEnd != null)
            {
                _exact = _end;
                _end = adjustEnd(_start, _end);
            }
            if (speedBased)
            {
                float d = 0;
                for (int i = 0; i < _end.Length; i++) d += (_end[i] - _start[i]) * (_end[i] - _start[i]);
                duration = duration > 0 ? (float)Math.Sqrt(d) / duration : 0;
            }
        }

        internal override void Apply(float local)
        {
            bool done = local >= duration;
            float p = done ? 1 : Eases.Evaluate(ease, local / duration);
            var v = new float[_end.Length];
            for (int i = 0; i < v.Length; i++)
            {
                if (punch != null) v[i] = _start[i] + (done ? 0 : _end[i] * punch(p));
                else v[i] = done ? (_exact ?? _end)[i] : _start[i] + (_end[i] - _start[i]) * p;
            }
            Set(v);
        }

        void Set(float[] v)
        {
            if (TargetGone) return;
            if (snapping) for (int i = 0; i < v.Length; i++) v[i] = (float)Math.Round(v[i]);
            _set(v);
        }
    }

    /// <summary>A timeline of nested tweens: Append after the end, Join with the last added, Insert at a time.</summary>
    public class Sequence : Tween
    {
        readonly List<KeyValuePair<float, Tween>> _items = new List<KeyValuePair<float, Tween>>();
        float _lastAt;

        internal override bool TargetGone { get { return _items.Any(i => i.Value.TargetGone); } }

        public Sequence Append(Tween t) { return Insert(duration, t); }
        public Sequence Join(Tween t) { return Insert(_lastAt, t); }

        public Sequence Insert(float atPosition, Tween t)
        {
            DOTween.Detach(t);
            _items.Add(new KeyValuePair<float, Tween>(atPosition, t));
            _lastAt = atPosition;
            duration = Math.Max(duration, atPosition + t.Span);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            _lastAt = duration;
            duration += interval;
            return this;
        }

        public Sequence PrependInterval(float interval)
        {
            for (int i = 0; i < _items.Count; i++) _items[i] = new KeyValuePair<float, Tween>(_items[i].Key + interval, _items[i].Value);
            _lastAt += interval;
            duration += interval;
            return this;
        }

        /// <summary>
        /// The sequence's own ease is never read here, so its timeline always runs linearly even
        /// after SetEase, whereas real DOTween applies a sequence's ease to its whole timeline.
        /// </summary>
        internal override void Apply(float local)
        {
            foreach (var item in _items.ToArray())
                if (local >= item.Key) item.Value.Goto(local >= duration ? float.MaxValue : local - item.Key);
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> _tweens = new List<Tween>();

        static DOTween()
        {
            Engine.Updated += Update;
            Engine.Resetting += () =>
            {
                foreach (var t in _tweens) t.active = false;
                _tweens.Clear();
            };
        }

        internal static T Add<T>(T t) where T : Tween
        {
            _tweens.Add(t);
            return t;
        }

        internal static void Detach(Tween t)
        {
            _tweens.Remove(t);
        }

        static void Remove(Tween t)
        {
            t.active = false;
            _tweens.Remove(t);
        }

        static void Update()
        {
            foreach (var t in _tweens.ToArray())
            {
                if (!t.active) continue;
                if (t.TargetGone)
                {
                    Remove(t);
                    continue;
                }
                if (!t.playing) continue;
                t.elapsed += t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
                t.Goto(t.elapsed);
                if (t.completed) Remove(t);
            }
        }

        static List<Tween> Matching(object targetOrId)
        {
            if (targetOrId == null) return new List<Tween>();
            return _tweens.Where(t => Equals(t.id, targetOrId) || ReferenceEquals(t.target, targetOrId)).ToList();
        }

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Add(new Tweener(null, () => new[] { getter() }, v => setter(v[0]), new[] { endValue }, duration));
        }

        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return Add(new Tweener(null, () => { var v = getter(); return new[] { v.x, v.y }; },
                v => setter(new Vector2(v[0], v[1])), new[] { endValue.x, endValue.y }, duration));
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            var list = Matching(targetOrId);
            foreach (var t in list)
            {
                if (!t.active) continue;
                Remove(t);
                if (complete) t.Goto(float.MaxValue);
            }
            return list.Count;
        }

        public static int Complete(object targetOrId)
        {
            var list = Matching(targetOrId);
            foreach (var t in list)
            {
                if (!t.active) continue;
                Remove(t);
                t.Goto(float.MaxValue);
            }
            return list.Count;
        }

        public static bool IsTweening(object targetOrId)
        {
            return Matching(targetOrId).Count > 0;
        }
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            var s = DOTween.Sequence().AppendInterval(delay);
            s.unscaled = ignoreTimeScale;
            s.onComplete = callback;
            return s;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween { t.speedBased = isSpeedBased; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T Play<T>(this T t) where T : Tween { t.playing = true; return t; }
        public static T Pause<T>(this T t) where T : Tween { t.playing = false; return t; }
        public static bool IsPlaying(this Tween t) { return t.active && t.playing && !t.completed; }
        public static Tweener From(this Tweener t) { t.SetFrom(); return t; }
    }

    static class Eases
    {
        const float C1 = 1.70158f, C2 = C1 * 1.525f, C3 = C1 + 1;

        internal static float Evaluate(Ease ease, float x)
        {
            switch (ease)
            {
                case Ease.Linear: return x;
                case Ease.InOutSine: return -((float)Math.Cos(Math.PI * x) - 1) / 2;
                case Ease.InOutQuad: return x < 0.5f ? 2 * x * x : 1 - (-2 * x + 2) * (-2 * x + 2) / 2;
                case Ease.OutQuint: return 1 - (float)Math.Pow(1 - x, 5);
                case Ease.InBack: return C3 * x * x * x - C1 * x * x;
                case Ease.OutBack: return 1 + C3 * (x - 1) * (x - 1) * (x - 1) + C1 * (x - 1) * (x - 1);
                case Ease.InOutBack:
                    return x < 0.5f
                        ? (2 * x) * (2 * x) * ((C2 + 1) * 2 * x - C2) / 2
                        : ((2 * x - 2) * (2 * x - 2) * ((C2 + 1) * (x * 2 - 2) + C2) + 2) / 2;
                case Ease.OutBounce:
                    const float n = 7.5625f, d = 2.75f;
                    if (x < 1 / d) return n * x * x;
                    if (x < 2 / d) { x -= 1.5f / d; return n * x * x + 0.75f; }
                    if (x < 2.5f / d) { x -= 2.25f / d; return n * x * x + 0.9375f; }
                    x -= 2.625f / d;
                    return n * x * x + 0.984375f;
                default: return 1 - (1 - x) * (1 - x); // OutQuad, DOTween's default
            }
        }
    }
}
