/*
 * Sums gem attributes over a list of stones, and works out from a treasure's refine level how many
 * stone positions it has opened.
 */
using System;
using System.Collections.Generic;

public class TreasureStoneHelper
{
	public TreasureStoneHelper ()
	{
	}

	/// <summary>
	/// Adds value to the entry for type, creating the entry on first use.
	/// </summary>
	private static void AddAttribute(Dictionary<int,float> result,int type,float value)
	{
		if (result.ContainsKey (type)) {
			result[type]+=value;
		}else
		{
			result.Add(type,value);
		}
	}

	/// <summary>
	/// Raw sums of each stone's add_attribute 'type,value' entries, with no num_type scaling,
	/// unlike TreasureHelper.CalculateStoneAttribute.
	/// </summary>
	public static Dictionary<int,float> CalculateAttribute(List<TreasureStoneValue> stones)
	{
		Dictionary<int,float> result=new Dictionary<int, float>();
		for(int i=0;i<stones.Count;i+=1)
		{
			XmlItemTreasureGem xml=XmlModel.Get<XmlItemTreasureGem>(stones[i].item_id);
			string[] parts=xml.add_attribute.Split(new char[1]{'|'});
			for(int j=0;j<parts.Length;j+=1)
			{
				string[] subParts=parts[j].Split(new char[1]{','});
				AddAttribute(result,int.Parse(subParts[0]),float.Parse(subParts[1]));
			}
		}
		return result;
	}
    /// <summary>
    /// For treasures of quality 4 or more with minor_type 5 or 6, add_position lists refine
    /// thresholds. Returns the index of the first threshold above refine, or the full count once
    /// refine reaches the last one; any other treasure gives 0. Example: '2,5,8' gives 2 at refine
    /// 6, 3 at refine 9 and 0 at refine 1.
    /// </summary>
    public static int openCount(TreasureValue val)
    {
        int strenCount = val.refine;
        XmlItemTreasure xml = XmlModel.Get<XmlItemTreasure>(val.item_id);
        string[] opentype = xml.add_position.Split(new char[]{','});
        if (xml.quality >= 4)
        {
            if (xml.minor_type == 5 || xml.minor_type == 6)
            {
                for (int i = 0; i < opentype.Length; i++)
                {
                    if (strenCount < int.Parse(opentype[i]))
                    {
                        if (i == 0)
                        {
                            return 0;
                        }
                        else
                        {
                            return (i);
                        }
                    }
                    else if (i == opentype.Length - 1 && strenCount >= int.Parse(opentype[opentype.Length - 1]))
                    {
                        return (i + 1);
                    }
                }
                return 0;
            }
        }
        return 0;
    }

}
