/// <summary>
/// Holds silver, soul and exp amounts, a difficulty and an itemList collection.
/// </summary>
public class FubenMopUpRewardData
{
    public int silverNum;
    public int soulNum;
    public int expNum;
    public int difficulty;
    public ListCollection itemList;
}
