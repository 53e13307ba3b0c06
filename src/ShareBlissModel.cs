/*
 * Plain data shapes and event-name constants for the share-reward feature: the server entity
 * carries a result plus one entry per reward tier, and the constants name the events passed
 * between the list and its cells.
 */
using System.Collections.Generic;

public class ShareBlissEventType
{
	public const string INIT_SUCCEED = "InitSucceed";
	public const string GET_REWARD_SUCCEED = "GetRewardSucceed";
	public const string GET_SHARE_REWARD = "GetShareReward";

}

public class ShareBlissItemValue
{
	public int sid;//信息表id
	public int hget;//是否领取 0:未达成 1:达成未领取 2:达成且领取
	public int cur_num;//当前完成数
}

public class ShareBlissValue
{//用于服务器交互的实体
	public ActionResult actionResult;//提示
	public List<ShareBlissItemValue> listInfo;//分享回馈数据
}
