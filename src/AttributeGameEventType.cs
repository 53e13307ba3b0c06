/// <summary>
/// Event names of the attribute game screens and of AttributeGameModel.
/// </summary>
public static class AttributeGameEventType
{
    /// <summary>
    /// Each value is its own name written out. Senders and observers match on this exact text, so
    /// changing a value stops every listener keyed on the old string.
    /// </summary>
    public const string ON_CLICK_ATTRIBUTE_BOX = "ON_CLICK_ATTRIBUTE_BOX";
    public const string ON_CLICK_ATTRIBUTE_ITEM = "ON_CLICK_ATTRIBUTE_ITEM";
    public const string ON_CLICK_ATTRIBUTE_NATURE = "ON_CLICK_ATTRIBUTE_NATURE";
    public const string OPEN_ATTRIBUTE_VIEW_RESULE = "OPEN_ATTRIBUTE_VIEW_RESULE";
    public const string OPEN_BATTLE_VIEW_RESULT = "OPEN_BATTLE_VIEW_RESULT";
    public const string OPEN_ATTRIBUTE_NATURE_RESULT = "OPEN_ATTRIBUTE_NATURE_RESULT";
    public const string ADD_ATTRIBUTE_RESULT = "ADD_ATTRIBUTE_RESULT";
    public const string ON_CLICK_ATTRIBUTE_NATURE_CLOSE = "ON_CLICK_ATTRIBUTE_NATURE_CLOSE";
    public const string ON_CLICK_ATTRIBUTE_FIGHT = "ON_CLICK_ATTRIBUTE_FIGHT";
    /// <summary>
    /// Shop, explain and reset are raised by AttributeGameView's buttons with its current view
    /// data; reset is raised only once that data exists.
    /// </summary>
    public const string ON_CLICK_ATTRIBUTE_SHOP = "ON_CLICK_ATTRIBUTE_SHOP";
    public const string ON_CLICK_ATTRIBUTE_EXPLAIN = "ON_CLICK_ATTRIBUTE_EXPLAIN";
    public const string ON_CLICK_ATTRIBUTE_RESET = "ON_CLICK_ATTRIBUTE_RESET";
}
