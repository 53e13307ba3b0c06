/*
 * Lists the victory rewards, one row for each entry of AllTeamFightWinGiftXmls, each with a
 * status: 0 not reached, 1 claimable, 2 claimed. Start subscribes to the open and give
 * notifications, then requests the current win count and the claimed ids. Clicking get on a row
 * sends a give request. On success the row is marked claimed, its id is added to the model's
 * claimed list, its reward string is shown in a popup, and the red dot is rechecked.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 胜利奖励界面
/// </summary>
public class WarFamilyWinRewardController : Controller 
{
	private UIPanel mPanel;
	private UIListContent mListContent;
	private UIToggle[] mToggles;
	private ListCollection mListCollection;
	private object mData;

	private bool mIsInit;
	private WarFamilyModel mWarFamilyModel;

	protected override void Start() 
	{
		InitEvent();
		InitView();
		mIsInit = true;
		CommitData();

		base.Start();
	}

	private void InitEvent()
	{
		mWarFamilyModel = ModelManager.GetModel<WarFamilyModel>();
		mWarFamilyModel.AddObserver("OpenWarFamilyWinAward", OnOpenWarFamilyWinAwardSucceed);
		mWarFamilyModel.AddObserver("GiveWarFamilyWinAward", OnGetWarFamilyWinAwardSucceed);
	}

	private void InitView() 
	{
		EventDelegate.Add(UnityHelper.GetButton(transform, "Top/Close").onClick, OnClickClose);
		mPanel = UnityHelper.Get<UIPanel>(transform, "Center/ScrollView");
		Vector4 clipRegion = mPanel.baseClipRegion;
		// Clip height is RealHeight - 280; for RealHeight 960 that is 680, with y = -340.
		clipRegion.w = Config.RealHeight - 280f;
		clipRegion.y = -clipRegion.w / 2f;
		mPanel.baseClipRegion = clipRegion;
		mListContent = UnityHelper.Get<UIListContent>(mPanel, "ListContent");
		mListContent.ItemRenderer = AssetManager.LoadAtModule("WarFamilyWinRewardItemRender", "WarFamily");
		// Item renderers report clicks through Handler; only "OnClickGet" is acted on.
		mListContent.eventHandler = Handler;
	}

	private void OnDestroy()
	{
		if (mWarFamilyModel != null)
		{
			mWarFamilyModel.RemoveObserver("OpenWarFamilyWinAward", OnOpenWarFamilyWinAwardSucceed);
			mWarFamilyModel.RemoveObserver("GiveWarFamilyWinAward", OnGetWarFamilyWinAwardSucceed);
		}
	}

	private void CommitData() 
	{
		if (mIsInit) 
		{
			mWarFamilyModel.DoOpenWarFamilyWinAward();
		}
	}

	private void Handler(string name, object data)
	{
		if (name == "OnClickGet")
		{
			WarFamilyWinRewardItemValue currentValue = data as WarFamilyWinRewardItemValue;
			// The request carries the reward's config id, which the reply sends back as awardId.
			mWarFamilyModel.DoGiveWarFamilyWinAward(currentValue.info.id);
		}
	}

	private void OnGetWarFamilyWinAwardSucceed(object data)
	{
		ASObject value = data as ASObject;
		// The reply's awardId picks out which row was claimed.
		int intAwardId = (int)value["awardId"];
		//根据id直接查找对象
		for (int j = 0; j < mListContent.DataProvider.Count; j++)
		{
			WarFamilyWinRewardItemValue mRewardValue = mListContent.DataProvider[j] as WarFamilyWinRewardItemValue;
			if (mRewardValue.info.id == intAwardId)
			{
				mWarFamilyModel.WarWinAwardInfo.awardId.Add(intAwardId);
				mRewardValue.status = 2;
				// UpdateItem redraws just this row with status 2.
				mListCollection.UpdateItem(mRewardValue);
				List<ResourceValue> resources = new List<ResourceValue>();
				// The reward string is groups of "bid,id,num" joined by '|'. For example,
				// "1,2,3|4,5,6" gives two resources: bid 1, id 2, num 3 and bid 4, id 5, num 6.
				string[] rewards = mRewardValue.info.reward.Split('|');
				for (int s = 0; s < rewards.Length; s++)
				{
					ResourceValue resource = new ResourceValue();
					resource.bid = int.Parse(rewards[s].Split(',')[0]);
					resource.id = int.Parse(rewards[s].Split(',')[1]);
					resource.num = int.Parse(rewards[s].Split(',')[2]);
					resources.Add(resource);
				}
				RewardPopup.Show(resources, null, string.Empty, 95, 0, "確 定");
				// Only the first row with a matching id is handled.
				break;
			}
		}
		mWarFamilyModel.CheckWarFamilyWinAwardRedDot();
	}

	private void OnOpenWarFamilyWinAwardSucceed(object data)
	{
		// Replies that arrive while the panel is hidden are ignored, and the list is not rebuilt.
		if (!gameObject.activeSelf) 
		{
			return;
		}
		WarWinAwardInfoValue value = data as WarWinAwardInfoValue;
		if (mListCollection == null)
		{
			mListCollection = new ListCollection();
		}
		mListCollection.Clear();
		for (int i = 0; i < mWarFamilyModel.AllTeamFightWinGiftXmls.Count; i++)
		{
			WarFamilyWinRewardItemValue mRewardValue = new WarFamilyWinRewardItemValue();
			mRewardValue.info = mWarFamilyModel.AllTeamFightWinGiftXmls[i];
			// A row is claimable once the win count reaches its id. With wimNum 3, id 2 gives 1
			// and id 5 gives 0. Any id found in awardId below overrides this with 2.
			mRewardValue.status = (value.wimNum >= mWarFamilyModel.AllTeamFightWinGiftXmls[i].id) ? 1 : 0;
			mRewardValue.winNum = value.wimNum;
			if (value.awardId.Count > 0)
			{
				for (int j = 0; j < value.awardId.Count; j++)
				{
					if (value.awardId[j] == mRewardValue.info.id)
					{
						mRewardValue.status = 2;
					}
				}
			}
			mListCollection.Add(mRewardValue);
		}
		mListContent.DataProvider = mListCollection;
	}

	private void OnClickClose()
	{
		gameObject.SetActive(false);
	}

	public object Data 
	{
		set 
		{
			mData = value;
			if (mIsInit) 
			{
				CommitData();
			}
		}
		get 
		{
			return mData; 
		}
	}	
}
