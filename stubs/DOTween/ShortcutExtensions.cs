// Stand-in for DOTween's shortcut extensions (DG.Tweening): the DO* calls src makes on Unity components.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener Make(object target, Func<float[]> get, Action<float[]> set, float[] end, float duration, bool snapping = false)
        {
            var t = DOTween.Add(new Tweener(target, get, set, end, duration));
            t.snapping = snapping;
            return t;
        }

        static float[] A(Vector3 v) { return new[] { v.x, v.y, v.z }; }
        static float[] A(Vector2 v) { return new[] { v.x, v.y }; }
        static Vector3 V3(float[] a) { return new Vector3(a[0], a[1], a[2]); }
        static Vector2 V2(float[] a) { return new Vector2(a[0], a[1]); }

        // Transform (also RectTransform)
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Make(target, () => A(target.localPosition), v => target.localPosition = V3(v), A(endValue), duration, snapping);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Make(target, () => new[] { target.localPosition.y },
                v => { var p = target.localPosition; p.y = v[0]; target.localPosition = p; }, new[] { endValue }, duration, snapping);
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Make(target, () => new[] { target.localPosition.z },
                v => { var p = target.localPosition; p.z = v[0]; target.localPosition = p; }, new[] { endValue }, duration, snapping);
        }

        // Takes the shortest way round on each axis, as DOTween's default RotateMode.Fast does.
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            // Takes no RotateMode argument, so only the Fast behaviour is available; DOTween's
            // DOLocalRotate also accepts FastBeyond360, WorldAxisAdd and LocalAxisAdd.
            var t = Make(target, () => A(target.localEulerAngles), v => target.localEulerAngles = V3(v), A(endValue), duration);
            t.adjustEnd = (s, e) => new[] { s[0] + Mathf.DeltaAngle(s[0], e[0]), s[1] + Mathf.DeltaAngle(s[1], e[1]), s[2] + Mathf.DeltaAngle(s[2], e[2]) };
            return t;
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, () => A(target.localScale), v => target.localScale = V3(v), A(endValue), duration);
        }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            var t = Make(target, () => A(target.localScale), v => target.localScale = V3(v), A(punch), duration);
            t.ease = Ease.Linear;
            t.punch = p =>
            {
                float s = (float)Math.Sin(p * Math.PI * (vibrato + 1)) * (1 - p);
                return s < 0 ? s * elasticity : s;
            };
            return t;
        }

        // RectTransform
        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Make(target, () => A(target.sizeDelta), v => target.sizeDelta = V2(v), A(endValue), duration, snapping);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Make(target, () => A(target.anchoredPosition), v => target.anchoredPosition = V2(v), A(endValue), duration, snapping);
        }

        public static Tweener DOPivot(this RectTransform target, Vector2 endValue, float duration)
        {
            return Make(target, () => A(target.pivot), v => target.pivot = V2(v), A(endValue), duration);
        }

        // UI
        public static Tweener DOPreferredSize(this LayoutElement target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Make(target, () => new[] { target.preferredWidth, target.preferredHeight },
                v => { target.preferredWidth = v[0]; target.preferredHeight = v[1]; }, A(endValue), duration, snapping);
        }

        public static Tweener DOValue(this Slider target, float endValue, float duration, bool snapping = false)
        {
            return Make(target, () => new[] { target.value }, v => target.value = v[0], new[] { endValue }, duration, snapping);
        }

        public static Tweener DOHorizontalNormalizedPos(this ScrollRect target, float endValue, float duration, bool snapping = false)
        {
            return Make(target, () => new[] { target.horizontalNormalizedPosition }, v => target.horizontalNormalizedPosition = v[0],
                new[] { endValue }, duration, snapping);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return Make(target, () => new[] { target.color.a },
                v => { var c = target.color; c.a = v[0]; target.color = c; }, new[] { endValue }, duration);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Make(target, () => new[] { target.alpha }, v => target.alpha = v[0], new[] { endValue }, duration);
        }
    }
}
