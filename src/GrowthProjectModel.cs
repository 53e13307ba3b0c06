/*
 * Sends growth activity requests through the socket manager and turns the replies into data and
 * observer notifications. An open request (24, 7) stores its reply in growthProjectValue and sends
 * GROW_OPEN_TREASURE_SUCCEED. A purchase or claim request (24, 8) first records the level, gold
 * and activity id. Its reply handler uses them to tell a purchase (level 0) from a claim, shows
 * the matching message or reward popup, and then sends the open request again so listeners redraw
 * with fresh statuses.
 */
using System.Collections.Generic;

public class GrowthProjectModel : Model
{
	public const string GROW_OPEN_TREASURE_SUCCEED = "grow_open_treasure_succeed";
	public const string GET_GROW_TREASURE_SUCCEED = "get_grow_treasure_succeed";

	private SocketManager mSocketManager;
	private ListCollection mRewardListCollection;
	public GrowthProjectValue growthProjectValue;
	
	// GET_GROW_TREASURE
	private int mLevel;
	private int mGold;
	private int mActivityId;
		
	public GrowthProjectModel()
	{
		mSocketManager = SocketManager.GetInstance();
		mSocketManager.RegisterCallback(24, 7, OnGrowOpenTreasureCallback, true);
		mSocketManager.RegisterCallback(24, 8, OnGetGrowTreasureCallback, true);
	}
	
	private void OnGrowOpenTreasureCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response["actionResult"], true))
		{
			growthProjectValue = ObjectHelper.Get<GrowthProjectValue>(response);
			NotifyAnObserver(GROW_OPEN_TREASURE_SUCCEED, null);
		}
	}
	
	private void OnGetGrowTreasureCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response, true))
		{
			List<ResourceValue> items = new List<ResourceValue>();
			// Observers are told before the message or popup appears and before the refresh
			// request is sent.
			NotifyAnObserver(GET_GROW_TREASURE_SUCCEED, null);
			
			// Level 0 is what the purchase path sends, so this branch is the purchase case.
			if (mLevel == 0)
			{
				switch (mActivityId)
				{
				case 3:
					LabelAlert.Show("購買成功\n\n[00FF00]成長計劃[-]");
					break;
				case 79:
					LabelAlert.Show("購買成功\n\n[00FF00]成長基金[-]");
					break;
				case 80:
					LabelAlert.Show("購買成功\n\n[00FF00]成長壕禮[-]");
					break;
				}
			}
			else
			{
				ResourceValue rv = new ResourceValue();
				rv.ctype = "resource";
				rv.id = 99902; // 金币id
				rv.num = mGold;
				items.Add(rv);
				
				RewardPopup.Show(items);
			}
			
			// 重新刷新数据
			DoGrowOpenTreasure(mActivityId);
		}
	}
	
	/// <summary>
	/// 获取成长项数据集合
	/// </summary>
	/// <returns></returns>
	public ListCollection GetRewardListConllection()
	{
		if (growthProjectValue == null)
		{
			return null;
		}
		
		// The old collection is emptied and replaced, so each call returns a new object and a
		// caller keeping the previous one sees it empty.
		if (mRewardListCollection != null)
		{
			mRewardListCollection.Clear();
			mRewardListCollection = null;
		}
		
		// list holds comma-separated entries of level|gold|status; "10|100|2,20|200|1" gives two
		// items. An entry with fewer than three parts or a non-numeric part makes int.Parse or the
		// index throw.
		string[] array = growthProjectValue.list.Split(new char[] { ',' });
		mRewardListCollection = new ListCollection();
		
		for (int i = 0; i < array.Length; i++)
		{
			string[] items = array[i].Split(new char[] { '|' });
			GrowthProjectItemValue itemVO = new GrowthProjectItemValue();
			itemVO.level = int.Parse(items[0]);
			itemVO.gold = int.Parse(items[1]);
			itemVO.status = int.Parse(items[2]);
			
			mRewardListCollection.Add(itemVO);
		}
		
		return mRewardListCollection;
	}
	
	/// <summary>
	/// 开启藏宝
	/// </summary>
	public void DoGrowOpenTreasure(int activity_id = 3)
	{
		ASObject data = new ASObject();
		data["activity_id"] = activity_id;
		// Recorded here as well, so a later purchase reply picks its message by the last opened
		// activity.
		mActivityId = activity_id;
		
		mSocketManager.PushMessage(24, 7, data);
	}
	
	/// <summary>
	/// 获取藏宝
	/// </summary>
	/// <param name="type">1购买，2领取</param>
	/// <param name="level">领取金币参数</param>
	public void DoGetGrowTreasure(int type, int level = 0, int gold = 0, int activity_id = 3)
	{
		mGold = gold;
		
		ASObject data = new ASObject();
		data["type"] = type;
		mLevel = level;
		
		// The level key is left out of the payload for a purchase, where the level is 0.
		if (level != 0)
		{
			data["level"] = level;
		}
		
		data["activity_id"] = activity_id;
		mSocketManager.PushMessage(24, 8, data);
	}
}
