/*
 * Holds one hero's fields: htid and hero_id, name, level, qua and num, stat adds, relive and
 * awaken state with awaken equipment and skill lists, daoheng_lv and now_exp, race fields, is_on,
 * form_id and hpos, isNew and isRevivable flags and an integer isLock.
 */
using System.Collections.Generic;

public class HeroValue
{
    public int htid;
    public int hero_id;
    public string hero_name;
    public int hero_level;
    public int qua;
    public int num;
    public int physical_add;
    public int strength_add;
    public int magic_add;
    public int relive_level;
    public int is_on;
    public int nature_add;
    public int form_id;
    public int hpos;
    public int exp;
    public bool isNew;
    public bool isRevivable;
    public int awaken_lv;
    public AwakeEquipVO awaken_equip;
    public List<AwakenSkillVO> awaken_skill;
    public List<AwakenSkillVO> awaken_wash_skill;
    public int daoheng_lv;
    public int now_exp;
    public int race_type;
    public int race_level;
    public int isLock;
}
