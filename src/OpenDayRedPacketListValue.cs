/*
 * Shape of the daily red packet list response, holding one GoldReturnListValue per day.
 */
using System.Collections.Generic;

public class OpenDayRedPacketListValue
{
    public ActionResult actionResult;
    public List<GoldReturnListValue> listInfo;
    public string time_str;
    public int remainingTime;
}

public class GoldReturnListValue
{
    public int day;
    public string retv;//返还比率
    public int give;//0=不能领取 1=可领取 2=已领取
    public int gold;//当天元宝消费数
    public int curday;//当前第几天
}
