namespace WPFramework
{
    /// <summary>
    /// Event types raised by shared controls.
    /// </summary>
    public class TypeEvent
    {
        /// <summary>
        /// A button of a popup's button row was clicked (PopupBtnItemRendererController).
        /// </summary>
        public const string CLICK_POPUP_BTN = "ClickPopupBtn";
    }
}
