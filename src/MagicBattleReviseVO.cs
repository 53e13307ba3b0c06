/*
 * Holds a round with MagicBattleSupport and MagicBattleInfo lists.
 */
using System.Collections.Generic;

public class MagicBattleReviseVO
{
    public int round;
    public List<MagicBattleSupport> support;
    public List<MagicBattleInfo> battle_info;
}
