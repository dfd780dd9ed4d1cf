// Stand-in for DOTween's Ease, LogBehaviour and TweenCallback (DG.Tweening), with the curves of the eases used (DG.Tweening.Core).
using System;

namespace DG.Tweening
{
    public enum Ease
    {
        OutQuad, // DOTween's default for tweens without SetEase
        OutSine,
        InOutSine,
        OutBounce
    }

    public enum LogBehaviour
    {
        Default
    }

    public delegate void TweenCallback();
}

namespace DG.Tweening.Core
{
    internal static class EaseManager
    {
        // Robert Penner's curves, as DOTween uses them: t runs 0..1, the result 0..1 (bounce stays within).
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return (float)(-0.5 * (Math.Cos(Math.PI * t) - 1));
                case Ease.OutBounce:
                    if (t < 1 / 2.75f) return 7.5625f * t * t;
                    if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f;
                    return 7.5625f * t * t + 0.984375f;
                default: return -t * (t - 2);
            }
        }
    }
}
