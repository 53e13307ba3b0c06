/*
 * Holds one area_id's status, timing and count fields together with its list of ExploreEventValue
 * entries.
 */
using System.Collections.Generic;

public class ExploreAreaValue
{
    public int dstatus;
    public int area_id;
    public int ctime;
    public int nexttime;
    public int adv_cout;
    public int battle_num;
    public List<ExploreEventValue> eventlist;
}
