/// <summary>
/// Button sets of Alert.Show.
/// </summary>
public class AlertButtonEvent
{
    /// <summary>
    /// One confirm button, the same as Alert.OK.
    /// </summary>
    public const uint OK = Alert.OK;
}
