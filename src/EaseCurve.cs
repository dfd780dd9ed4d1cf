/*
 * Turns an EaseTypes value into a two-key AnimationCurve running from (0,0) to (1,1), shaped only
 * by the key tangents, and evaluates it at a fraction.
 */
using UnityEngine;

public class EaseCurve
{
    public static float GetEaseValue(EaseTypes type, float fraction)
    {
        // A new curve is built on every call.
        AnimationCurve curve = EaseTypeToCurve(type);
        return curve.Evaluate(fraction);
    }

    public static AnimationCurve EaseTypeToCurve(EaseTypes type)
    {
        switch (type)
        {
            case (EaseTypes.EaseInOut):
                return GetEaseInOutCurve();
            case (EaseTypes.EaseIn):
                return GetEaseInCurve();
            case (EaseTypes.EaseOut):
                return GetEaseOutCurve();
            case (EaseTypes.BounceBack):
                return GetBounceBackCurve();
            case (EaseTypes.Overshoot):
                return GetOvershootCurve();
            case (EaseTypes.BounceBackOvershoot):
                return GetBounceBackOvershootCurve();
            default:
                // Any other type falls back to a straight line.
                return GetLinearCurve();
        }
    }

    public static AnimationCurve GetEaseInOutCurve()
    {
        // Keys without tangents have flat slopes, which gives a slow start and a slow finish.
        var curve = new AnimationCurve(new Keyframe[] {
            new Keyframe(0, 0),
            new Keyframe(1, 1)
        });
        return curve;
    }

    public static AnimationCurve GetEaseInCurve()
    {
        // Tangents are given in then out; a steep slope only on arrival makes the start slow and
        // the end fast.
        var curve = new AnimationCurve(new Keyframe[] {
            new Keyframe(0, 0),
            new Keyframe(1, 1, 2, 0)
        });
        return curve;
    }

    public static AnimationCurve GetEaseOutCurve()
    {
        // A steep slope only on leaving the start makes the start fast and the end slow.
        var curve = new AnimationCurve(new Keyframe[] {
            new Keyframe(0, 0, 0, 2),
            new Keyframe(1, 1)
        });
        return curve;
    }

    public static AnimationCurve GetBounceBackCurve()
    {
        // A start slope of -5 dips the curve below 0 before it climbs to 1.
        var curve = new AnimationCurve(new Keyframe[] {
            new Keyframe(0, 0, 0, -5),
            new Keyframe(1, 1),
        });
        return curve;
    }

    public static AnimationCurve GetOvershootCurve()
    {
        // Arriving at slope -5 means the curve rises above 1 and comes back down to it.
        var curve = new AnimationCurve(new Keyframe[] {
            new Keyframe(0, 0),
            new Keyframe(1, 1, -5, 0),
        });
        return curve;
    }

    public static AnimationCurve GetBounceBackOvershootCurve()
    {
        var curve = new AnimationCurve(new Keyframe[] {
            new Keyframe(0, 0, 0, -5),
            new Keyframe(1, 1, -5, 0),
        });
        return curve;
    }

    public static AnimationCurve GetLinearCurve()
    {
        // A slope of 1 at both ends matches the straight line, so the result equals the fraction.
        var curve = new AnimationCurve(new Keyframe[] {
            new Keyframe(0, 0,0,1),
            new Keyframe(1, 1,1,0)
        });
        return curve;
    }
}
