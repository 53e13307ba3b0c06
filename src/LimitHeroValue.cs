/*
 * Holds reward, rank gift and rank lists, remainingTime, my_rank and my_core, next_num, free_time,
 * gold_cost and a time_str.
 */
using System.Collections.Generic;

public class LimitHeroValue
{
    public List<LimitRewardValue> newHeroVO;
    public List<LimitGiftValue> rankGiftVO;
    public List<LimitRankValue> rankListVO;
    public int remainingTime;
    public int my_rank;
    public int my_core;
    public int next_num;
    public int free_time;
    public int gold_cost;
    public string time_str;
}
