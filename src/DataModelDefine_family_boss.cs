/// <summary>
/// Plain field holders for a family boss battle. BossBattleVO carries boss health as longs, timing
/// ints, a BossBattleConsume array, a self_hurt long array and a BossBattleLastWinName.
/// BossBattleNormalRewardVO and BossBattleTopListVO are reward and ranking rows with hurt_hp as a
/// long. None has behaviour or serialization attributes.
/// </summary>
public class BossBattleConsume
{
    public int type;

    public int num;
}

public class BossBattleLastWinName
{
    public int kuid;

    public string kname;
}
public class BossBattleNormalRewardVO
{
    public int type;

    public string kill_name;

    public System.Collections.Generic.List<ResourceValue> reward;

    public int order_num;

    public long hurt_hp;

    public int wish_proc;
}

public class BossBattleTopListVO
{
    public int user_id;

    public string nickname;

    public int level;

    public string family_name;

    public long hurt_hp;

    public int rank;
}

public class BossBattleVO
{
    public int open_flag;

    public long boss_hp;

    public long max_boss_hp;

    public int left_time;

    public string time_list;

    public int ht_add;

    public int cold_time;

    public BossBattleConsume[] consume;

    public long[] self_hurt;

    public int cold_consume;

    public int auto_attack;

    public BossBattleLastWinName last_win_name;

    public int inspire_time;

    public int reset_proc;

    public int boss_id;

    public int level;
}
