/// <summary>
/// Holds difficultyId, getStarDesc, soul and silver amounts, isBeat, isOpen and isDisplay flags,
/// fightCount, cdTime and recommend.
/// </summary>
public class NodeDifficultyData
{
    public int difficultyId;
    public string getStarDesc;
    public int soulNum;
    public int silverNum;
    public bool isBeat;
    public bool isOpen;
    public int fightCount;
    public int cdTime;
    public bool isDisplay;
    public int recommend;

    public NodeDifficultyData()
    {
    }
}
