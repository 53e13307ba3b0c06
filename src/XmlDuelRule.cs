/*
 * Plain record; round, begin time, reward and the three bet levels are strings, and can_bet is an
 * integer.
 */
using UnityEngine;

public class XmlDuelRule
{
    public int id;
    public string duel_round;
    public string duel_begin_time;
    public string duel_reward;
    public int can_bet;
    public string bet_level1;
    public string bet_level2;
    public string bet_level3;
}
