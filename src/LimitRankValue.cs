/// <summary>
/// Holds rank, nickname and score for one row.
/// </summary>
public class LimitRankValue
{
    public int rank;
    public string nickname;
    public int score;
}
