/*
 * Turns a generic resource record into a specific value object, either by its ctype string
 * (ToValue) or by its numeric bid (ToValueByBID). Both paths copy id into the target's identifier
 * field and, for most kinds, num into its count. When the key matches no case, both return this
 * same ResourceValue. The ProtoBuf attributes tag each field for protobuf serialization; the tags
 * are not in declaration order, since ctype is 3 while id and num are 4 and 5.
 */
using UnityEngine;

[ProtoBuf.ProtoContract]
public class ResourceValue
{
	[ProtoBuf.ProtoMember(1)]
	public int tid;
	[ProtoBuf.ProtoMember(2)]
	public int bid;
	[ProtoBuf.ProtoMember(4)]
	public int id;
	[ProtoBuf.ProtoMember(5)]
	public int num;
	[ProtoBuf.ProtoMember(3)]
	public string ctype;
	
	/// <summary>
	/// 看id
	/// </summary>
	/// <returns>The value.</returns>
	public object ToValue()
	{
		// This default is the result for any unmatched ctype, including null, so a caller may get
		// back a ResourceValue rather than a converted type.
		object value = this;
		switch(ctype)
		{
			case "item_consume":
				//物品 aid是物品id
				value = new DirectValue(){item_id = this.id, num = this.num};
				break;
			case "item":
				//武器 aid是物品id
				value = new EquipValue(){item_id = this.id, num = this.num};
				break;
			case "item_freagment":
				//武器碎片 aid是武器碎片ID
				value = new EquipFragmentValue(){item_id = this.id, num = this.num};
				break;
			// In both methods only item_id is set for this kind; num is not carried over.
			case "dress":
				//衣服
				value = new EquipDressValue(){item_id = this.id};
				break;
			case "treasure":
				//宝物
				value = new TreasureValue(){item_id = this.id, num=this.num};
				break;
			case "treasure_freagment":
				//宝物碎片
				value = new TreasureFragmentValue(){item_id = this.id, num=this.num};
				break;
			case "hero":
				value = new HeroValue(){hero_id = this.id, num = this.num};
				break;
			case "hero_fragment":
				value = new HeroDebrisValue(){id = this.id, num = this.num};
				break;
			case "genuine_energy":
				value = new GenuineValue(){item_id = this.id, num = this.num};
				break;
			case "form_method":
				value = new TacticsFragmentValue(){item_id = this.id, num = this.num};
				break;
			case "fushi":
				value = new StoneValue(){item_id = this.id, num = this.num};
				break;
			case "awaken_equip":
				value = new AwakeBagValue(){item_id = this.id, num = this.num};
				break;
			case "awaken_skill":
				// Only the id reaches this object, and num is dropped; no bid case builds this
				// type.
				value = new AwakenSkillVO(){id = id};
				break;
			case "gem":
				//宝物宝石
				value = new TreasureStoneValue(){item_id = this.id, num=this.num};
				break;
		}
		return value;
	}
	
	/// <summary>
	/// 看bid
	/// bid： 1武器 2武器碎片 3宝物 4宝物碎片 5衣服 6物品
	/// </summary>
	/// <returns>The value by B D.</returns>
	public object ToValueByBID()
	{
		object value = this;
		// The bid cases are 1 to 8 and 12 to 16; 9, 10, 11 and any other value fall through and
		// return this instance.
		switch(this.bid)
		{
		case 6:
			//物品 aid是物品id
			value = new DirectValue(){item_id = this.id, num = this.num};
			break;
		case 1:
			//武器 aid是物品id
			value = new EquipValue(){item_id = this.id, num = this.num};
			break;
		case 2:
			//武器碎片 aid是武器碎片ID
			value = new EquipFragmentValue(){item_id = this.id, num = this.num};
			break;
			
		case 5:
			//衣服
			value = new EquipDressValue(){item_id = this.id};
			break;
			
		case 3:
			//宝物
			value = new TreasureValue(){item_id = this.id, num=this.num};
			break;
		case 4:
			//宝物碎片
			value = new TreasureFragmentValue(){item_id = this.id, num=this.num};
			break;
	        case 7:
                    value = new HeroValue(){hero_id = this.id, num = this.num};
                    break;
	        case 8:
                    value = new HeroDebrisValue(){id = this.id, num = this.num};
                    break;
			case 12:
			//元气
				value = new GenuineValue(){item_id = this.id, num = this.num};
				break;
			case 13:
			//战法
				value = new TacticsFragmentValue(){item_id = this.id, num = this.num};
				break;
			// Unlike the "fushi" ctype branch, this one also copies tid into etid, so a stone
			// built from bid keeps the record's tid.
			case 14:
			//	伏式
                value = new StoneValue(){item_id = this.id, num = this.num, etid=this.tid};
				break;
			case 15:
				//觉醒
				value = new AwakeBagValue(){item_id = this.id, num = this.num};
				break;
			case 16:
				//宝物宝石
				value = new TreasureStoneValue(){item_id = this.id, num=this.num};
				break;
		}
		return value;
	}
}
