/*
 * Plain stage record in which cpoint starts as ten zero integers. star_level and the three box
 * fields are strings, while next_dungeon and open_cpoint are integer ids.
 */
using UnityEngine;

public class XmlDungeon
{
	public int id;
	public string name;
    public string map_image;
    public string mission_cover_image;
    public string mission_show_name;
    public int dungeon_type;
    public int next_dungeon;
    public int open_cpoint;
    public string star_level;
    public int all_stars;
    public string gold_box;
    public string silver_box;
    public string copper_box;
    public int cpoint_sum;
    public int dialogid;
	public string bgm_music;
	public int level_limit1;
    public int[] cpoint = new int[10];
}
