/// <summary>
/// Attribute game stage view reply.
/// </summary>
public class AttributeGameBattleViewVO
{
    public AttributeGameBattleInfoVO info;
}
