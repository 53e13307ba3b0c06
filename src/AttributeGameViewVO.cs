/// <summary>
/// Attribute game view reply; natureFlag is set by the screen (1 once the blessing list was closed).
/// </summary>
public class AttributeGameViewVO
{
    public AttributeGameInfoVO info;
    public int natureFlag;
}
