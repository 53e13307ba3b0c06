/*
 * Holds one boss battle's state: open_flag, boss_id with boss_hp and max_boss_hp, timers, consume
 * and cooldown costs, self_hurt values, a last_win_name list, inspire and reset fields, several
 * counters and a listBoss list of NewDragonBossData.
 */
using System.Collections.Generic;

public class DragonBossBattleVO
{
    public int open_flag;
    public int boss_id;
    public int boss_hp;
    public int max_boss_hp;
    public int left_time;
    public string time_list;
    public int ht_add;
    public int cold_time;
    public int consume;
    public int[] self_hurt;
    public int cold_consume;
    public int auto_attack;
    public List<BossBattleLastWinName> last_win_name;
    public int inspire_time;
    public int level;
    public int reset_proc;
    public int inspir_proc;
    public int battle_status;
    public int bproc;
    public int cnum;
    public int mnum;
    public int bnum;
    public List<NewDragonBossData> listBoss;
}
