// Small replacement for DOTween (DG.Tweening), written for this project: tweens of a Transform's
// local position and rotation, eased and looped, driven each frame by a behaviour of its own.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InOutQuad
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum RotateMode
    {
        FastBeyond360
    }

    public class Tweener
    {
        static TweenRunner runner;

        Transform target;
        readonly Action<Vector3> apply;
        readonly Vector3 from;
        readonly Vector3 to;
        readonly float duration;
        float elapsed;
        int loops = 1;
        LoopType loopType;
        Ease ease;

        internal Tweener(Transform target, Vector3 from, Vector3 to, float duration, Action<Vector3> apply)
        {
            this.target = target;
            this.from = from;
            this.to = to;
            this.duration = duration;
            this.apply = apply;
            if (!runner)
            {
                runner = new GameObject("[DOTween]").AddComponent<TweenRunner>();
            }
            runner.tweens.Add(this);
        }

        public Tweener SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        /// <summary>
        /// loops -1 repeats forever; Yoyo goes back and forth, Restart starts over.
        /// </summary>
        public Tweener SetLoops(int loops, LoopType loopType)
        {
            this.loops = loops;
            this.loopType = loopType;
            return this;
        }

        internal void Kill() => target = null;

        /// <summary>
        /// Moves the target on; false once the tween has ended or its target is gone.
        /// </summary>
        internal bool Step(float deltaTime)
        {
            if (!target)
            {
                return false;
            }
            elapsed += deltaTime;
            int cycle = (int)(elapsed / duration);
            bool done = loops >= 0 && cycle >= loops;
            float t = done ? 1 : elapsed / duration - cycle;
            if (done)
            {
                cycle = loops - 1;
            }
            if (loopType == LoopType.Yoyo && cycle % 2 == 1)
            {
                t = 1 - t;
            }
            if (ease == Ease.InOutQuad)
            {
                t = t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
            }
            apply(from + (to - from) * t);
            return !done;
        }
    }

    class TweenRunner : MonoBehaviour
    {
        internal readonly List<Tweener> tweens = new List<Tweener>();

        void Update()
        {
            foreach (Tweener tween in tweens.ToArray())
            {
                if (!tween.Step(Time.deltaTime))
                {
                    tweens.Remove(tween);
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            Vector3 start = target.localPosition;
            return new Tweener(target, start, new Vector3(start.x, endValue, start.z), duration,
                value => target.localPosition = new Vector3(target.localPosition.x, value.y, target.localPosition.z));
        }

        /// <summary>
        /// Turns through the Euler angles between the start and endValue, beyond 360 if need be.
        /// </summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            return new Tweener(target, target.localEulerAngles, endValue, duration, value => target.localEulerAngles = value);
        }
    }

    /// <summary>
    /// Inspector-set tween: a local move of its object to endValueV3 over duration.
    /// </summary>
    public class DOTweenAnimation : MonoBehaviour
    {
        public Vector3 endValueV3;
        public float duration = 1;
        Vector3? start;
        Tweener tween;

        public void DORestart()
        {
            tween?.Kill();
            start ??= transform.localPosition;
            transform.localPosition = start.Value;
            tween = new Tweener(transform, start.Value, endValueV3, duration, value => transform.localPosition = value);
        }
    }
}
