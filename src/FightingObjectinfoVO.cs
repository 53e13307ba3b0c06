/// <summary>
/// Holds a FightingUserInfoVO, costnum, a ResourceValue chip array and an attribute.
/// </summary>
public class FightingObjectinfoVO
{
    public FightingUserInfoVO info;
    public int costnum;
    public ResourceValue[] chip;
    public FightingAttributeVO attribute;
}
