/*
 * Turns a treasure's table row (looked up by item_id) and its level, exp, refine and stones into
 * experience totals, level-up counts, refine costs and attribute maps. Table fields are strings of
 * '|'-separated entries with ','-separated fields, which each method splits itself. The
 * Calculate*Attribute methods add into a dictionary the caller supplies, keyed by attribute type,
 * so several can be layered onto one map, as CalculateAttribute does. The string builders then
 * format such a map, looking up each type's display name and num_type, which decides whether a
 * value shows as a plain number or a percentage.
 */
using System;
using System.Collections.Generic;

public class TreasureHelper
{
	public TreasureHelper ()
	{
	}

	/// <summary>
	/// Total experience the treasure represents: its own exp, the row's value_exp, and, when
	/// level_exp names a level table, the lv cost of every level already gained. Example: level 2,
	/// exp 5, value_exp 100 and lv starting 10,20 give 5+100+10+20=135.
	/// </summary>
	public static int CalculateExperience(TreasureValue treasure)
	{
		XmlItemTreasure xml=XmlModel.Get<XmlItemTreasure>(treasure.item_id);
		int exp = treasure.exp + xml.value_exp;
		// A level_exp of 0 means there is no level table, so levels add nothing.
		if(xml.level_exp==0)
		{
			return exp;
		}
       
		XmlHeroLevelUp levelXml=XmlModel.Get<XmlHeroLevelUp>(xml.level_exp);
		// lv[i-1] is the cost of going from level i-1 to level i, so the loop covers levels 1
		// through the current level.
		for(int i=1;i<=treasure.level;i+=1)
		{
			exp+=levelXml.lv[i-1];
		}
		return exp;
	}

	/// <summary>
	/// Counts how many levels adding exp would gain, capped so the level never passes
	/// Config.TreasureStrengthen; treasure.exp counts as progress already made toward the next
	/// level. Example: level 0, lv 10,20,30, treasure.exp 5 and exp 30 give 35 against 10, then 30,
	/// then 60, so the result is 2.
	/// </summary>
	public static int CalculateLevelIncrease(TreasureValue treasure,int exp)
	{
		
		if(treasure.level>=Config.TreasureStrengthen)
		{
			return 0;
		}
		XmlItemTreasure xml=XmlModel.Get<XmlItemTreasure>(treasure.item_id);
		XmlHeroLevelUp levelXml=XmlModel.Get<XmlHeroLevelUp>(xml.level_exp);
		int currentExp=treasure.exp+exp;
		int neeedExp=levelXml.lv[treasure.level];
		int levelIncrease=0;
		// neeedExp is cumulative: each pass adds the next level's cost, so currentExp is never
		// reduced.
		while(currentExp>=neeedExp)
		{
			levelIncrease+=1;
			neeedExp+=levelXml.lv[treasure.level+levelIncrease];
			// Stops at the cap even when the experience would carry further.
			if(treasure.level+levelIncrease>=Config.TreasureStrengthen)
			{
				break;
			}
		}
		return levelIncrease;
	}

	/// <summary>
	/// refine_cost holds 'refineLevel,silver' entries; returns the silver of the first entry for
	/// the next refine level (refine+1), or 0 if none matches. Example: '1,500|2,800' at refine 1
	/// gives 800.
	/// </summary>
	public static int CalculateRefineSilverCost(TreasureValue treasure)
	{
		XmlItemTreasure xml=XmlModel.Get<XmlItemTreasure>(treasure.item_id);
		String[] parts=xml.refine_cost.Split(new char[1]{'|'});
		for(int i=0;i<parts.Length;i+=1)
		{
			// Skips empty entries, such as those left by a leading or trailing '|'.
			if(parts[i]==string.Empty)
			{
				continue;
			}
			string[] subParts=parts[i].Split(new char[1]{','});
			if(subParts.Length<=1)
			{
				continue;
			}
			if(int.Parse(subParts[0])!=(treasure.refine+1))
			{
				continue;
			}
			return int.Parse(subParts[1]);
		}
		return 0;
	}

	/// <summary>
	/// Lists the items needed for the next refine level, each as a ResourceNumValue whose info
	/// holds the required id and num and whose num holds the count the global model reports for
	/// that id. Entries from refine_item come first, then those from refine_newitem, and any whose
	/// required num is 0 or less are left out.
	/// </summary>
	public static List<ResourceNumValue> CalculateRefineItemCost(TreasureValue treasure)
	{
		List<ResourceNumValue> result=new List<ResourceNumValue>();
		XmlItemTreasure xml=XmlModel.Get<XmlItemTreasure>(treasure.item_id);
		
		string[] parts=xml.refine_item.Split(new char[1]{'|'});
		GlobalModel model=ModelManager.GetModel<GlobalModel>();
		for(int i=0;i<parts.Length;i+=1)
		{
			if(parts[i]==string.Empty)
			{
				continue;
			}
			string[] subParts=parts[i].Split(new char[1]{','});
			if(subParts.Length<=1)
			{
				continue;
			}
			if(int.Parse(subParts[0])!=(treasure.refine+1))
			{
				continue;
			}
			ResourceNumValue item=new ResourceNumValue();
			ResourceValue resource=new ResourceValue();
			// refine_item entries read 'refineLevel,id:num' and carry no type field, so they are
			// fixed to bid 3 and ctype 'treasure'.
			resource.bid=3;
			resource.ctype="treasure";
			string[] parts1=subParts[1].Split(new char[1]{':'});
			resource.id=int.Parse(parts1[0]);
			resource.num=int.Parse(parts1[1]);
			item.info=resource;
			// The count is the number of treasures GetBackupTreasuresByID returns for this id.
			item.num=model.GetBackupTreasuresByID(resource.id, 0).Count;
			if(resource.num>0)
			{
				result.Add(item);
			}
		}
		
		string[] parts2=xml.refine_newitem.Split(new char[1]{'|'});
		for(int i=0;i<parts2.Length;i+=1)
		{
			if(parts2[i]==string.Empty)
			{
				continue;
			}
			string[] subParts=parts2[i].Split(new char[1]{','});
			if(subParts.Length<=1)
			{
				continue;
			}
			if(int.Parse(subParts[0])!=(treasure.refine+1))
			{
				continue;
			}
			ResourceNumValue item=new ResourceNumValue();
			ResourceValue resource=new ResourceValue();
			// refine_newitem entries read 'refineLevel,bid:id:num', with the type given in each
			// entry.
			string[] parts1=subParts[1].Split(new char[1]{':'});
			resource.bid=int.Parse(parts1[0]);
			resource.id=int.Parse(parts1[1]);
			resource.num=int.Parse(parts1[2]);
			item.info=resource;
			DirectValue value=model.GetDirectByID(resource.id);
			// A null result from GetDirectByID counts as 0.
			item.num=value==null?0:value.num;
			if(resource.num>0)
			{
				result.Add(item);
			}
		
		}
		return result;
	}

	/// <summary>
	/// Adds each base_attr1 entry 'type,base,growth' as base + growth*level into result, summing
	/// with any value already stored for that type. Example: '5,100,20' at level 3 gives 160 before
	/// scaling.
	/// </summary>
	public static void CalculateBaseAttribute(TreasureValue treasure,Dictionary<int,float> result)
	{
		XmlItemTreasure xml=XmlModel.Get<XmlItemTreasure>(treasure.item_id);
		string[] parts=xml.base_attr1.Split(new char[1]{'|'});
		for(int i=0;i<parts.Length;i+=1)
		{
			if(parts[i]==string.Empty)
			{
				continue;
			}
			string[] subParts=parts[i].Split(new char[1]{','});
			if(subParts.Length<3)
			{
				continue;
			}
			int type=int.Parse(subParts[0]);
			float value=float.Parse(subParts[1])+float.Parse(subParts[2])*treasure.level;
			// Type 74 also adds the treasure's exp and is exempt from the num_type scaling below.
			if(type==74)
			{
				value+=treasure.exp;
			}else
			{
				XmlNumericBaseCell numXml=XmlModel.Get<XmlNumericBaseCell>(type);
				// num_type 1 keeps the raw value; any other num_type is divided by 1000, so 50
				// becomes 0.05, which BuildString shows as 5%.
				value=numXml.num_type==1f?value:numXml.num_type==2f?value/1000:value/1000;
			}
			if(result.ContainsKey(type))
			{
				result[type]+=value;
			}else
			{
				result.Add(type,value);
			}
		}
	}

	/// <summary>
	/// active_skill entries read 'unlockLevel,type,value'; only those whose unlock level the
	/// treasure has reached are added, scaled by num_type like base values.
	/// </summary>
	public static void CalculateAwakeAttribute(TreasureValue treasure,Dictionary<int,float> result)
	{
		XmlItemTreasure xml=XmlModel.Get<XmlItemTreasure>(treasure.item_id);
		string[] parts=xml.active_skill.Split(new char[1]{'|'});
		for(int i=0;i<parts.Length;i+=1)
		{
			if(parts[i]==string.Empty)
			{
				continue;
			}
			string[] subParts=parts[i].Split(new char[1]{','});
			if(subParts.Length<3)
			{
				continue;
			}
			if(treasure.level<int.Parse(subParts[0]))
			{
				continue;
			}
			int type=int.Parse(subParts[1]);
			float value=float.Parse(subParts[2]);
			XmlNumericBaseCell numXml=XmlModel.Get<XmlNumericBaseCell>(type);
			value=numXml.num_type==1f?value:numXml.num_type==2f?value/1000:value/1000;
			if(result.ContainsKey(type))
			{
				result[type]+=value;
			}else
			{
				result.Add(type,value);
			}
		}
	}

	/// <summary>
	/// Adds refine_attr entries 'type,perRefine' multiplied by the current refine count; at refine
	/// 0 or below nothing is added. Example: '3,50' at refine 2 gives 100 raw, or 0.1 when num_type
	/// is not 1.
	/// </summary>
	public static void CalculateRefineAttribute(TreasureValue treasure,Dictionary<int,float> result)
	{
		XmlItemTreasure xml=XmlModel.Get<XmlItemTreasure>(treasure.item_id);
		string[] parts=xml.refine_attr.Split(new char[1]{'|'});
		for(int i=0;i<parts.Length;i+=1)
		{
			if(parts[i]==string.Empty)
			{
				continue;
			}
			string[] subParts=parts[i].Split(new char[1]{','});
			if(subParts.Length<2)
			{
				continue;
			}
			if(treasure.refine<=0)
			{
				continue;
			}
			int type=int.Parse(subParts[0]);
			float value=float.Parse(subParts[1]) * treasure.refine;
			XmlNumericBaseCell numXml=XmlModel.Get<XmlNumericBaseCell>(type);
			value=numXml.num_type==1f?value:numXml.num_type==2f?value/1000:value/1000;
			if(result.ContainsKey(type))
			{
				result[type]+=value;
			}else
			{
				result.Add(type,value);
			}
		}
	}

	/// <summary>
	/// Adds each socketed stone's add_attribute entries 'type,value', scaled by num_type; a stone
	/// whose gem row is not found is skipped. Unlike the other parsers here, this one does not skip
	/// empty or short entries.
	/// </summary>
	public static void CalculateStoneAttribute(TreasureValue treasure,Dictionary<int,float> result)
	{
		for(int i=0;i<treasure.listStone.Count;i+=1)
		{
			XmlItemTreasureGem xml=XmlModel.Get<XmlItemTreasureGem>(treasure.listStone[i].item_id);
			if(xml==null)
			{
				continue;
			}
			string[] parts=xml.add_attribute.Split(new char[1]{'|'});
			for(int j=0;j<parts.Length;j+=1)
			{
				string[] subParts=parts[j].Split(new char[1]{','});
				int type=int.Parse(subParts[0]);
				float value=float.Parse(subParts[1]);
				XmlNumericBaseCell numXml=XmlModel.Get<XmlNumericBaseCell>(type);
				value=numXml.num_type==1f?value:numXml.num_type==2f?value/1000:value/1000;
				if(result.ContainsKey(type))
				{
					result[type]+=value;
				}else
				{
					result.Add(type,value);
				}
			}
		}
	}

	/// <summary>
	/// Same as CalculateRefineAttribute but for refine+1 and without the refine&lt;=0 check, so at
	/// refine 0 it still gives the first refine level's values.
	/// </summary>
	public static void CalculateNextRefineAttribute(TreasureValue treasure,Dictionary<int,float> result)
	{
		XmlItemTreasure xml=XmlModel.Get<XmlItemTreasure>(treasure.item_id);
		string[] parts=xml.refine_attr.Split(new char[1]{'|'});
		for(int i=0;i<parts.Length;i+=1)
		{
			if(parts[i]==string.Empty)
			{
				continue;
			}
			string[] subParts=parts[i].Split(new char[1]{','});
			if(subParts.Length<2)
			{
				continue;
			}
			int type=int.Parse(subParts[0]);
			float value=float.Parse(subParts[1]) * (treasure.refine+1);
			XmlNumericBaseCell numXml=XmlModel.Get<XmlNumericBaseCell>(type);
			value=numXml.num_type==1f?value:numXml.num_type==2f?value/1000:value/1000;
			if(result.ContainsKey(type))
			{
				result[type]+=value;
			}else
			{
				result.Add(type,value);
			}
		}
	}

	/// <summary>
	/// Full attribute map: base, awakening, refine and stone parts merged into one dictionary, with
	/// values of the same type summed. Next-refine values are not included.
	/// </summary>
	public static Dictionary<int,float> CalculateAttribute(TreasureValue treasure)
	{
		Dictionary<int,float> result=new Dictionary<int, float>();
		CalculateBaseAttribute(treasure,result);
		CalculateAwakeAttribute(treasure,result);
		CalculateRefineAttribute(treasure,result);
		CalculateStoneAttribute(treasure,result);
		return result;
	}

    /// <summary>
    /// Formats a scaled attribute map as one 'display +value' line per entry, joined by newlines.
    /// Percent types (num_type 2 or 3) are multiplied by 100 to turn the /1000 scaling into a
    /// percent, so 0.05 shows as 5%.
    /// </summary>
    public static String BuildString(Dictionary<int,float> attribute)
    {
        string result = string.Empty;
        bool first = true;
        foreach (KeyValuePair<int, float> data in attribute)
        {
            if (!first)
            {
                result += "\n";
            }
            first = false;
            XmlNumericBaseCell numberXml = XmlModel.Get<XmlNumericBaseCell>(data.Key);
            if (numberXml.num_type == 1f)
            {
                // Whole values are cast to long so they print without a fraction.
                if (data.Value % 1 > 0)
                {
                    result += numberXml.display + " +" + data.Value;
                }
                else
                {
                    result += numberXml.display + " +" + (long)data.Value;
                }
            }
            else if (numberXml.num_type == 2f)
            {
                result += numberXml.display + " +" + data.Value * 100 + "%";
            }
            else if (numberXml.num_type == 3f)
            {
                result += numberXml.display + " +" + data.Value * 100 + "%";
            }
        }
        return result;
    }

    /// <summary>
    /// Encodes a map as 'kind,display,value' entries joined by '|'; kind is 1 for plain values and
    /// 2 for both percent num_types, whose values are multiplied by 100.
    /// </summary>
    public static String BuildAttributeString(Dictionary<int,float> attribute)
    {
        string result = string.Empty;
        bool first = true;
        foreach (KeyValuePair<int, float> data in attribute)
        {
            if (!first)
            {
                result += "|";
            }
            first = false;
            XmlNumericBaseCell numberXml = XmlModel.Get<XmlNumericBaseCell>(data.Key);
            if (numberXml.num_type == 1f)
            {
                result += "1," + numberXml.display + "," + data.Value;
            }
            else if (numberXml.num_type == 2f)
            {
                result += "2," + numberXml.display + "," + data.Value * 100;
            }
            else if (numberXml.num_type == 3f)
            {
                result += "2," + numberXml.display + "," + data.Value * 100;
            }
        }
        return result;
    }

	/// <summary>
	/// These Get*String helpers build a map from one part or from all parts and format it with
	/// BuildString or BuildAttributeString.
	/// </summary>
	public static String GetBaseAttributeString(TreasureValue treasure)
	{
		Dictionary<int,float> attribute=new Dictionary<int, float>();
		CalculateBaseAttribute(treasure,attribute);
		return BuildString(attribute);
	}

	public static String GetAttributeString(TreasureValue treasure)
	{
		return BuildString(CalculateAttribute(treasure));
	}

	public static String GetAttribute(TreasureValue treasure)
	{
		return BuildAttributeString(CalculateAttribute(treasure));
	}

	public static String GetRefineAttributeString(TreasureValue treasure)
	{
		Dictionary<int,float> attribute=new Dictionary<int, float>();
		CalculateRefineAttribute(treasure,attribute);
		return BuildString(attribute);
	}

	public static String GetNextRefineAttributeString(TreasureValue treasure)
	{
		Dictionary<int,float> attribute=new Dictionary<int, float>();
		CalculateNextRefineAttribute(treasure,attribute);
		return BuildString(attribute);
	}

	/// <summary>
	/// Lists every active_skill entry, locked or not, one per line; reached entries get the
	/// MiniumString prefix, locked ones get the GrayString prefix plus the unlock level in
	/// parentheses. Values are raw table values, so percent types are divided by 10: 50 shows as
	/// 5%, matching BuildString's 50/1000*100.
	/// </summary>
	public static string GetAwawkeAttributeString(TreasureValue treasure)
	{
		string result=string.Empty;
		XmlItemTreasure xml=XmlModel.Get<XmlItemTreasure>(treasure.item_id);
		string[] parts=xml.active_skill.Split(new char[1]{'|'});
		
		bool first=true;
		for(int i=0;i<parts.Length;i+=1)
		{
			if(parts[i]==string.Empty)
			{
				continue;
			}
			string[] subParts=parts[i].Split(new char[1]{','});
			if(subParts.Length<3)
			{
				continue;
			}
			
			if(!first)
			{
				result+="\n";
			}
			first=false;
			string lockedLevel=string.Empty;
			string prefix=ColorConfig.MiniumString;
			if(treasure.level<int.Parse(subParts[0]))
			{
				lockedLevel="("+subParts[0]+"級解鎖)";
				prefix=ColorConfig.GrayString;
			}
			int type=int.Parse(subParts[1]);
			float value=float.Parse(subParts[2]);
			XmlNumericBaseCell numXml=XmlModel.Get<XmlNumericBaseCell>(type);
			if(numXml.num_type==1f)
			{
				result+=prefix+numXml.display+" +"+value+lockedLevel;
			}else if(numXml.num_type==2f)
			{
				result+=prefix+numXml.display+" +"+value / 10f+"%"+lockedLevel;
			}else if(numXml.num_type==3f)
			{
				result+=prefix+numXml.display+" +"+value / 10f+"%"+lockedLevel;
			}
		}
		return result;
	}

	/// <summary>
	/// One line per base_attr1 entry with nonzero growth, showing the gain over levelChange levels
	/// as '+growth*levelChange'; percent types are divided by 10 and marked '%'. Example: growth
	/// 20, num_type 2 and levelChange 3 give '+6%'.
	/// </summary>
	public static string GetLevelupAttributeString(TreasureValue treasure,int levelChange)
	{
		string result=string.Empty;
		XmlItemTreasure xml=XmlModel.Get<XmlItemTreasure>(treasure.item_id);
		string[] parts=xml.base_attr1.Split(new char[1]{'|'});
		
		bool first=true;
		for(int i=0;i<parts.Length;i+=1)
		{
			if(parts[i]==string.Empty)
			{
				continue;
			}
			string[] subParts=parts[i].Split(new char[1]{','});
			
			// Entries whose growth field is exactly '0' are left out, since levelling does not
			// change them.
			if(subParts.Length<3 || subParts[2]=="0")
			{
				continue;
			}
			int type=int.Parse(subParts[0]);
			float value=float.Parse(subParts[2]);
			
			if(!first)
			{
				result+="\n";
			}
			first=false;
			
			XmlNumericBaseCell numXml=XmlModel.Get<XmlNumericBaseCell>(type);
			if(numXml!=null)
			{
				value=numXml.num_type==1f?value:numXml.num_type==2f?value/10:value/10;
				result+="+"+value*levelChange+(numXml.num_type==2f||numXml.num_type==3f?"%":string.Empty);
			}
		}
		return result;
	}

	/// <summary>
	/// Same entries as GetLevelupAttributeString, but each line starts with the type's display
	/// name.
	/// </summary>
	public static string GetLevelupAttributeLabel(TreasureValue treasure,int levelChange)
	{
		string result=string.Empty;
		XmlItemTreasure xml=XmlModel.Get<XmlItemTreasure>(treasure.item_id);
		string[] parts=xml.base_attr1.Split(new char[1]{'|'});
		
		bool first=true;
		for(int i=0;i<parts.Length;i+=1)
		{
			if(parts[i]==string.Empty)
			{
				continue;
			}
			string[] subParts=parts[i].Split(new char[1]{','});
			
			if(subParts.Length<3 || subParts[2]=="0")
			{
				continue;
			}
			
			if(!first)
			{
				result+="\n";
			}
			first=false;
			int type=int.Parse(subParts[0]);
			float value=float.Parse(subParts[2])*levelChange;
			
			XmlNumericBaseCell numXml=XmlModel.Get<XmlNumericBaseCell>(type);
			if(numXml.num_type==1f)
			{
				result+=numXml.display+" +"+value;
			}
			if(numXml.num_type==2f)
			{
				result+=numXml.display+" +"+(value/10)+"%";
			}
			if(numXml.num_type==3f)
			{
				result+=numXml.display+" +"+(value/10)+"%";
			}
		}
		return result;
	}
}
