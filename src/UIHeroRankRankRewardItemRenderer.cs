/*
 * Renders one rank-range reward row. It parses the reward string of a HeroRankRankRewardItemValue
 * into ResourceValue items for a nested goods list, and shows the rank bounds as one number or a
 * range. Clicks on the goods open item details, except for one special id.
 */
using System;
using UnityEngine;

/// <summary>
/// 擂台赛排位奖励条目
/// </summary>
public class UIHeroRankRankRewardItemRenderer : UIItemRenderer 
{
	private UILabel mLblRank;		//排位范围
	private UIListContent mListContent;
	private ListCollection mListCollection;

	protected override void Start() 
	{
		mLblRank = UnityHelper.GetLabel(transform, "Rank");
		mListContent = UnityHelper.Get<UIListContent>(transform, "ScrollView/ListContent");
		mListContent.ItemRenderer = AssetManager.LoadAtControls("GoodsItemRenderer");
				
		// Routes clicks from the nested goods list to the private Handler below.
		mListContent.eventHandler = Handler;

		mListCollection = new ListCollection();
		base.Start();
	}

	///<summary>
	///显示数据
	///<summary>
	protected override void CommitData()
	{
		if (mData == null || !(mData is HeroRankRankRewardItemValue))
		{
			return;
		}		
		mListCollection.Clear();
		//显示奖励数据
		HeroRankRankRewardItemValue itemValue = mData as HeroRankRankRewardItemValue;
		// Expected format is "bid:id:num" entries joined by '|'. For example, "1:2:3|4:5:6" yields
		// two items, the first with bid 1, id 2 and num 3. Fewer than three fields or a non-number
		// makes parsing throw.
		string[] reward = itemValue.reward.Split('|');
		for (int i = 0 ; i < reward.Length ; i++)
		{
			string[] reward1 = reward[i].Split(':');
			ResourceValue value = new ResourceValue();
			value.bid = int.Parse(reward1[0]);
			value.id = int.Parse(reward1[1]);
			value.num = int.Parse(reward1[2]);
			mListCollection.Add( value.ToValueByBID());
		}
		//勇者徽章
		if (itemValue.chenghao > 0)
		{
			ResourceValue resValue = new ResourceValue();
			resValue.bid = 9;
			resValue.id = 99900;
			resValue.num = itemValue.chenghao;
			mListCollection.Add(resValue);
		}
		
		mListContent.DataProvider = mListCollection;
		// Ranks 4 and 10 show "4~10"; equal ranks show just "4".
		if (itemValue.rank1 == itemValue.rank2)
		{
			mLblRank.text = itemValue.rank1.ToString();
		}
		else
		{
			mLblRank.text = itemValue.rank1.ToString() + "~" + itemValue.rank2.ToString();
		}
	}

	/// <summary>
	/// Only ITEM_CLICK is handled. Items with id 99900 open no details, and every other item goes
	/// to ShowItem.
	/// </summary>
	private void Handler(string name,object data)
	{
		if(name == UIGoodsItemRenderer.ITEM_CLICK)
		{
			if (data is ResourceValue && (data as ResourceValue).id == 99900)
			{
				return;
			}
			UIGoodsItemRenderer.ShowItem(data);
		}
	}
}
