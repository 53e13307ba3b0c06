/*
 * Holds time, key and win with a list of FightingBattleAwardVO entries.
 */
using System.Collections.Generic;

public class FightingBattleVO
{
    public int time;
    public string key;
    public int win;
    public List<FightingBattleAwardVO> award;
}
