/// <summary>
/// Button sets of Alert.Show, passed as (uint).
/// </summary>
public enum AlertButtonType : uint
{
    /// <summary>
    /// Confirm (detail 1) and cancel (detail 2), the same as Alert.OK_CANCEL.
    /// </summary>
    OKCANCEL = Alert.OK_CANCEL,
}
