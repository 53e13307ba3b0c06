using System.Collections.Generic;

public class HeroShowOnlineVO
{
    public ActionResult actionResult;
    //是否可领取(0不可领取，1可领取，2已领取)
    public int cget;
    //倒计时
    public int ctime;
    public List<ResourceValue> awardvo;
}
