public class XmlHellReward
{
    public int id;

    /// <summary>
    /// 排名
    /// </summary>
    public int rank;

    public string reward;
}
