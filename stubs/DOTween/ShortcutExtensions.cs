// Stand-in for DOTween's DG.Tweening.ShortcutExtensions: the Transform and AudioSource tweens the scripts start.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            if (endValue < 0) endValue = 0;
            else if (endValue > 1) endValue = 1;
            return Tweener.To(target, duration, endValue, () => target.volume, v => target.volume = v);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 a = target.position;
                return e =>
                {
                    Vector3 v = Vector3.LerpUnclamped(a, endValue, e);
                    target.position = snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v;
                };
            });
        }

        // The single-axis tweens change only their axis and leave the others as they are at each step.
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return Tweener.To(target, duration, endValue, () => target.localPosition.x, v => { Vector3 p = target.localPosition; p.x = v; target.localPosition = p; });
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Tweener.To(target, duration, endValue, () => target.localPosition.y, v => { Vector3 p = target.localPosition; p.y = v; target.localPosition = p; });
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return Rotate(target, duration, () => endValue);
        }

        // The end rotation is found when the tween starts, from where the transform is then.
        public static Tweener DOLookAt(this Transform target, Vector3 towards, float duration)
        {
            return Rotate(target, duration, () => Quaternion.LookRotation(towards - target.position).eulerAngles);
        }

        // RotateMode.Fast: each Euler angle takes the shorter way round.
        static Tweener Rotate(Transform target, float duration, Func<Vector3> endValue)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 a = target.rotation.eulerAngles, b = endValue();
                Vector3 change = new Vector3(ShortAngle(b.x - a.x), ShortAngle(b.y - a.y), ShortAngle(b.z - a.z));
                return e => target.rotation = Quaternion.Euler(a + change * e);
            });
        }

        static float ShortAngle(float angle)
        {
            angle %= 360;
            return angle > 180 ? angle - 360 : angle < -180 ? angle + 360 : angle;
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 a = target.localScale;
                return e => target.localScale = Vector3.LerpUnclamped(a, endValue, e);
            });
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Tweener.To(target, duration, endValue, () => target.localScale.y, v => { Vector3 s = target.localScale; s.y = v; target.localScale = s; });
        }

        // Punches add a decaying swing to the value the tween starts from, and end back on it.
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            return Punch(target, duration, vibrato, elasticity, () =>
            {
                Vector3 a = target.localScale;
                return k => target.localScale = a + punch * k;
            });
        }

        // In the transform's own axes, as DOTween punches the local Euler angles.
        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10)
        {
            return Punch(target, duration, vibrato, 1, () =>
            {
                Quaternion a = target.rotation;
                return k => target.rotation = a * Quaternion.Euler(punch * k);
            });
        }

        // As DOTween's punch: vibrato swings a second, each ending on a peak that alternates between +1 and
        // -elasticity and shrinks linearly, the last one back to 0; k runs straight from peak to peak.
        static Tweener Punch(Transform target, float duration, int vibrato, float elasticity, Func<Action<float>> startup)
        {
            int swings = Math.Max(2, (int)(vibrato * duration));
            Func<int, float> peak = i => i < 0 || i >= swings - 1 ? 0 : (1 - (i + 1f) / swings) * (i % 2 == 0 ? 1 : -elasticity);
            Tweener t = new Tweener(target, duration, () =>
            {
                Action<float> set = startup();
                return f =>
                {
                    float x = f * swings;
                    int i = (int)x;
                    set(peak(i - 1) + (peak(i) - peak(i - 1)) * (x - i));
                };
            });
            t.noEase = true;
            return t;
        }
    }
}
