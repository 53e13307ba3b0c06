/*
 * Plain record; monster_id and boss_id are strings, not integer ids.
 */
using UnityEngine;

public class XmlArmy
{
	public int id;
    public string name;//军队群体的名字
    public int fort_id;//该军队所属于的阵型id
	public string monster_id;
	public string boss_id;
}
