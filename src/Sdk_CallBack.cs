/// <summary>
/// First field of the SDK callback strings; 1 is success, as the other platforms test it.
/// </summary>
public enum Sdk_CallBack
{
    CallBack_Success = 1,
}
