/*
 * Response shapes for the wish feature. OpenGodWisherListValue and ProcGodWisherListValue both
 * carry an action result and an OpenGodWisherValue snapshot, and the latter also carries a reward
 * list.
 */
using System.Collections.Generic;

using LitJson;

public class OpenGodWisherListValue
{
    public ActionResult actionResult;
    public OpenGodWisherValue listvo;

}

/// <summary>
/// list2 to list5 feed the controller's DayScore, Exchange, DayPay and DayConsume lists, and xys is
/// copied into each DayScore row.
/// </summary>
public class OpenGodWisherValue
{
    public GodWisherListOneValue list1;
    //2.可以许愿的列表
    public List<GodWisherListTwoValue> list2;
    //3.可以兑换的许愿列表
    public List<GodWisherListTwoValue> list3;
    //4.可以获得次数的许愿列表
    public List<GodWisherListTwoValue> list4;
    //5.可以获得次数的消费列表
    public List<GodWisherListTwoValue> list5;
    // 当前时间
    public string startTime;
    //许愿的截止时间
    public string endTime;
    //许愿灵数量
    public int xys;
    //商店刷新次数
    public int sx;
    //完成任务数量
    public List<int> dig;
}

public class GodWisherListOneValue
{
    //商店ID
    public int id;
    //商店打折类型（有值时折扣生效）1、0.8  2、0.9
    public int dtype;
    //打折截止时间
    public int dtime;
}

/// <summary>
/// Renderers allow claiming only at ged 1 and show 2 as claimed; exchange rows treat ged as a
/// remaining count instead.
/// </summary>
public class GodWisherListTwoValue
{
    //商店ID
    public int id;
    //是否完成（0、不可用 1、未完成 2、已完成）
    public int ged;
    //可完成次数
    public int total;
}

public class ProcGodWisherListValue
{ 
    public ActionResult actionResult;
    public OpenGodWisherValue listvo;
     public List<ResourceValue> rewardinfo; 
}
