/// <summary>
/// Plain data for a board news entry: text fields, a BoardsRewardInfoValue array in detail_str,
/// seri_id, reward and select. BoardsRewardInfoValue holds two strings.
/// </summary>
public class BoardsNewsInfoValue
{
    public string title;

    public string content;

    public string enter_str ;

    public string time_str ;

    public string scope_str;

    public string rule_str;

    public string is_new;

    public BoardsRewardInfoValue[] detail_str;

    /// <summary>
    /// 序号表示服务器上是第几条
    /// </summary>
    public int seri_id;
		
    /// <summary>
    /// 奖励
    /// </summary>
    public string reward;

    public int select;

}

public class BoardsRewardInfoValue
{
    public string od;
    public string ow;
}
