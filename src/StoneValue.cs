/*
 * Stone record with a field-by-field comparison and copy. Equals matches only on level, suit and
 * the wash_add attributes, and ignores the ids, num, exp and quality. Copy takes most fields and
 * rebuilds wash_add; it leaves is_can, isSelect and color as they were.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 伏式VO
/// </summary>
public class StoneValue
{
	public int etid;  // 不可堆叠创建的唯一标识--服务器生成的唯一id
	public int item_id;  // 模版id
	public int major_type;  // 查模块数据的大类型 11
	public int level;  // 等级
	public int num;  // 数量
	public int suit;  // 是否携带  1装备 2卸下
	public int is_can;  //是否可洗练  1可以 0等级不够
	public int exp;  //当前经验值
	public int quality;
	public TacticsAttributeValue[] wash_add;
	public bool isSelect;
	public int color;

	public bool Equals(StoneValue value)
	{
		if(value == null)
		{
			return false;
		}
		
		if(level != value.level)
		{
			return false;
		}
		
		if(suit != value.suit)
		{
			return false;
		}
		
		// Both wash_add arrays must be non-null when this line runs, and their lengths must match
		// before the per-index loop.
		if(wash_add.Length != value.wash_add.Length)
		{
			return false;
		}
		
		if(wash_add.Length == 0 && value.wash_add.Length == 0)
		{
			return true;
		}
		
		// The comparison goes index by index, so the same attributes in a different order count as
		// unequal; change is not compared.
		for (int i = 0; i < wash_add.Length; i++)
		{
			if(wash_add[i].type != value.wash_add[i].type ||
			   wash_add[i].value != value.wash_add[i].value ||
			   wash_add[i].cu != value.wash_add[i].cu)
			{
				return false;
			}
		}
		
		return true;
	}
	
	public void Copy(StoneValue value)
	{
		this.etid = value.etid;  // 不可堆叠创建的唯一标识--服务器生成的唯一id
		this.item_id = value.item_id;  // 模版id
		this.major_type = value.major_type;  // 查模块数据的大类型 11
		this.level = value.level;  // 等级
		this.num = value.num;  // 数量
		this.suit = value.suit;  // 是否携带  1装备 2卸下
		this.exp = value.exp;  //当前经验值
		this.quality = value.quality;
		
		// Each attribute is copied into a new object, so later edits to this stone's wash_add
		// leave the source's entries untouched.
		List<TacticsAttributeValue> list = new List<TacticsAttributeValue>();
		for (int i = 0; i < value.wash_add.Length; i++)
		{
			TacticsAttributeValue attribute = new TacticsAttributeValue();
			attribute.Copy(value.wash_add[i]);
			list.Add(attribute);
		}
		
		this.wash_add = list.ToArray();
	}
}
