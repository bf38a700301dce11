// Stand-in for DG.Tweening: a small tween replacement. Tweens advance on the engine's frames,
// run by a behaviour of their own that the scene's loading destroys with the rest.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    public delegate void TweenCallback();

    public enum Ease { OutQuad, Linear }

    public enum LoopType { Yoyo }

    public class Tweener
    {
        internal Func<float> getter;
        internal Action<float> setter;
        internal float from, to, duration, elapsed;
        internal bool started;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType;
        internal TweenCallback onComplete;

        public Tweener SetEase(Ease ease) { this.ease = ease; return this; }

        /// <summary>-1 loops forever.</summary>
        public Tweener SetLoops(int loops, LoopType loopType) { this.loops = loops; this.loopType = loopType; return this; }

        public Tweener OnComplete(TweenCallback action) { onComplete = action; return this; }

        /// <summary>Moves on by one frame; false once the tween is complete.</summary>
        internal bool Advance(float dt)
        {
            if (!started)
            {
                started = true;
                from = getter();
            }
            elapsed += dt;
            int cycle = duration <= 0 ? 0 : (int)(elapsed / duration);
            bool done = loops >= 0 && cycle >= Math.Max(loops, 1);
            float t = done || duration <= 0 ? 1 : elapsed / duration - cycle;
            bool back = loopType == LoopType.Yoyo && (done ? Math.Max(loops, 1) - 1 : cycle) % 2 == 1;
            if (back) t = 1 - t;
            float e = ease == Ease.Linear ? t : -t * (t - 2);
            setter(from + (to - from) * e);
            if (done && onComplete != null) onComplete();
            return !done;
        }
    }

    public class DOTweenComponent : MonoBehaviour
    {
        internal readonly List<Tweener> tweens = new List<Tweener>();

        void Update()
        {
            foreach (Tweener t in tweens.ToArray())
                if (!t.Advance(Time.deltaTime)) tweens.Remove(t);
        }
    }

    public static class DOTween
    {
        static DOTweenComponent runner;

        public static void Init() { }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            if (runner == null) runner = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
            Tweener t = new Tweener { getter = () => getter(), setter = v => setter(v), to = endValue, duration = duration };
            runner.tweens.Add(t);
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOTween.To(() => target.localScale.x, v => target.localScale = new Vector3(v, v, v), endValue, duration);
        }
    }
}
