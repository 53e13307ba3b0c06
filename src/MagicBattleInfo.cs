/*
 * Holds ak and df sides with a name, hero id and fn each, plus id, win, battle_key, sup, round and
 * a MagicBattleSupport list.
 */
using System.Collections.Generic;

public class MagicBattleInfo
{
    public int ak;
    public string ak_name;
    public int ak_hero_id;
    public string ak_fn;
    public int df;
    public string df_name;
    public int df_hero_id;
    public string df_fn;
    public int id;
    public int win;
    public string battle_key;
    public int sup;
    public int round;
    public List<MagicBattleSupport> support;
}
