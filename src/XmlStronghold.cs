/// <summary>
/// stronghold.xml关卡表格解析格式
/// </summary>
public class XmlStronghold
{
    /// <summary>
    /// 缺省ID
    /// </summary>
    public int id;

    /// <summary>
    /// 名称
    /// </summary>
    public string name;

    public int mission_id;

    /// <summary>
    /// 几个星
    /// </summary>
    public int star_num;

    /// <summary>
    /// icon
    /// </summary>
    public string head_icon;

    /// <summary>
    /// 难度
    /// </summary>
    public int difficulty;

    /// <summary>
    /// 坐标
    /// </summary>
    public string coordinate;
    
    /// <summary>
    /// 普通难度下一关关卡ID
    /// </summary>
    public int next_stronghold;

    /// <summary>
    /// 普通难度下一关任务ID
    /// </summary>
    public int next_mission_id;

    /// <summary>
    /// 下一个副本ID
    /// </summary>
    public int next_elite_dungeon_id;
    
    public int fight_times;

    public int cost_energy;

    public int pre_dialog_id;

    public int victor_dialog_id;

    public int fail_dialog_id;

    /// <summary>
    /// 敌军Ids
    /// </summary>
    public string army_ids_simple;

    /// <summary>
    /// NPC类数
    /// </summary>
    public int assarmy_npc_num;

    public string assarmy_npc_id;

    public string desc_vector_simple;

    /// <summary>
    /// 任务普通奖励
    /// </summary>
    public string mission_rewards;

    public string easy_rewards;

    public string normal_rewards;

    public string hard_rewards;

    public string fire_scene;

    public string fire_music;

    public int recommend_easy;

    public int recommend_nomal;

    public int recommend_hard;
}
