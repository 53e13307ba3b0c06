/// <summary>
/// Plain record for one activity stage. Costs, rewards and levels are integers, while
/// army_ids_simple, open_day and gift_show stay strings and must be parsed wherever numbers are
/// needed.
/// </summary>
public class XmlActivityDungeon
{
	public int id;
    public string name;//名字
	public string head_icon;
    public string name_image;
    public string cover_image;
    public int dungeon_type;//关卡类型
    public int cost_energy;//消耗耐力
    public int general_soul;//将魂
    public int coins;//军功
	public string army_ids_simple;
	public int fight_times;
	public string fire_scene;
	public string fire_music;
	public int open_lv;
	public int difficulty_lv;
	public int new_type;
	public string  open_day;
	public string gift_show;
	public int power_num;
}
