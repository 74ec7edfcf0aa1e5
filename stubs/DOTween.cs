// Stand-in for the DOTween library (namespace DG.Tweening), not DOTween itself: the tweens that the game
// starts move the real values over the engine stand-in's simulated time, and stop when their target
// is destroyed. Only the members that the game's scripts call.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { OutQuad, InOutQuad, InOutQuart }

    public class Tweener
    {
        internal Component target;
        internal Func<Action<float>> begin;
        internal Action<float> apply;
        internal long start;
        internal float duration, delay;
        internal Ease ease = Ease.OutQuad;

        /// <summary>The tween starts, and reads its start value, this many seconds later.</summary>
        public Tweener SetDelay(float delay)
        {
            this.delay = delay;
            return this;
        }

        public Tweener SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        internal float Eased(float t)
        {
            switch (ease)
            {
                case Ease.InOutQuad:
                    return t < 0.5f ? 2 * t * t : 1 - (float)Math.Pow(2 - 2 * t, 2) / 2;
                case Ease.InOutQuart:
                    return t < 0.5f ? 8 * t * t * t * t : 1 - (float)Math.Pow(2 - 2 * t, 4) / 2;
                default:
                    return 1 - (1 - t) * (1 - t);
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tweener> tweens = new List<Tweener>();

        /// <summary>begin reads the start value when the tween starts and gives the step to apply.</summary>
        internal static Tweener To(Component target, float duration, Func<Action<float>> begin)
        {
            Tweener tween = new Tweener { target = target, begin = begin, start = Host.Now, duration = duration };
            tweens.Add(tween);
            return tween;
        }

        /// <summary>Moves each tween to the time now; a finished one ends exactly on its end value.</summary>
        internal static void Step(long now)
        {
            foreach (Tweener tween in tweens.ToList())
            {
                if (tween.target.destroyed)
                {
                    tweens.Remove(tween);
                    continue;
                }
                float elapsed = now - tween.start - tween.delay * 1000;
                if (elapsed < 0) continue;
                if (tween.apply == null) tween.apply = tween.begin();
                float t = Math.Min(1, elapsed / (tween.duration * 1000));
                tween.apply(tween.Eased(t));
                if (t >= 1) tweens.Remove(tween);
            }
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>Moves the value that get reads and set writes from where it is at the start to endValue.</summary>
        static Tweener ToVector(Transform target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 endValue)
        {
            return DOTween.To(target, duration, () =>
            {
                Vector3 from = get();
                return k => set(from + (endValue - from) * k);
            });
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return ToVector(target, duration, () => target.position, v => target.position = v, endValue);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return ToVector(target, duration, () => target.localPosition, v => target.localPosition = v, endValue);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return ToVector(target, duration, () => target.localScale, v => target.localScale = v, endValue);
        }

        /// <summary>Turns to the Euler angles given, each part of the rotation moving straight.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            Quaternion b = Quaternion.Euler(endValue.x, endValue.y, endValue.z);
            return DOTween.To(target, duration, () =>
            {
                Quaternion a = target.rotation;
                return k => target.rotation = new Quaternion(
                    a.x + (b.x - a.x) * k, a.y + (b.y - a.y) * k, a.z + (b.z - a.z) * k, a.w + (b.w - a.w) * k);
            });
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return DOTween.To(target, duration, () =>
            {
                float from = target.color.a;
                return k =>
                {
                    Color colour = target.color;
                    colour.a = from + (endValue - from) * k;
                    target.color = colour;
                };
            });
        }
    }
}
