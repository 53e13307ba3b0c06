/// <summary>
/// Pairs a message string with its time_str, with no further behaviour.
/// </summary>
public class CopperMsgVO
{
    public string message;
    public string time_str;

    public CopperMsgVO()
    {
    }
}
