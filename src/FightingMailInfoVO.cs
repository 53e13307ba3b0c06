/// <summary>
/// Pairs a mail title with its message text.
/// </summary>
public class FightingMailInfoVO
{
    public string title;
    public string message;
}
