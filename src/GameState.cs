/// <summary>
/// States of a store level, in play order: every state from Shift on belongs to a running or
/// closing shift.
/// </summary>
public enum GameState
{
    Intro,
    Idle,
    FreeWalk,
    EditShop,
    Shift,
    ShiftClosing,
    PostShift
}
