/// <summary>
/// Shared depth numbers; Alert at 888 is the largest of them.
/// </summary>
public class DepthConfig
{
    public const int Alert = 888;

    public const int Popup = 45;

    public const int Battle = 99;

    public const int HandUpBattle = 30;
}
