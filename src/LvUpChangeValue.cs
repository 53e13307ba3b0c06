/// <summary>
/// Pairs a beforeStr string with an afterStr string.
/// </summary>
public class LvUpChangeValue
{
    public string afterStr;
    public string beforeStr;
}
