// Stand-in for DOTween's DG.Tweening.TweenExtensions: the controls the scripts call on a running tween.
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        // False once the tween has completed (and been auto-killed) or stopped.
        public static bool IsActive(this Tween t)
        {
            return t.active;
        }

        // Back to the start values and played again from the beginning, delay included.
        public static void Restart(this Tween t)
        {
            if (t.active) t.Rewind();
        }

        // Stops the tween (a sequence with the tweens in it) where it is; none of it runs again.
        public static void Kill(this Tween t)
        {
            DOTween.Kill(t);
        }
    }
}
