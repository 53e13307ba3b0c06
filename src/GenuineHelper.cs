/*
 * Accumulates an item's stats, found through its item_id, into an id-to-value map, and formats an
 * AttributeValue as text. base_attrl is a ','-separated list of 'id:amount' entries. The first
 * entry is a flat bonus, and later entries grow with level.
 */
using System;
using System.Collections.Generic;

public class GenuineHelper
{
	public static void CalculateBaseAttribute(GenuineValue genuine, Dictionary<int, float> result)
	{
		XmlZhenqi xmlItem = XmlModel.Get<XmlZhenqi>(genuine.item_id);
		string[] attrl = xmlItem.base_attrl.Split(',');
		for (int i = 0; i < attrl.Length; i++)
		{
			if (attrl[i] != string.Empty)
			{
				string[] attr = attrl[i].Split(':');
				if (attr.Length >= 2)
				{
					int id;
					float value;
					// The first entry is applied once. Later entries scale by level minus one, so
					// at level 1 they add nothing, and at level 3 an amount of 20 with num_type 1
					// adds 40. Types other than 1 are divided by 1000.
					if (i == 0)
					{
						id = int.Parse(attr[0]);
						XmlNumericBaseCell xmlNum = XmlModel.Get<XmlNumericBaseCell>(id);
						value = xmlNum.num_type == 1f ? float.Parse(attr[1]) : (xmlNum.num_type == 2f ? float.Parse(attr[1]) / 1000f : float.Parse(attr[1]) / 1000f);
					}
					else
					{
						id = int.Parse(attr[0]);
						XmlNumericBaseCell xmlNum = XmlModel.Get<XmlNumericBaseCell>(id);
						value = xmlNum.num_type == 1f ? float.Parse(attr[1]) * (genuine.level - 1) : (xmlNum.num_type == 2f ? float.Parse(attr[1]) * (genuine.level - 1) / 1000f : float.Parse(attr[1]) * (genuine.level - 1) / 1000f);
					}
					// Missing ids are added, so result does not need to be prefilled.
					if (result.ContainsKey(id))
					{
						result[id] += value;
					}
					else
					{
						result.Add(id, value);
					}
				}
			}
		}
	}

	/// <summary>
	/// Writes one line per positive field, unrounded, and keeps the trailing newline.
	/// </summary>
	public static string GetAttributeString(AttributeValue value)
	{
		string desc = string.Empty;

		if (value.hp > 0f)
		{
			desc += "生命: +" + value.hp + "\n";
		}
		if (value.damage > 0f)
		{
			desc += "攻擊: +" + value.damage + "\n";
		}
		if (value.phyDefend > 0f)
		{
			desc += "物防: +" + value.phyDefend + "\n";
		}
		if (value.magDefend > 0f)
		{
			desc += "法防: +" + value.magDefend + "\n";
		}
		return desc;
	}
}
