/// <summary>
/// Curve shapes that EaseCurve builds.
/// </summary>
public enum EaseTypes
{
    EaseInOut,
    EaseIn,
    EaseOut,
    BounceBack,
    Overshoot,
    BounceBackOvershoot
}
