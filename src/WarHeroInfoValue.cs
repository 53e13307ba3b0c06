/*
 * Battle screen data: opponents in heroInfo, and the player's counters and family ranking in
 * selfInfo.
 */
using System.Collections.Generic;
public class WarHeroInfoValue {
    public ActionResult actionResult;
    public List<HeroInfoValue> heroInfo;
    public SelfInfoValue selfInfo;
}

public class HeroInfoValue {
    public int id;
    public int level;
    public string nickName;
    public string family_name;
    public long power;
    public int level_num;
    public List<int> heroId;
    public int serverid;
    public int userid;
    public string accountid;
    public int familyId;
    /// <summary>
    /// isWin and serverName are set by WarFamilyBattleSelectController.CommitData.
    /// </summary>
    public bool isWin;
    public string serverName;
}

public class SelfInfoValue {
    public int refreshNum;
    public int battleNum;
    public List<int> failHeroId;
    public FamilyVO familyVO;
    public int battleNumGold;
    public List<FamilyVO> info;
}

public class FamilyVO {
    /// <summary>
    /// serverid is a string here but an int in HeroInfoValue, so the controller converts the int
    /// before comparing with channel ids.
    /// </summary>
    public string serverid;
    public string familyName;
    public int score;
    public int index;
    public string serverName;
}
