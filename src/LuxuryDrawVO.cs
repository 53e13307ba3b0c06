/*
 * Holds an ActionResult, LuxuryDrawItemVO entries, Cur and Max pairs for score and three levels,
 * levelSpec, time_str, an item_reward list, activity_id, remainingTime and type.
 */
using System.Collections.Generic;

public class LuxuryDrawVO
{
    public ActionResult actionResult;
    public List<LuxuryDrawItemVO> item;
    public int scoreCur;
    public int scoreMax;
    public int levelFirCur;
    public int levelFirMax;
    public int levelTwoCur;
    public int levelTwoMax;
    public int levelThreeCur;
    public int levelThreeMax;
    public int levelSpec;
    public string time_str;
    public List<ResourceValue> item_reward;
    public int activity_id;
    public int remainingTime;
    public int type;
}
