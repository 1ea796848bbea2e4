// Stands in for the DOTween plug-in (DG.Tweening): the tweens, settings and callbacks that src/ uses.
// Tweens run over frames, eased, from a hidden driver kept with DontDestroyOnLoad, and die with their target.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only three of the library's eases; as in the library, OutQuad is the default, and Evaluate's
    /// default branch computes it as t*(2-t), so t 0.5 gives 0.75.
    /// </summary>
    public enum Ease { Linear, OutQuad, InOutCubic }

    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal float duration, delay, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal bool isIndependentUpdate;
        internal TweenCallback onComplete;
        internal Func<Action<float>> begin;
        Action<float> apply;

        // Advances the tween by dt seconds; false once it is over (finished, or its target destroyed).
        internal bool Step(float dt)
        {
            if (target == null) return false;
            if (delay > 0)
            {
                delay -= dt;
                if (delay > 0) return true;
                dt = -delay;
            }
            if (apply == null) apply = begin();
            elapsed += dt;
            float t = duration <= 0 || elapsed >= duration ? 1f : elapsed / duration;
            apply(Evaluate(t));
            return t < 1f;
        }

        float Evaluate(float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - (2f - 2f * t) * (2f - 2f * t) * (2f - 2f * t) / 2f;
                default: return t * (2f - t);
            }
        }
    }

    public sealed class Tweener : Tween
    {
        // begin runs when the tween starts (after its delay): it reads the start value and returns the setter.
        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> begin)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            TweenManager.Add(this);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.isIndependentUpdate = isIndependentUpdate; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float s = target.localPosition.x;
                return k => { Vector3 p = target.localPosition; p.x = s + (endValue - s) * k; target.localPosition = p; };
            });
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float s = target.localPosition.y;
                return k => { Vector3 p = target.localPosition; p.y = s + (endValue - s) * k; target.localPosition = p; };
            });
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Color s = target.color;
                return k => target.color = new Color(s.r + (endValue.r - s.r) * k, s.g + (endValue.g - s.g) * k,
                    s.b + (endValue.b - s.b) * k, s.a + (endValue.a - s.a) * k);
            });
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float s = target.color.a;
                return k => { Color c = target.color; c.a = s + (endValue - s) * k; target.color = c; };
            });
        }
    }

    internal static class TweenManager
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent driver;

        internal static void Add(Tween t)
        {
            if (driver == null)
            {
                // No driver yet, or the host's reset destroyed it together with the targets of the old tweens.
                tweens.Clear();
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                driver = go.AddComponent<DOTweenComponent>();
            }
            tweens.Add(t);
        }
    }

    internal class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            foreach (Tween t in TweenManager.tweens.ToArray())
            {
                if (t.Step(t.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime)) continue;
                TweenManager.tweens.Remove(t);
                if (t.target != null && t.onComplete != null) t.onComplete();
            }
        }
    }
}
