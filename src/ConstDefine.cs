namespace WPFramework
{
    /// <summary>
    /// Separators of the multi-value table fields ("a,b|c,d") and the one-button Alert style.
    /// </summary>
    public class ConstDefine
    {
        public const char SEPARATOR_SIGN_VERTICAL_BAR = '|';
        public const char SEPARATOR_SIGN_C = ',';

        /// <summary>
        /// A single confirm button, the same as Alert.OK.
        /// </summary>
        public const uint ALERT_BUTTON_ONE = Alert.OK;
    }
}
