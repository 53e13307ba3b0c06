using System.Collections.Generic;

/// <summary>
/// Owned treasure instance; listStone starts empty rather than null, so it can be added to without
/// a null check.
/// </summary>
public class TreasureValue//举例：锁魂环，越变妖女兵器
{
	public int etid;  // 不可堆叠创建的唯一标识--服务器生成的唯一id
	public int item_id;  // 策划给的id,但伏式，能力项装备没有策划给的id，所以为0
	public int num;  // 数量
	public int level;  // 等级
	public int hero_id;  // 英雄模板id 当装备在英雄身上时显示
	public int refine;  // 精炼等级
	public int exp;  //增加的锻造等级
	public int major_type; // 注意宝物的大类型是1
	public int hpos;  // 阵位置
	public bool isNew;
	public List<TreasureStoneValue> listStone = new List<TreasureStoneValue>();
}
