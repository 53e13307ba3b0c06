/*
 * Plain data holders with public fields and no behaviour. Several pair an ActionResult with reward
 * data, which comes either as a list of ResourceValue or as a string. HandUpTimeJumpValue carries
 * both a string form and a list form.
 */
using System.Collections.Generic;

public class HandUpBattleListValue
{
    public ActionResult actionResult;
    public int gid;
    public int ctime;
    public int count;
    public int hgbox;
    public int qjump;
}

public class HandUpGetRewardValue
{
    public ActionResult actionResult;
    public List<ResourceValue> rewardinfo;
}

public class HandUpLeaveValue
{
    public string reward;
    public int silver;
    public int uexp;
    public int oldlv;
    public int newlv;
    public int mtime;
    public int gid;
}

public class HandUpQuickBattleValue
{
    public ActionResult actionResult;
    public List<ResourceValue> rewardinfo;
}

public class HandUpTimeJumpValue
{
    public ActionResult actionResult;
    public string rewardinfo;
    public List<ResourceValue> rewardVO;
}
