/*
 * Prefab names kept as string constants; a loader is given these strings as they stand, so each
 * value must match its prefab's file name exactly, including case.
 */
namespace WPFramework
{
    /// <summary>
    /// Names of the prefabs under Modules/Controls that the strengthen, sell and treasure popups load.
    /// </summary>
    public class AssetName
    {
        public const string STRENGTHEN_MATERIAL_POPUP = "StrengthenMaterialPopup";
        public const string SELL_FILTER_PANEL = "SellFilterPanel";
        public const string TREASURE_SELL_FILTER_PANEL = "TreasureSellFilterPanel";
        public const string SELL_ITEM_POPUP = "SellItemPopup";
        public const string TREASURE_MATERIAL_ITEM_RENDERER = "TreasureMaterialItemRenderer";
        public const string HERO_MATERIAL_ITEM_RENDERER = "HeroMaterialItemRenderer";
        public const string TREASURE_BODY_RENDER = "TreasureBodyRender";
        public const string POPUP_BTN_ITEM_RENDERER = "PopupBtnItemRenderer";
        /// <summary>
        /// Changing a value only changes which prefab is asked for; the prefab file must be renamed
        /// to match.
        /// </summary>
        public const string TREASURE_BASE_POPUP = "TreasureBasePopup";
    }
}
