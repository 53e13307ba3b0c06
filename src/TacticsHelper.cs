/*
 * Derives formation attribute bonuses and experience figures for a TacticsValue from its
 * XmlFormation record. CalculateAttribute parses formation_att and adds the effect of each
 * XmlFormationAdd unlocked at or below the tactic's level. CalculateExperience and
 * CalculateLevelIncrease both walk the XmlHeroLevelUp array referenced by levelup_exp.
 */
using System;
using System.Collections.Generic;

public class TacticsHelper
{
	private static void AddAttribute(Dictionary<int, float> result, int type, float value)
	{
		if (result.ContainsKey(type))
		{
			result[type] += value;
		}
		else
		{
			result.Add(type, value);
		}
	}
	
	public static Dictionary<int, float> CalculateAttribute(TacticsValue tactics)
	{
		Dictionary<int, float> result = new Dictionary<int, float>();
		
		XmlModel model = ModelManager.GetModel<XmlModel>();
		XmlFormation formation = model.GetXmlItem<XmlFormation>(tactics.fid);
		// formation_att is a comma list of "unlockLevel:addId" entries. With "1:101,5:102" at
		// level 3, only 101 applies. Malformed entries are skipped.
		string[] attributes = formation.formation_att.Split(',');
		for(int i = 0; i < attributes.Length; ++i)
		{
			string[] attribute = attributes[i].Split(':');
			if (attribute.Length < 2)
				continue;
			
			int level = int.Parse(attribute[0]);
			if (tactics.level < level)
				continue;
			
			XmlFormationAdd xfa = XmlModel.Get<XmlFormationAdd>(attribute[1]);
			if (xfa == null)
				continue;
			
			if (xfa.effect_add == string.Empty)
				continue;
			
			// effect_add holds "type,value". An empty or one-part string adds nothing.
			string[] types = xfa.effect_add.Split(',');
			if (types.Length < 2)
				continue;
			
			int type = int.Parse(types[0]);
			float value = float.Parse(types[1]);
			XmlNumericBaseCell xb = XmlModel.Get<XmlNumericBaseCell>(type);
			// num_type 1 keeps the value, and every other type is divided by 1000. For example, 50
			// with num_type 2 adds 0.05.
			AddAttribute(result, type, xb.num_type == 1 ? value : (xb.num_type == 2 ? value / 1000f : value / 1000f));
		}
		
		return result;
	}
	
	// 各レベルの累積けーけん
	public static int CalculateExperience(TacticsValue value)
	{
		// The result is value.exp plus lv[0] through lv[level-2]. Level 1 adds nothing, and level
		// 3 adds lv[0]+lv[1]. A levelup_exp of 0 returns exp alone.
		int experience = value.exp;
		
		XmlFormation formation = XmlModel.Get<XmlFormation>(value.fid);
		if (formation.levelup_exp == 0)
		{
			return experience;	
		}
	
		XmlHeroLevelUp levelup = XmlModel.Get<XmlHeroLevelUp>(formation.levelup_exp);
		for (int i = 2; i <= value.level; ++i)
		{
			experience += levelup.lv[i-2];
		}
		
		return experience;
	}
	
	// 累積到レベル
	public static int CalculateLevelIncrease(TacticsValue value, int exp)
	{
		XmlFormation formation = XmlModel.Get<XmlFormation>(value.fid);
		XmlHeroLevelUp levelup = XmlModel.Get<XmlHeroLevelUp>(formation.levelup_exp);
		
		int totalExp = value.exp + exp;
		// The first threshold is lv[level-1]. For example, at level 2 with exp 50, gain 300 and lv
		// [100,200,300]: 350 ≥ 200 counts one level, the threshold grows to 500, and the loop
		// stops with 1.
		int currentExp = levelup.lv[value.level -1];
		int increaseLevel = 0;
		
		// Counts how many levels the extra exp would add; the loop stops at the end of the table
		// if the total exceeds the highest level, and exp is not reduced per step.
		while (totalExp >= currentExp)
		{
			increaseLevel++;
			if (value.level + increaseLevel - 1 >= levelup.lv.Length)
				break;
			currentExp += levelup.lv[value.level + increaseLevel -1];
		}
		
		return increaseLevel;
	}
}
