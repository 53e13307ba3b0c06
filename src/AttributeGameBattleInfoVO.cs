/// <summary>
/// Opponent of an attribute game stage: who, the stage rule, its score and the heroes shown.
/// </summary>
public class AttributeGameBattleInfoVO
{
    public int rule;
    public string nickName;
    public string family_name;
    public int level;
    public int power;
    public int level_num;
    public int[] heroId;
}
