/// <summary>
/// States of a product on the tray, in order: queued for making, committed (thrown), final.
/// </summary>
public enum TrayProductState
{
    Queued,
    Commited,
    Final
}
