/*
 * Holds hell_id, reset and relive counters, break state with break_start_time, floor and star
 * totals, lists of HellBattleProperty and HellBattleWinBuffVO, a last_property, battleAuto
 * entries, a record_item, top_hell_id and a QuickViewProVO list.
 */
using System.Collections.Generic;

public class HellBattleVO
{
    public int hell_id;
    public int reset_num;
    public int relive;
    public int is_break;
    public string break_start_time;
    public int floor;
    public int total_star;
    public int consume_star;
    public int last_day_add;
    public List<HellBattleProperty> property;
    public List<HellBattleWinBuffVO> tmp_property;
    public HellBattleLastProperty last_property;
    public int top_star;
    public List<HellBattleAutoVO> battleAuto;
    public HellRecordItemVO record_item;
    public int top_hell_id;
    public List<QuickViewProVO> quick_view;
}
