/// <summary>
/// Single Alert buttons, combined as (uint)YES | (uint)NO. The value is also the detail the close handler gets.
/// </summary>
public enum AlertType : uint
{
    YES = Alert.YES,
    NO = Alert.NO,
}
