/*
 * Holds action, id, reward_cd and a ResourceValue online_award list.
 */
using System.Collections.Generic;

public class OnlineRewardVO
{
    public int action;
    public int id;
    public int reward_cd;
    public List<ResourceValue> online_award;
}
