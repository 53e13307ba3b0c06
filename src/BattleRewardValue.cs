/*
 * Collects the outcome of a battle for display, with versus fields for the two sides and dungeon
 * fields for gains. Rewards come in through AddReward, which sends exp entries into the exp
 * counter and everything else into the rewards list. GetRewrd then looks entries up by id.
 */
using System.Collections.Generic;

public class BattleRewardValue
{
    //对战数据
    public BattleType type;

    public string leftName;

    public string rightName;

    public long leftAbility;

    public long rightAbility;

    public string firstName;

    public string leftServerid;

    public string rightServerid;

    public ResourceValue leftReward;

    public ResourceValue rightReward;

    //打副本数据
    public string enemyID;

    public string node;

    public int difficulty;

    public int silver;

    public int exp;

    public int soul;

    public int fragment;

    public int prestige;

    public long damage;

    public BattleResult result;

    public List<ResourceValue> rewards;

    public List<ResourceValue> otherRewards;

    /// <summary>
    /// Linear scan that returns the first entry in rewards whose id matches, or null when none
    /// does. rewards must be assigned first, because a foreach over a null list throws.
    /// </summary>
    public ResourceValue GetRewrd(int id)
    {
        foreach (var i in rewards)
        {
            if (i.id == id)
            {
                return i;
            }
        }

        return null;
    }

    /// <summary>
    /// A null reward is ignored. With ctype "exp" and num 50, exp rises by 50 and rewards is left
    /// unchanged. Other entries with id 0 are dropped.
    /// </summary>
    public void AddReward(ResourceValue reward)
    {
        if (reward == null)
        {
            return;
        }
        if (reward.ctype == "exp")
        {
            exp += reward.num;
        }
        else
        {
            if (reward.id == 0)
            {
                return;
            }
            rewards.Add(reward);
        }
    }

    public void AddReward(ResourceValue[] list)
    {
        if (list == null)
        {
            return;
        }

        foreach (var resourceValue in list)
        {
            AddReward(resourceValue);
        }
    }
}
