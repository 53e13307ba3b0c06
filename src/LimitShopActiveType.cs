/// <summary>
/// openType of LimitShopPopup: 1 after a tower challenge, 2 after a dungeon stage.
/// </summary>
public enum LimitShopActiveType
{
    TOWER = 1,
}
