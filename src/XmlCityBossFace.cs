using UnityEngine;

public class XmlCityBossFace
{
	public int id; //,头像ID
	public string image; //,头像
	public int gold_base; //基础元宝数
	public int naili_cost; //,耐力消耗
}
