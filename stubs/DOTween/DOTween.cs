// Stand-in for DOTween (DG.Tweening): real tweens, advanced each frame by a hidden component.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Unset, Linear, OutQuad, InOutQuad, InOutCubic, InBack, OutBounce }
    public enum LogBehaviour { Default, Verbose, ErrorsOnly }
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public class Tween
    {
        internal object target;
        internal float duration, delay, elapsed;
        internal int loops = 1;
        internal Ease ease = Ease.OutQuad;
        internal bool relative, started, killed;
        internal Action onStart;
        internal Action<float> onUpdate;

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
                case Ease.InOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - 4 * (1 - t) * (1 - t) * (1 - t);
                case Ease.InBack: return t * t * (2.70158f * t - 1.70158f);
                case Ease.OutBounce:
                    if (t < 1 / 2.75f) return 7.5625f * t * t;
                    if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
                default: return 1 - (1 - t) * (1 - t);
            }
        }

        /// <summary>Advances by dt; false once the tween has ended.</summary>
        internal bool Advance(float dt)
        {
            if (killed || (target is UnityEngine.Object o && o == null)) return false;
            elapsed += dt;
            if (elapsed < delay) return true;
            if (!started)
            {
                started = true;
                onStart?.Invoke();
            }
            float t = elapsed - delay;
            int loop = duration <= 0 ? 0 : (int)(t / duration);
            if (loops < 0 || loop < loops)
            {
                float k = duration <= 0 ? 1 : (t - loop * duration) / duration;
                onUpdate(Evaluate(ease, k));
                return true;
            }
            onUpdate(Evaluate(ease, 1));
            return false;
        }
    }

    public class Tweener : Tween { }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        /// <summary>
        /// Init ignores its arguments and returns nothing, unlike DOTween, whose Init applies the
        /// recycling, safe-mode and log settings and returns an IDOTweenInit.
        /// </summary>
        public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null) { }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Run(null, () => getter(), v => setter(v), endValue, duration, (a, b, k) => a + (b - a) * k, (a, b) => a + b);
        }

        internal static Tweener Run<T>(object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            var tween = new Tweener { target = target, duration = duration };
            T from = default, to = end;
            tween.onStart = () => { from = get(); to = tween.relative ? add(from, end) : end; };
            tween.onUpdate = k => set(lerp(from, to, k));
            return Add(tween);
        }

        internal static Tweener Add(Tweener tween)
        {
            if (TweenRunner.instance == null)
            {
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                TweenRunner.instance = go.AddComponent<TweenRunner>();
            }
            tweens.Add(tween);
            return tween;
        }

        internal static int Kill(object target)
        {
            int n = 0;
            foreach (Tween t in tweens.Where(t => Equals(t.target, target))) { t.killed = true; n++; }
            return n;
        }
    }

    /// <summary>The hidden component that advances every tween each frame.</summary>
    class TweenRunner : MonoBehaviour
    {
        internal static TweenRunner instance;

        void Update()
        {
            foreach (Tween t in DOTween.tweens.ToList())
                if (!t.Advance(Time.deltaTime)) DOTween.tweens.Remove(t);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T SetRelative<T>(this T t) where T : Tween { t.relative = true; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
    }

    public static class ShortcutExtensions
    {
        static Vector3 Lerp3(Vector3 a, Vector3 b, float k) { return a + (b - a) * k; }
        static Vector2 Lerp2(Vector2 a, Vector2 b, float k) { return a + (b - a) * k; }

        static Tweener Position(Transform t, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
        {
            return DOTween.Run(t, get, set, end, duration, Lerp3, (a, b) => a + b);
        }

        /// <summary>
        /// The snapping argument is ignored here and in the other shortcuts, unlike DOTween, where
        /// true rounds each tweened value to a whole number.
        /// </summary>
        public static Tweener DOMoveX(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Run(t, () => t.position.x, x => t.position = new Vector3(x, t.position.y, t.position.z), endValue, duration, (a, b, k) => a + (b - a) * k, (a, b) => a + b);
        }

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Run(t, () => t.localPosition.y, y => t.localPosition = new Vector3(t.localPosition.x, y, t.localPosition.z), endValue, duration, (a, b, k) => a + (b - a) * k, (a, b) => a + b);
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return Position(t, () => t.localScale, v => t.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform t, float endValue, float duration) { return t.DOScale(Vector3.one * endValue, duration); }

        /// <summary>
        /// Euler angles are lerped directly, so going from 350 to 10 degrees turns back through 340
        /// degrees, unlike DOTween's default RotateMode.Fast, which takes the shortest way.
        /// </summary>
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration)
        {
            return Position(t, () => t.localEulerAngles, v => t.localEulerAngles = v, endValue, duration);
        }

        public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration, bool snapping = false)
        {
            return DOTween.Run(t, () => t.anchoredPosition, v => t.anchoredPosition = v, endValue, duration, Lerp2, (a, b) => a + b);
        }

        /// <summary>
        /// This returns a single linear Tweener, unlike DOTween, whose DOJumpAnchorPos returns a
        /// Sequence.
        /// </summary>
        public static Tweener DOJumpAnchorPos(this RectTransform t, Vector2 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            return DOTween.Run(t, () => t.anchoredPosition, v => t.anchoredPosition = v, endValue, duration, (a, b, k) =>
                Lerp2(a, b, k) + Vector2.up * jumpPower * Math.Abs((float)Math.Sin(k * numJumps * Math.PI)), (a, b) => a + b).SetEase(Ease.Linear);
        }

        /// <summary>Offsets that swing about the start and die out, so the tween ends where it started.</summary>
        static Tweener Swing(Transform t, Func<Vector3> get, Action<Vector3> set, Func<float, Vector3> offset, float duration)
        {
            return DOTween.Run(t, get, set, Vector3.zero, duration, (a, b, k) => a + offset(k) * (1 - k), (a, b) => a).SetEase(Ease.Linear);
        }

        /// <summary>
        /// The elasticity argument is ignored, unlike DOTween, where it sets how far the punch
        /// swings back past the start.
        /// </summary>
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            return Swing(t, () => t.localScale, v => t.localScale = v, k => punch * (float)Math.Sin(k * Math.Max(1, vibrato) * Math.PI), duration);
        }

        public static Tweener DOPunchRotation(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            return Swing(t, () => t.localEulerAngles, v => t.localEulerAngles = v, k => punch * (float)Math.Sin(k * Math.Max(1, vibrato) * Math.PI), duration);
        }

        /// <summary>
        /// Vibrato and randomness are ignored and a new random offset is drawn every frame, unlike
        /// DOTween, which shakes vibrato times per second.
        /// </summary>
        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false)
        {
            return Swing(t, () => t.position, v => t.position = v, k => new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0) * strength, duration);
        }

        public static Tweener DOColor(this Graphic g, Color endValue, float duration)
        {
            return DOTween.Run(g, () => g.color, c => g.color = c, endValue, duration, (a, b, k) => Color.Lerp(a, b, k), (a, b) => b);
        }

        public static Tweener DOFade(this Graphic g, float endValue, float duration)
        {
            return DOTween.Run(g, () => g.color.a, a => g.color = new Color(g.color.r, g.color.g, g.color.b, a), endValue, duration, (a, b, k) => a + (b - a) * k, (a, b) => a + b);
        }

        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration)
        {
            return DOTween.Run(g, () => g.alpha, a => g.alpha = a, endValue, duration, (a, b, k) => a + (b - a) * k, (a, b) => a + b);
        }

        /// <summary>
        /// The complete argument is ignored, so killed tweens stop where they are, unlike DOTween,
        /// where true first jumps them to their end values.
        /// </summary>
        public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target); }
    }
}
