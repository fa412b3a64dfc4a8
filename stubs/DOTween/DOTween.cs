// Stand-in for the DOTween tweening library: the tweens the scripts start, moving their values over scaled time on the engine's frames.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening
{
    /// <summary>A running tween: eases out (quadratic) from the start value to the end over its duration, ending exactly at the end.</summary>
    public class Tweener
    {
        readonly Action<float> apply;
        readonly float duration;
        float elapsed;

        internal Tweener(Action<float> apply, float duration)
        {
            this.apply = apply;
            this.duration = duration;
        }

        // Returns true once the end value is set.
        internal bool Advance(float dt)
        {
            elapsed += dt;
            float t = duration > 0 ? Mathf.Min(elapsed / duration, 1f) : 1f;
            apply(1f - (1f - t) * (1f - t));
            return t >= 1f;
        }
    }

    public static class DOTween
    {
        static TweenDriver driver;
        static List<Tweener> tweens;

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            Color from = getter();
            return Add(t => setter(new Color(Lerp(from.r, endValue.r, t), Lerp(from.g, endValue.g, t), Lerp(from.b, endValue.b, t), Lerp(from.a, endValue.a, t))), duration);
        }

        internal static Tweener Add(Action<float> apply, float duration)
        {
            // The driver goes with its scene (Engine.Reset); a new one starts with no tweens.
            if (driver == null)
            {
                tweens = new List<Tweener>();
                driver = new GameObject("[DOTween]").AddComponent<TweenDriver>();
            }
            Tweener tween = new Tweener(apply, duration);
            tweens.Add(tween);
            return tween;
        }

        internal static float Lerp(float from, float to, float t)
        {
            return t >= 1f ? to : from + (to - from) * t;
        }

        internal static void Update()
        {
            tweens.RemoveAll(tween => tween.Advance(Time.deltaTime));
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            float from = target.localPosition.x;
            return DOTween.Add(t =>
            {
                Vector3 p = target.localPosition;
                p.x = DOTween.Lerp(from, endValue, t);
                target.localPosition = p;
            }, duration);
        }

        public static Tweener DOFade(this Material target, float endValue, float duration)
        {
            float from = target.color.a;
            return DOTween.Add(t =>
            {
                Color c = target.color;
                c.a = DOTween.Lerp(from, endValue, t);
                target.color = c;
            }, duration);
        }
    }

    /// <summary>The hidden object whose frames advance the tweens.</summary>
    public class TweenDriver : MonoBehaviour
    {
        void Update()
        {
            DOTween.Update();
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}
