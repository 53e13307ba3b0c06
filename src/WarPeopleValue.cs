/*
 * Personal and family ranking response; each RankUserAllValue row drives one
 * UIWarFamilySelfRankItemRenderer.
 */
using System.Collections.Generic;
public class WarPeopleValue {
    public ActionResult actionResult;
    public List<RankUserAllValue> info;
}

public class RankUserAllValue {
    /// <summary>
    /// Comma-separated hero ids; the renderer shows entries 1 to 5.
    /// </summary>
    public string herolist;
    public string serverid;
    public string accountid;
    public int hero_id;
    public string nickname;
    public int level;
    public string familyName;
    public int score;
    public int rank;
    public bool isLast;
    public string serverName;
}
