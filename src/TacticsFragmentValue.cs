/// <summary>
/// Plain record with an explicit empty constructor; compose_id is an ordinary field, even though it
/// is declared after the constructor.
/// </summary>
public class TacticsFragmentValue
{
	public int etid;  // 不可堆叠创建的唯一标识--服务器生成的唯一id。策划给的配置表没有的物品:金，银，扫荡券，英雄碎片，战法，伏式，能力项装备
	public int item_id;  // 策划给的id,但伏式，能力项装备没有策划给的id，所以为0
	public int num;  // 数量
	public bool selected;
	public TacticsFragmentValue()
	{
	}
	public int compose_id;
}
