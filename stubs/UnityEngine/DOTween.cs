// Stand-in for DOTween and DOTween Pro's DOTweenAnimation (DG.Tweening; the package can't be had here): tweens jump to their end value and complete after their duration.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal Component target;
        internal float duration;
        internal float elapsed;
        internal TweenCallback onComplete;

        private static readonly List<Tween> s_Pending = new List<Tween>();

        static Tween()
        {
            Host.Ticked += Tick;
        }

        internal static void Add(Tween t)
        {
            s_Pending.Add(t);
        }

        // Runs once per frame; a tween whose target was destroyed is dropped without its callback.
        private static void Tick()
        {
            foreach (Tween t in s_Pending.ToArray())
            {
                if (t.target == null)
                {
                    s_Pending.Remove(t);
                    continue;
                }
                t.elapsed += Time.deltaTime;
                if (t.elapsed < t.duration)
                    continue;
                s_Pending.Remove(t);
                if (t.onComplete == null)
                    continue;
                try
                {
                    t.onComplete();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
            }
        }
    }

    public class Tweener : Tween
    {
        internal Tweener(Component target, float duration)
        {
            this.target = target;
            this.duration = duration;
            Add(this);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            target.position = endValue;
            return new Tweener(target, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            target.localScale = Vector3.one * endValue;
            return new Tweener(target, duration);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    // A tween set up on an object in the editor; nothing is animated here, but its onComplete
    // event (wired in the prefab file) fires duration seconds after each restart.
    public class DOTweenAnimation : MonoBehaviour
    {
        public float duration = 1f;
        public UnityEngine.Events.UnityEvent onComplete = new UnityEngine.Events.UnityEvent();

        public DOTweenAnimation() { }

        public void DORestart(bool fromHere = false)
        {
            new Tweener(this, duration).OnComplete(onComplete.Invoke);
        }
    }
}
