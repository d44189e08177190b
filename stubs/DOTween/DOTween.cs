// Stand-in for DOTween (DG.Tweening): a small working replacement. Tweens and sequences run on the
// engine's frame clock, move their value from start to end over their duration, and fire OnComplete.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public class Tween
    {
        internal object target;
        internal float duration, elapsed;
        internal Action<float> apply;        // sets the value at progress 0..1
        internal Action begin;               // reads the start value when the tween starts
        internal Action onComplete;
        internal bool started, done, nested;

        /// <summary>Moves time on; returns what is left over once the tween is done.</summary>
        internal virtual float Step(float dt)
        {
            if (done) return dt;
            if (!started)
            {
                started = true;
                begin?.Invoke();
            }
            elapsed += dt;
            if (elapsed < duration)
            {
                // Progress here is linear in elapsed time, whereas DOTween eases a tween with its
                // default ease, OutQuad, unless another ease is set.
                apply?.Invoke(duration <= 0 ? 1 : elapsed / duration);
                return 0;
            }
            float left = elapsed - duration;
            Finish();
            return left;
        }

        internal virtual void Finish()
        {
            if (done) return;
            if (!started)
            {
                started = true;
                begin?.Invoke();
            }
            apply?.Invoke(1);
            done = true;
            onComplete?.Invoke();
        }

        internal virtual bool Targets(object o) { return target == o; }
    }

    public class Tweener : Tween { }

    public class Sequence : Tween
    {
        readonly List<Tween> steps = new List<Tween>();

        public Sequence Append(Tween t)
        {
            t.nested = true;
            steps.Add(t);
            return this;
        }

        public Sequence AppendInterval(float seconds) { return Append(new Tween { duration = seconds }); }

        public Sequence AppendCallback(Action callback) { return Append(new Tween { onComplete = callback }); }

        internal override float Step(float dt)
        {
            foreach (Tween t in steps)
            {
                if (t.done) continue;
                dt = t.Step(dt);
                if (!t.done) return 0;
            }
            if (!done)
            {
                done = true;
                onComplete?.Invoke();
            }
            return dt;
        }

        internal override void Finish()
        {
            foreach (Tween t in steps) t.Finish();
            if (!done)
            {
                done = true;
                onComplete?.Invoke();
            }
        }

        internal override bool Targets(object o) { return steps.Any(t => t.Targets(o)); }
    }

    public static class DOTween
    {
        static readonly List<Tween> running = new List<Tween>();

        static DOTween() { Host.onFrame += Update; }

        internal static T Add<T>(T t) where T : Tween
        {
            running.Add(t);
            return t;
        }

        public static Sequence Sequence() { return Add(new Sequence()); }

        internal static void Reset() { running.Clear(); }

        static void Update()
        {
            foreach (Tween t in running.ToList())
            {
                if (t.nested || t.done) continue;
                // Like DOTween's safe mode, an exception in a callback is logged and the rest go on.
                try { t.Step(Time.deltaTime); }
                catch (Exception e) { Debug.LogException(e); }
            }
            running.RemoveAll(t => t.done || t.nested);
        }

        /// <summary>Kills the tweens of a target; with complete they jump to their end and fire OnComplete.</summary>
        public static int Kill(object target, bool complete = false)
        {
            List<Tween> hit = running.Where(t => !t.done && !t.nested && t.Targets(target)).ToList();
            foreach (Tween t in hit)
            {
                running.Remove(t);
                if (complete) t.Finish();
                else t.done = true;
            }
            return hit.Count;
        }

        internal static Tweener To(object target, Func<float[]> get, Action<float[]> set, float[] end, float duration)
        {
            float[] start = null;
            Tweener t = new Tweener { target = target, duration = duration };
            t.begin = () => start = get();
            t.apply = p => set(start.Select((s, i) => s + (end[i] - s) * p).ToArray());
            return Add(t);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, Action action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    /// <summary>The shortcut methods (DOFade, DOColor, DOSizeDelta, DOScale, DOMoveY...) on the engine's types.</summary>
    public static class ShortcutExtensions
    {
        static float[] C(Color c) { return new[] { c.r, c.g, c.b, c.a }; }
        static Color C(float[] v) { return new Color(v[0], v[1], v[2], v[3]); }

        public static Tweener DOFade(this CanvasGroup g, float end, float duration)
        {
            return DOTween.To(g, () => new[] { g.alpha }, v => g.alpha = v[0], new[] { end }, duration);
        }

        public static Tweener DOFade(this Graphic g, float end, float duration)
        {
            return DOTween.To(g, () => new[] { g.color.a }, v => g.color = new Color(g.color.r, g.color.g, g.color.b, v[0]), new[] { end }, duration);
        }

        public static Tweener DOColor(this Graphic g, Color end, float duration)
        {
            return DOTween.To(g, () => C(g.color), v => g.color = C(v), C(end), duration);
        }

        /// <summary>
        /// snapping is ignored here; in DOTween it rounds the tweened values to whole numbers.
        /// </summary>
        public static Tweener DOSizeDelta(this RectTransform r, Vector2 end, float duration, bool snapping = false)
        {
            return DOTween.To(r, () => new[] { r.sizeDelta.x, r.sizeDelta.y }, v => r.sizeDelta = new Vector2(v[0], v[1]), new[] { end.x, end.y }, duration);
        }

        public static Tweener DOAnchorPosY(this RectTransform r, float end, float duration)
        {
            return DOTween.To(r, () => new[] { r.anchoredPosition.y }, v => r.anchoredPosition = new Vector2(r.anchoredPosition.x, v[0]), new[] { end }, duration);
        }

        public static Tweener DOScale(this Transform t, float end, float duration)
        {
            return DOTween.To(t, () => new[] { t.localScale.x, t.localScale.y, t.localScale.z }, v => t.localScale = new Vector3(v[0], v[1], v[2]), new[] { end, end, end }, duration);
        }

        public static Tweener DOScaleY(this Transform t, float end, float duration)
        {
            return DOTween.To(t, () => new[] { t.localScale.y }, v => t.localScale = new Vector3(t.localScale.x, v[0], t.localScale.z), new[] { end }, duration);
        }

        /// <summary>
        /// snapping is ignored here, unlike DOTween, where it rounds the y value to whole numbers.
        /// </summary>
        public static Tweener DOMoveY(this Transform t, float end, float duration, bool snapping = false)
        {
            return DOTween.To(t, () => new[] { t.position.y }, v => t.position = new Vector3(t.position.x, v[0], t.position.z), new[] { end }, duration);
        }

        /// <summary>
        /// snapping is ignored here, unlike DOTween, where it rounds the y value to whole numbers.
        /// </summary>
        public static Tweener DOLocalMoveY(this Transform t, float end, float duration, bool snapping = false)
        {
            return DOTween.To(t, () => new[] { t.localPosition.y }, v => t.localPosition = new Vector3(t.localPosition.x, v[0], t.localPosition.z), new[] { end }, duration);
        }

        public static int DOKill(this Component c, bool complete = false) { return DOTween.Kill(c, complete); }
    }
}
