// Stand-in for DOTween (Demigiant's tweening library, DG.Tweening): tweens, sequences, eases and
// loops, run every frame of the engine stand-in (EngineStandIn.Host.FrameUpdate) over Time.deltaTime.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, OutQuad, InOutQuad, OutCubic }

    public enum LoopType { Restart, Yoyo, Incremental }

    public enum RotateMode { Fast }

    public enum UpdateType { Fixed }

    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            EngineStandIn.Host.FrameUpdate += Update;
        }

        internal static void Add(Tween t)
        {
            tweens.Add(t);
        }

        internal static void Remove(Tween t)
        {
            tweens.Remove(t);
        }

        private static void Update()
        {
            foreach (var t in tweens.ToArray())
            {
                if (!t.active || t.inSequence)
                    continue;
                if (t.TargetGone())
                    t.Kill();
                else
                    t.Advance(Time.deltaTime);
            }
        }

        public static Tweener To(DG.Tweening.Core.DOGetter<int> getter, DG.Tweening.Core.DOSetter<int> setter, int endValue, float duration)
        {
            return new Tweener(null, duration, () =>
            {
                int start = getter();
                return e => setter((int)Math.Round(start + (endValue - start) * e));
            });
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
                case Ease.OutCubic: return (t - 1f) * (t - 1f) * (t - 1f) + 1f;
                default: return -t * (t - 2f);
            }
        }
    }

    public abstract class Tween
    {
        internal readonly UnityEngine.Object target;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool autoKill = true;
        internal bool active = true;
        internal bool playing = true;
        internal bool started;
        internal bool isComplete;
        internal bool inSequence;
        internal float position;
        internal TweenCallback onComplete;
        internal TweenCallback onKill;

        protected Tween(UnityEngine.Object target)
        {
            this.target = target;
            DOTween.Add(this);
        }

        internal float FullDuration
        {
            get { return duration * loops; }
        }

        internal virtual bool TargetGone()
        {
            return (object)target != null && target == null;
        }

        // Reads the start values (once, at the first start, as DOTween does).
        protected abstract void Startup();

        // Shows the tween at time loopTime of loop number loopIndex.
        internal abstract void Render(float loopTime, int loopIndex);

        // Shows the start values again, for Restart.
        internal abstract void Rewind();

        internal virtual void Despawn()
        {
        }

        internal void Advance(float dt)
        {
            if (!playing || isComplete)
                return;
            if (!started)
            {
                started = true;
                Startup();
            }
            position += dt;
            if (loops >= 0 && position >= duration * loops)
            {
                Complete();
                return;
            }
            int loopIndex = duration > 0f ? (int)(position / duration) : 0;
            Render(position - loopIndex * duration, loopIndex);
        }

        // Time of a tween inside a sequence: jumps to the given time, reporting completion once.
        internal void GotoInSequence(float time)
        {
            if (time < 0f)
                return;
            if (!started)
            {
                started = true;
                Startup();
            }
            position = Math.Min(time, duration * loops);
            if (position >= duration * loops)
            {
                Render(duration, loops - 1);
                if (!isComplete)
                {
                    isComplete = true;
                    if (onComplete != null)
                        onComplete();
                }
                return;
            }
            int loopIndex = duration > 0f ? (int)(position / duration) : 0;
            Render(position - loopIndex * duration, loopIndex);
        }

        /// <summary>
        /// A loops value of -1 counts as one loop here. The tween jumps to the end of its first
        /// loop, completes and, with autoKill, is killed. In DOTween, Complete has no effect on
        /// infinitely looping tweens.
        /// </summary>
        public void Complete()
        {
            if (!active || isComplete)
                return;
            if (!started)
            {
                started = true;
                Startup();
            }
            position = duration * Math.Max(loops, 1);
            Render(duration, Math.Max(loops, 1) - 1);
            isComplete = true;
            if (onComplete != null)
                onComplete();
            if (autoKill)
                Kill();
        }

        public void Kill(bool complete = false)
        {
            if (!active)
                return;
            if (complete)
            {
                bool keep = autoKill;
                autoKill = false;
                Complete();
                autoKill = keep;
            }
            active = false;
            DOTween.Remove(this);
            Despawn();
            if (onKill != null)
                onKill();
        }

        public void Restart()
        {
            if (!active)
                return;
            if (started)
                Rewind();
            position = 0f;
            isComplete = false;
            playing = true;
        }

        public YieldInstruction WaitForCompletion()
        {
            return new WaitForTween(this);
        }

        private class WaitForTween : YieldInstruction
        {
            private readonly Tween tween;

            public WaitForTween(Tween tween)
            {
                this.tween = tween;
            }

            public override bool keepWaiting
            {
                get { return tween.active && !tween.isComplete; }
            }
        }
    }

    public class Tweener : Tween
    {
        // Reads the start values and returns the setter of an eased position (0 = start, 1 = end).
        private readonly Func<Action<float>> setup;
        private Action<float> apply;

        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> setup) : base(target)
        {
            this.duration = duration;
            this.setup = setup;
        }

        protected override void Startup()
        {
            apply = setup();
        }

        internal override void Render(float loopTime, int loopIndex)
        {
            float t = duration > 0f ? Math.Min(loopTime / duration, 1f) : 1f;
            if (loopType == LoopType.Yoyo && loopIndex % 2 == 1)
                t = 1f - t;
            float e = DOTween.Evaluate(ease, t);
            if (loopType == LoopType.Incremental)
                e += loopIndex;
            apply(e);
        }

        internal override void Rewind()
        {
            apply(0f);
        }
    }

    public class Sequence : Tween
    {
        private readonly List<KeyValuePair<float, Tween>> children = new List<KeyValuePair<float, Tween>>();

        internal Sequence() : base(null)
        {
        }

        public Sequence Append(Tween t)
        {
            return Insert(duration, t);
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            // The child's loops value is kept as given, so a loops of -1 gives a negative
            // FullDuration when the sequence's length is worked out. DOTween turns an infinitely
            // looping nested tween into a single loop.
            t.inSequence = true;
            children.Add(new KeyValuePair<float, Tween>(atPosition, t));
            children.Sort((a, b) => a.Key.CompareTo(b.Key));
            duration = Math.Max(duration, atPosition + t.FullDuration);
            return this;
        }

        internal override bool TargetGone()
        {
            return children.Exists(c => c.Value.TargetGone());
        }

        protected override void Startup()
        {
        }

        internal override void Render(float loopTime, int loopIndex)
        {
            if (loopType == LoopType.Yoyo && loopIndex % 2 == 1)
                loopTime = duration - loopTime;
            foreach (var c in children)
                c.Value.GotoInSequence(loopTime - c.Key);
        }

        internal override void Despawn()
        {
            foreach (var c in children)
                c.Value.Kill();
        }

        internal override void Rewind()
        {
            for (int i = children.Count - 1; i >= 0; i--)
            {
                Tween t = children[i].Value;
                if (t.started)
                    t.Rewind();
                t.position = 0f;
                t.isComplete = false;
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        /// <summary>
        /// A loops value of 0 is stored as given, so Advance completes the tween on its first
        /// frame. DOTween turns 0 into one loop.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            t.autoKill = autoKillOnCompletion;
            return t;
        }

        // Fixed-step tweens advance with the frame's scaled time like the others.
        public static T SetUpdate<T>(this T t, UpdateType updateType) where T : Tween
        {
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            t.playing = false;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onKill = action;
            return t;
        }
    }
}
