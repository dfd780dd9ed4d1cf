// Stand-in for DOTween's Tween, Tweener and Sequence (DG.Tweening) and their base ABSSequentiable (DG.Tweening.Core): plain timelines advanced by DOTween.ManualUpdate.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;

namespace DG.Tweening.Core
{
    // What a Sequence holds: a tween or a callback, placed at a time on the sequence's timeline.
    public abstract class ABSSequentiable
    {
        internal float sequencedPosition;
    }

    internal sealed class SequenceCallback : ABSSequentiable
    {
        internal readonly TweenCallback callback;
        internal bool fired;

        internal SequenceCallback(TweenCallback callback)
        {
            this.callback = callback;
        }
    }
}

namespace DG.Tweening
{
    public abstract class Tween : ABSSequentiable
    {
        internal float duration, delay, elapsedDelay, position;
        internal Ease easeType = Ease.OutQuad; // DOTween's default ease
        internal bool isIndependentUpdate, startupDone, active = true;

        // Moves the playhead to time (held within 0..duration) and applies it; false when the tween failed
        // (its target was destroyed, or its setter threw in safe mode).
        internal abstract bool Goto(float time);

        internal bool IsComplete { get { return startupDone && position >= duration; } }

        // Back to the start, the start values applied again (Restart).
        internal virtual void Rewind()
        {
            position = 0;
            elapsedDelay = 0;
        }

        internal virtual void Deactivate()
        {
            active = false;
        }
    }

    // A tween of one value. The start value is read when the tween first runs (after its delay, or when its
    // sequence reaches it), never at creation; every later step applies start..end at the eased fraction.
    public class Tweener : Tween
    {
        readonly UnityEngine.Object target;
        readonly Func<Action<float>> startup; // reads the start value and returns the setter for a fraction
        Action<float> apply;
        internal bool noEase; // punches follow plain time

        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> startup)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            DOTween.Register(this);
        }

        // A tween of one float, from its value when the tween starts to endValue.
        internal static Tweener To(UnityEngine.Object target, float duration, float endValue, Func<float> getter, Action<float> setter)
        {
            return new Tweener(target, duration, () =>
            {
                float a = getter();
                return e => setter(a + (endValue - a) * e);
            });
        }

        internal override bool Goto(float time)
        {
            if (target == null) return false; // a destroyed target stops the tween
            position = time < 0 ? 0 : time > duration ? duration : time;
            float f = duration > 0 ? position / duration : 1;
            return DOTween.Safe(() =>
            {
                if (!startupDone)
                {
                    apply = startup();
                    startupDone = true;
                }
                apply(noEase ? f : EaseManager.Evaluate(easeType, f));
            });
        }

        internal override void Rewind()
        {
            base.Rewind();
            if (startupDone) Goto(0);
        }
    }

    public sealed class Sequence : Tween
    {
        // Ordered by position, then by the order they were added.
        readonly List<ABSSequentiable> items = new List<ABSSequentiable>();
        internal float lastInsertTime; // where Join puts the next tween

        internal void Insert(float at, ABSSequentiable item, float length)
        {
            item.sequencedPosition = at;
            int i = items.Count;
            while (i > 0 && items[i - 1].sequencedPosition > at) i--;
            items.Insert(i, item);
            lastInsertTime = at;
            if (at + length > duration) duration = at + length;
        }

        internal override bool Goto(float time)
        {
            position = time < 0 ? 0 : time > duration ? duration : time;
            startupDone = true;
            for (int i = 0; i < items.Count && items[i].sequencedPosition <= position; i++)
            {
                if (items[i] is SequenceCallback c)
                {
                    if (c.fired) continue;
                    c.fired = true;
                    DOTween.Safe(() => c.callback());
                }
                else
                {
                    Tween t = (Tween)items[i];
                    if (t.IsComplete || t.Goto(position - t.sequencedPosition)) continue;
                    // A failed nested tween leaves the sequence, which goes on unless nothing else is in it.
                    if (items.Count == 1) return false;
                    t.Deactivate();
                    items.RemoveAt(i--);
                }
            }
            return true;
        }

        internal override void Rewind()
        {
            base.Rewind();
            for (int i = items.Count - 1; i >= 0; i--)
            {
                if (items[i] is SequenceCallback c) c.fired = false;
                else ((Tween)items[i]).Rewind();
            }
        }

        internal override void Deactivate()
        {
            base.Deactivate();
            foreach (ABSSequentiable item in items)
                if (item is Tween t) t.Deactivate();
        }
    }
}
