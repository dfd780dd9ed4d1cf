/// <summary>
/// Play events that advance quests.
/// </summary>
public enum QuestTrigger
{
    PickupProduct,
    SellProduct,
    CustomerCheckout,
    StockProduct,
    QuickBonus,
    FindMouse
}
