namespace WPFramework
{
    /// <summary>
    /// Event types that list item renderers raise through their eventHandler.
    /// </summary>
    public class ListItemEvent
    {
        /// <summary>
        /// A material row was ticked or unticked (UITreasureMaterialItemRenderer, UIHeroMaterialItemRenderer, ...).
        /// </summary>
        public const string CHANGE = "Change";
    }
}
