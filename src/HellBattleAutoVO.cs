/*
 * Plain data holders for an automatic battle result: a result status, a win flag per level, a
 * silver amount, and star-keyed reward lists carrying resource arrays.
 */
using System.Collections.Generic;

public class HellBattleAutoVO
{
	public	ActionResult					actionResult;
	public	List<HellBattleAutoValue>		listvo;
	public	int								silver;
	public	HellBattleAutoReward			hellreward;
}

public class HellBattleAutoValue
{
	public	int						hell_id;							//关卡ID
	public	int						win;								//是否成功
}

public	class	HellBattleAutoReward
{
	public	int							section_star;					//练气部星星数量
	public	HellBattleAutoRewardValue[]	reward;							//奖励
}

public class HellBattleAutoRewardValue
{
	public	int							star;						//奖励星数
	public	ResourceValue[]				reward;						//资源数组
}
