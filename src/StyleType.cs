/// <summary>
/// Button sets of Alert.Show.
/// </summary>
public class StyleType
{
    /// <summary>
    /// Confirm (detail 1) and cancel (detail 2), the same as Alert.YESNO.
    /// </summary>
    public const uint Yes_and_No = Alert.YESNO;
}
