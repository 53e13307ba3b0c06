/*
 * Holds an eliteID and a list of BattleArmyValue hero entries, with no behaviour.
 */
using System.Collections.Generic;

public class BattleEliteValue
{
    public int eliteID;

    public List<BattleArmyValue> heroes;
}
