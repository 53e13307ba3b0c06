/*
 * Totals the attribute bonuses of the stones at one position, keyed by attribute type.
 * CalculateAttribute adds every wash_add entry of each stone returned by GetStoneByHPos. It also
 * counts stones per XmlFushi suit, and each suit with at least two stones adds every XmlFushiSet
 * tier whose required count is met. AddAttribute merges repeats of a type by summing them.
 */
using System;
using System.Collections.Generic;

public class StoneHelper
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
	
	public static Dictionary<int, float> CalculateAttribute(int hpos)
	{
		Dictionary<int, float> result = new Dictionary<int, float>();
		
		GlobalModel model = ModelManager.GetModel<GlobalModel>();
		List<StoneValue> stones = model.GetStoneByHPos(hpos);
		Dictionary<int, int> counts = new Dictionary<int, int>();

		for (int i = 0; i < stones.Count; ++i)
		{
			TacticsAttributeValue[] attributes = stones[i].wash_add;
			for(int j = 0; j < attributes.Length; ++j)
			{
				float value = attributes[j].value;
				XmlNumericBaseCell xb = XmlModel.Get<XmlNumericBaseCell>((int)attributes[j].type);
				// Types with num_type 1 or 2 keep the raw value, and any other type is divided by
				// 1000. For example, 1500 with num_type 3 adds 1.5.
				AddAttribute(result, attributes[j].type, xb.num_type == 1 ? value : (xb.num_type == 2 ? value : value / 1000f));
			}

			XmlFushi xf = XmlModel.Get<XmlFushi>(stones[i].item_id);
			if (counts.ContainsKey(xf.suit))
			{
				counts[xf.suit]++;
			}
			else
			{
				counts.Add(xf.suit, 1);
			}
		}

		foreach(KeyValuePair<int, int> kp in counts)
		{
			if (kp.Value < 2)
				continue;
			
			XmlFushiSet xfs = XmlModel.Get<XmlFushiSet>(kp.Key);
			if (xfs == null)
				continue;
			
			// The suit string is '|'-separated tiers, each written "count,type,value". Tiers are
			// cumulative: "2,1,100|4,1,200" with four stones of a num_type 1 type adds 300 to type
			// 1. Tiers with fewer than three parts are skipped.
			string[] suits = xfs.suit.Split('|');
			for(int j = 0; j < suits.Length; ++j)
			{
				string[] suit = suits[j].Split(',');
				if (suit.Length < 3)
					continue;
				
				int count = int.Parse(suit[0]);
				if (count <= kp.Value)
				{
					int type = int.Parse(suit[1]);
					int value = int.Parse(suit[2]);
					XmlNumericBaseCell xb = XmlModel.Get<XmlNumericBaseCell>(type);
					// Here only num_type 1 keeps the raw integer, and every other type, 2
					// included, is divided by 1000.
					AddAttribute(result, type, xb.num_type == 1 ? value : value / 1000f);
				}
			}
		}
		return result;
	}
}
