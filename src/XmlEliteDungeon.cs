/*
 * Plain record with integer costs, rewards and next_ and before_ elite ids; mission_rewards,
 * army_ids_simple and the fire_ fields are strings.
 */
using UnityEngine;

public class XmlEliteDungeon
{
    public int id;
    public string name;//名字
	public string head_icon;
    public string name_image;
    public string cover_image;
    public int open_mission_id;//开放的普通关卡ID
    public int cost_energy;//消耗耐力
    public int general_soul;//将魂
    public int coins;//军功
    public string army_ids_simple;
    public string mission_rewards;// 通关关卡后，最先通关奖励[将魂，战功]
    public int next_eliteid;
	public string fire_scene;
	public string fire_music;
	public int before_eliteid; 
	public int recommend_elite;
}
