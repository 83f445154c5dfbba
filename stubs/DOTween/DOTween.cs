// Stand-in for DOTween (DG.Tweening; not DOTween's code, which no registry serves): the tweens the game's scripts start, moved frame by frame over game time.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { OutQuad, Linear, InBack, OutBack, InOutSine, OutElastic }
    public enum LoopType { Restart, Yoyo }
    /// <summary>
    /// Only Fast and FastBeyond360 exist here. DOTween also has WorldAxisAdd and LocalAxisAdd.
    /// </summary>
    public enum RotateMode { Fast, FastBeyond360 }
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);
    public delegate void TweenCallback();

    public class Tween
    {
        internal object target;
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool started, complete, killed;
        internal Action setup;
        internal Action<float> apply;
        internal TweenCallback onUpdate;

        internal static float Eased(Ease ease, float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1);
                case Ease.OutElastic: return t <= 0 || t >= 1 ? t : (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075) * 2 * Math.PI / 0.3) + 1);
                default: return -t * (t - 2);
            }
        }

        internal void Update(float delta)
        {
            if (target is UnityEngine.Object o && !o) { killed = true; return; }
            if (!started) { started = true; setup?.Invoke(); }
            elapsed += delta;
            float t = duration <= 0 ? float.MaxValue : elapsed / duration;
            complete = loops >= 0 && t >= loops;
            int loop = complete ? loops - 1 : (int)t;
            float p = complete ? 1 : t - loop;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) p = 1 - p;
            apply(Eased(ease, p));
            onUpdate?.Invoke();
        }
    }

    public class Tweener : Tween { }

    class WaitForTween : CustomYieldInstruction
    {
        readonly Tween tween;
        public WaitForTween(Tween tween) { this.tween = tween; }
        public override bool keepWaiting => !tween.complete && !tween.killed;
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTween() { Engine.onFrame += Update; }

        /// <summary>
        /// Init does nothing in this stub. DOTween's Init sets up its tween engine, while here the
        /// static constructor hooks Update onto Engine.onFrame.
        /// </summary>
        public static void Init() { }

        static void Update()
        {
            foreach (var t in tweens.ToArray()) if (!t.killed) t.Update(Time.deltaTime);
            tweens.RemoveAll(t => t.complete || t.killed);
        }

        internal static Tweener Add(object target, float duration, Action setup, Action<float> apply)
        {
            var t = new Tweener { target = target, duration = duration, setup = setup, apply = apply };
            tweens.Add(t);
            return t;
        }

        /// <summary>
        /// This stub matches tweens only by their target reference. DOTween's Kill also matches
        /// tweens by id.
        /// </summary>
        public static int Kill(object target, bool complete = false)
        {
            var killed = tweens.Where(t => ReferenceEquals(t.target, target) && !t.killed).ToArray();
            foreach (var t in killed) { if (complete) t.apply(1); t.killed = true; }
            return killed.Length;
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            int start = 0;
            return Add(null, duration, () => start = getter(), p => setter((int)Math.Round(start + (endValue - start) * p)));
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
    }

    public static class TweenExtensions
    {
        public static CustomYieldInstruction WaitForCompletion(this Tween t) => new WaitForTween(t);
    }

    public static class ShortcutExtensions
    {
        static Tweener Move(Transform t, Vector3 end, float duration, bool local)
        {
            var from = Vector3.zero;
            return DOTween.Add(t, duration, () => from = local ? t.localPosition : t.position, p =>
            {
                var v = from + (end - from) * p;
                if (local) t.localPosition = v; else t.position = v;
            });
        }

        public static Tweener DOMove(this Transform t, Vector3 end, float duration) => Move(t, end, duration, false);
        public static Tweener DOLocalMove(this Transform t, Vector3 end, float duration) => Move(t, end, duration, true);

        public static Tweener DOBlendableMoveBy(this Transform t, Vector3 by, float duration)
        {
            float done = 0;
            return DOTween.Add(t, duration, null, p => { t.position += by * (p - done); done = p; });
        }

        public static Tweener DORotate(this Transform t, Vector3 end, float duration)
        {
            var from = Quaternion.identity;
            return DOTween.Add(t, duration, () => from = t.rotation, p => t.rotation = Quaternion.SlerpUnclamped(from, Quaternion.Euler(end), p));
        }

        public static Tweener DOLocalRotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast)
        {
            var from = Quaternion.identity;
            var fromEuler = Vector3.zero;
            return DOTween.Add(t, duration, () => { from = t.localRotation; fromEuler = t.localEulerAngles; }, p =>
                t.localRotation = mode == RotateMode.FastBeyond360 ? Quaternion.Euler(fromEuler + (end - fromEuler) * p) : Quaternion.SlerpUnclamped(from, Quaternion.Euler(end), p));
        }

        public static Tweener DOScale(this Transform t, float end, float duration)
        {
            var from = Vector3.zero;
            return DOTween.Add(t, duration, () => from = t.localScale, p => t.localScale = from + (Vector3.one * end - from) * p);
        }

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        public static Tweener DOFade(this Image image, float end, float duration)
        {
            float from = 0;
            return DOTween.Add(image, duration, () => from = image.color.a, p => { var c = image.color; c.a = from + (end - from) * p; image.color = c; });
        }

        public static Tweener DOFade(this CanvasGroup group, float end, float duration)
        {
            float from = 0;
            return DOTween.Add(group, duration, () => from = group.alpha, p => group.alpha = from + (end - from) * p);
        }

        public static Tweener DOText(this Text text, string end, float duration) =>
            DOTween.Add(text, duration, null, p => text.text = end.Substring(0, (int)Math.Round(end.Length * Mathf.Clamp(p, 0, 1))));
    }
}
