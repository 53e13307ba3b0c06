/// <summary>
/// Dialog kinds of GoldBuyWin; 5 is the tower reset.
/// </summary>
public enum BuyGoldDialogTypes
{
    TOWER_LEFT_REPET = 5,
}
