/*
 * Derives an equipment piece's stats from its table entry, its level and its refine count, and
 * formats them as display text. The base and growth columns give hp, damage, physical defence and
 * magic defence, each growing linearly with level. The refine_effect string is a '|'-separated
 * list of 'id,amount' pairs, and each pair adds amount times the refine count. Numeric ids 1, 2, 6
 * and 7 go into the four AttributeValue fields, and other ids go into a caller-supplied
 * id-to-value map, so the two refine paths together cover every entry. The string builders read
 * the same data and drop the final newline.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class EquipHelper
{
	/// <summary>
	/// Gives base stats plus level growth, with no refine. Growth columns are stored in hundredths:
	/// with base_hp 100, grow_hp 250 and level 4, hp is 100 + 2.5 * 4 = 110. An unknown item_id
	/// yields an all-zero value.
	/// </summary>
	public static AttributeValue CalculateEquipAttribute(EquipValue equip)
	{
		AttributeValue attibuteValue = new AttributeValue();

		XmlItemArm xmlItem = XmlModel.Get<XmlItemArm>(equip.item_id);
		if (xmlItem != null)
		{
			attibuteValue.hp = xmlItem.base_hp + (xmlItem.grow_hp / 100f) * equip.level;
			attibuteValue.damage = xmlItem.base_attack + (xmlItem.grow_attack / 100f) * equip.level;
			attibuteValue.phyDefend = xmlItem.base_physical_defend + (xmlItem.grow_physical_defend / 100f) * equip.level;
			attibuteValue.magDefend = xmlItem.base_magic_defend + (xmlItem.grow_magic_defend / 100f) * equip.level;
		}

		return attibuteValue;
	}

	/// <summary>
	/// Adds the refine bonus to the CalculateEquipAttribute result. The four ids handled here are
	/// exactly the ones CalculateDressCollectAttribute skips.
	/// </summary>
	public static AttributeValue CalculateAttribute(EquipValue equip)
	{
		AttributeValue attibuteValue = CalculateEquipAttribute(equip);

		if (equip.refine > 0)
		{
			XmlItemArm xmlItem = XmlModel.Get<XmlItemArm>(equip.item_id);
			// Each entry is 'id,amount', and the amount is multiplied by the refine count, so
			// amount 5 at refine 3 adds 15. Ids outside 1, 2, 6 and 7 are ignored here.
			string[] refine = xmlItem.refine_effect.Split('|');
			for (int i = 0; i < refine.Length; i++)
			{
				string[] refineData = refine[i].Split(',');
				XmlNumericBaseCell xmlNum = XmlModel.Get<XmlNumericBaseCell>(refineData[0]);
				if (xmlNum.id == 1)
				{
					attibuteValue.hp += int.Parse(refineData[1]) * equip.refine;
				}
				else if (xmlNum.id == 2)
				{
					attibuteValue.damage += int.Parse(refineData[1]) * equip.refine;
				}
				else if (xmlNum.id == 6)
				{
					attibuteValue.phyDefend += int.Parse(refineData[1]) * equip.refine;
				}
				else if (xmlNum.id == 7)
				{
					attibuteValue.magDefend += int.Parse(refineData[1]) * equip.refine;
				}
			}
		}

		return attibuteValue;
	}

	/// <summary>
	/// Adds refine bonuses for ids other than 1, 2, 6 and 7 into numericMap and returns that same
	/// map. The map must already hold a key for each such id, since the code adds with += rather
	/// than inserting.
	/// </summary>
	public static Dictionary<int, float> CalculateDressCollectAttribute(EquipValue equip, Dictionary<int, float> numericMap)
	{
		if (equip.refine > 0)
		{
			XmlItemArm xmlItem = XmlModel.Get<XmlItemArm>(equip.item_id);
			string[] refine = xmlItem.refine_effect.Split('|');
			for (int i = 0; i < refine.Length; i++)
			{
				string[] refineData = refine[i].Split(',');
				float value = float.Parse(refineData[1]);
				XmlNumericBaseCell xmlNum = XmlModel.Get<XmlNumericBaseCell>(refineData[0]);
				if (xmlNum.id != 1 && xmlNum.id != 2 && xmlNum.id != 6 && xmlNum.id != 7)
				{
					// num_type 1 keeps the amount as it is, and every other type divides it by
					// 1000, so amount 50 at refine 2 adds 0.1.
					numericMap[xmlNum.id] += (xmlNum.num_type == 1f ? value : (xmlNum.num_type == 2f ? value / 1000f : value / 1000f)) * equip.refine;
				}
			}
		}

		return numericMap;
	}

	/// <summary>
	/// Builds one rounded line per positive stat. Stats at zero or below are left out, and an
	/// all-zero value gives an empty string.
	/// </summary>
	public static string GetBaseAttributeString(AttributeValue value)
	{
		string desc = string.Empty;

		if (value.hp > 0f)
		{
			desc += "生命: +" + Math.Round(value.hp) + "\n";
		}
		if (value.damage > 0f)
		{
			desc += "攻擊: +" + Math.Round(value.damage) + "\n";
		}
		if (value.phyDefend > 0f)
		{
			desc += "物防: +" + Math.Round(value.phyDefend) + "\n";
		}
		if (value.magDefend > 0f)
		{
			desc += "法防: +" + Math.Round(value.magDefend) + "\n";
		}
		// Drops the trailing newline after the last line.
		if (desc.Length > 0)
		{
			desc = desc.Remove(desc.Length - 1, 1);
		}

		return desc;
	}

	public static string GetEquipAttributeString(EquipValue value)
	{
		return GetBaseAttributeString(CalculateEquipAttribute(value));
	}

	/// <summary>
	/// Lists every refine entry, including ids 1, 2, 6 and 7, each showing amount times the refine
	/// count.
	/// </summary>
	public static string GetForgeAttributeString(EquipValue equip)
	{
		string desc = string.Empty;

		if (equip.refine > 0)
		{
			XmlItemArm xmlItem = XmlModel.Get<XmlItemArm>(equip.item_id);
			string[] refine = xmlItem.refine_effect.Split('|');
			for (int i = 0; i < refine.Length; i++)
			{
				string[] refineData = refine[i].Split(',');
				XmlNumericBaseCell xmlNum = XmlModel.Get<XmlNumericBaseCell>(refineData[0]);
				float value = float.Parse(refineData[1]) * equip.refine;
				// num_type 1 prints the flat sum. Other types divide it by 10 and add a percent
				// sign, so amount 5 at refine 3 prints '+1.5%'.
				desc += xmlNum.display + ": +" + (xmlNum.num_type == 1f ? value : value / 10f) + (xmlNum.num_type == 1f ? "" : "%")+ "\n";
			}
		}

		if (desc.Length > 0)
		{
			desc = desc.Remove(desc.Length - 1, 1);
		}

		return desc;
	}

	/// <summary>
	/// Describes the per-level growth by dividing each growth column by 100. A null entry, or one
	/// with no positive growth, gives an empty string.
	/// </summary>
	public static string GetGrowAttributeString(XmlItemArm xmlItem)
	{
		string grow = string.Empty;
		if (xmlItem == null)
		{
			return grow;
		}
		if (xmlItem.grow_hp > 0)
		{
			grow += "生命: +" + (xmlItem.grow_hp / 100) + "\n";
		}
		if (xmlItem.grow_attack > 0)
		{
			grow += "攻擊: +" + (xmlItem.grow_attack / 100) + "\n";
		}
		if (xmlItem.grow_physical_defend > 0)
		{
			grow += "物防: +" + (xmlItem.grow_physical_defend / 100) + "\n";
		}
		if (xmlItem.grow_magic_defend > 0)
		{
			grow += "法防: +" + (xmlItem.grow_magic_defend / 100) + "\n";
		}
		if (grow.Length > 0)
		{
			grow = grow.Remove(grow.Length - 1, 1);
		}
		return grow;
	}

	/// <summary>
	/// Parses a '|'-separated list of 'id,value' pairs into result, scaling values the same way as
	/// CalculateDressCollectAttribute. Entries without a comma are skipped, and ids that are not
	/// already keys of result are dropped rather than added.
	/// </summary>
	public static void GetParameterAttribute(string parameter, Dictionary<int, float> result)
	{
		string[] parameters = parameter.Split('|');
		for (int i = 0; i < parameters.Length; i++)
		{
			string[] oparg = parameters[i].Split(',');
			if (oparg.Length > 1)
			{
				int id = int.Parse(oparg[0]);
				float value = float.Parse(oparg[1]);
				XmlNumericBaseCell xmlNum = XmlModel.Get<XmlNumericBaseCell>(id);
				if (result.ContainsKey(id))
				{
					result[id] += (xmlNum.num_type == 1f ? value : (xmlNum.num_type == 2f ? value / 1000f : value / 1000f));
				}
			}
		}
	}

	public static string GetGrowAttributeString(EquipValue value)
	{
		return GetGrowAttributeString(XmlModel.Get<XmlItemArm>(value.item_id));
	}

	/// <summary>
	/// Gives the same numbers as CalculateEquipAttribute: base plus level growth, with no refine.
	/// </summary>
	public static AttributeValue CalculateCurrentAttribute(EquipValue equip)
	{
		AttributeValue attibuteValue = new AttributeValue();
		XmlItemArm xmlItem = XmlModel.Get<XmlItemArm>(equip.item_id);
		if (xmlItem != null)
		{
			attibuteValue.hp += xmlItem.base_hp + (xmlItem.grow_hp / 100f) * equip.level;
			attibuteValue.damage += xmlItem.base_attack + (xmlItem.grow_attack / 100f) * equip.level;
			attibuteValue.phyDefend += xmlItem.base_physical_defend + (xmlItem.grow_physical_defend / 100f) * equip.level;
			attibuteValue.magDefend += xmlItem.base_magic_defend + (xmlItem.grow_magic_defend / 100f) * equip.level;
		}

		return attibuteValue;
	}

	/// <summary>
	/// Gives the refine bonus alone for ids 1, 2, 6 and 7. The result is all zeros when refine is 0
	/// or the item is unknown.
	/// </summary>
	public static AttributeValue CalculateCurrentRefineAttribute(EquipValue equip)
	{
		AttributeValue attibuteValue = new AttributeValue();
		XmlItemArm xmlItem = XmlModel.Get<XmlItemArm>(equip.item_id);
		if (xmlItem != null && equip.refine > 0)
		{
			string[] refine = xmlItem.refine_effect.Split('|');
			for (int i = 0; i < refine.Length; i++)
			{
				string[] refineData = refine[i].Split(',');
				XmlNumericBaseCell xmlNum = XmlModel.Get<XmlNumericBaseCell>(refineData[0]);
				if (xmlNum.id == 1)
				{
					attibuteValue.hp += int.Parse(refineData[1]) * equip.refine;
				}
				else if (xmlNum.id == 2)
				{
					attibuteValue.damage += int.Parse(refineData[1]) * equip.refine;
				}
				else if (xmlNum.id == 6)
				{
					attibuteValue.phyDefend += int.Parse(refineData[1]) * equip.refine;
				}
				else if (xmlNum.id == 7)
				{
					attibuteValue.magDefend += int.Parse(refineData[1]) * equip.refine;
				}
			}
		}
		return attibuteValue;
	}

	/// <summary>
	/// Sums CalculateCurrentRefineAttribute and CalculateCurrentAttribute. The refine loop runs
	/// first, then the base-plus-growth values are added on top. An unknown item_id gives an
	/// all-zero value.
	/// </summary>
	public static AttributeValue CalculateCurrentSumAttribute(EquipValue equip)
	{
		AttributeValue attibuteValue = new AttributeValue();
		XmlItemArm xmlItem = XmlModel.Get<XmlItemArm>(equip.item_id);
		if (xmlItem != null && equip.refine > 0)
		{
			string[] refine = xmlItem.refine_effect.Split('|');
			for (int i = 0; i < refine.Length; i++)
			{
				string[] refineData = refine[i].Split(',');
				XmlNumericBaseCell xmlNum = XmlModel.Get<XmlNumericBaseCell>(refineData[0]);
				if (xmlNum.id == 1)
				{
					attibuteValue.hp += int.Parse(refineData[1]) * equip.refine;
				}
				else if (xmlNum.id == 2)
				{
					attibuteValue.damage += int.Parse(refineData[1]) * equip.refine;
				}
				else if (xmlNum.id == 6)
				{
					attibuteValue.phyDefend += int.Parse(refineData[1]) * equip.refine;
				}
				else if (xmlNum.id == 7)
				{
					attibuteValue.magDefend += int.Parse(refineData[1]) * equip.refine;
				}
			}
		}
		if (xmlItem != null)
		{
			attibuteValue.hp += xmlItem.base_hp + (xmlItem.grow_hp / 100f) * equip.level;
			attibuteValue.damage += xmlItem.base_attack + (xmlItem.grow_attack / 100f) * equip.level;
			attibuteValue.phyDefend += xmlItem.base_physical_defend + (xmlItem.grow_physical_defend / 100f) * equip.level;
			attibuteValue.magDefend += xmlItem.base_magic_defend + (xmlItem.grow_magic_defend / 100f) * equip.level;
		}
		return attibuteValue;
	}
}
