/// <summary>
/// String constants naming the events that treasure stone rows and screens pass through their event
/// handlers. Each value equals its own constant name, so handlers can compare against the constant
/// or the matching literal.
/// </summary>
public class TreasureStoneEventType
{
    public const string CHOOSE_TREASURE_TO_INSERT = "CHOOSE_TREASURE_TO_INSERT";
    public const string UPDATE_SELECTED_TREASURE = "UPDATE_SELECTED_TREASURE";
    /// <summary>
    /// UITreasureStoneInsertItemRenderer raises this event with the literal string instead of the
    /// constant, so the value must stay equal to it.
    /// </summary>
    public const string CLICK_STONE = "CLICK_STONE";
    /// <summary>
    /// Raised by the gamble detail row's use button, with that row's TreasureStoneValue as data.
    /// </summary>
    public const string DO_INSERT_STONE = "DO_INSERT_STONE";
    public const string SHOW_LIST_POPUP = "SHOW_LIST_POPUP";
    public const string SHOW_IDENTIFY_STONE = "SHOW_IDENTIFY_STONE";
    public const string CLICK_STONE_ICON = "CLICK_STONE_ICON";

    public const string GET_GAMBLE_INIT_SUCCEED = "GET_GAMBLE_INIT_SUCCEED";
    public const string GAMBLE_STONE_SUCCEED = "GAMBLE_STONE_SUCCEED";
    public const string CLOSE_STONE_GAMBLE = "CLOSE_STONE_GAMBLE";

    public const string OPEN_TREASURE_STONE_STORE = "OPEN_TREASURE_STONE_STORE";
    public const string CLOSE_SHOP = "CLOSE_SHOP";
    /// <summary>
    /// Raised by store rows with their XmlGemExchange entry as data.
    /// </summary>
    public const string CLICK_EXCHAGE = "CLICK_EXCHAGE";
    public const string CLICK_INSERT = "CLICK_INSERT";
    public const string STONE_EXCHANGE_SUCCEED = "STONE_EXCHANGE_SUCCEED";

    public const string CLICK_GAMBLE_REWARD = "CLICK_GAMBLE_REWARD";
    public const string DO_INSERT_STONE_SUCCEEED = "DO_INSERT_STONE_SUCCEEED";

}
