// Stand-in for DOTween's DG.Tweening.TweenSettingsExtensions: the settings and sequence building that the scripts chain.
using DG.Tweening.Core;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.easeType = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        // true: the tween runs on unscaled time, so it moves while Time.timeScale is 0.
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            return Insert(s, s.duration, t);
        }

        // Starts together with the tween added last.
        public static Sequence Join(this Sequence s, Tween t)
        {
            return Insert(s, s.lastInsertTime, t);
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.lastInsertTime = s.duration;
            s.duration += interval;
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.Insert(s.duration, new SequenceCallback(callback), 0);
            return s;
        }

        // The sequence takes the tween over: it no longer runs on its own, and its delay becomes a gap before it.
        static Sequence Insert(Sequence s, float at, Tween t)
        {
            DOTween.Unregister(t);
            s.Insert(at + t.delay, t, t.duration);
            t.delay = t.elapsedDelay = 0;
            return s;
        }
    }
}
