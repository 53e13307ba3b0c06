/*
 * Shows the top-50 battle report list: a UIListContent fed from a list of ArenaTopReportItemValue
 * passed through the Data property. Start sizes the scroll clip to the screen and commits any data
 * set before it. Later Data assignments commit immediately once initialised.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
///武道会前50名战报界面
/// </summary>
public class HeroRankTopBattleReportController : Controller
{
	private UIListContent mListContent;
	private UIPanel mPanel;
	
	private ListCollection mListCollection;
	private object mData;
	private bool mIsInit;
	
	private HeroRankModel mHeroRankModel;
	
	//事件处理
	private TypeEventHandler mHandler;
	
	protected override void Start() 
	{
		mListContent = UnityHelper.Get<UIListContent>(transform, "ScrollView/ListContent");
		mListContent.ItemRenderer = AssetManager.LoadAtModule("HeroRankTopBattleReportItemRender", "HeroRank");
		mListContent.eventHandler = mHandler;
		mPanel = UnityHelper.Get<UIPanel>(transform,"ScrollView");

		EventDelegate.Add(UnityHelper.GetButton(transform, "Close").onClick, OnClickClose);

		InitializeData();
		
		mHeroRankModel = ModelManager.GetModel<HeroRankModel>();
		// Data set before Start is committed here. If Data is set only afterwards, mIsInit stays
		// false and CommitData keeps returning.
		if (!mIsInit && mData != null)
		{
			mIsInit = true;
			CommitData();
		}
		base.Start();
	}
		
	void InitializeData()
	{
		float realHeight = Config.DesignWidth * Screen.height / Screen.width;
		Vector4 region;
		region = new Vector4();		
		Vector4 oldRegion = mPanel.baseClipRegion;
		region.x = oldRegion.x;
		region.z = oldRegion.z;
		// Same screen-fitted clip as the store, with 240 reserved instead of 340 and no extra 50.
		region.w = realHeight - 240 + 8f;
		region.y = -region.w / 2 -5;
		mPanel.baseClipRegion = region;
	}
	
	private void CommitData()
	{
		if (!mIsInit || mData == null)
		{
			return;
		}

		if (mListCollection == null)
		{
			mListCollection = new ListCollection();
		}
		
		mListCollection.Clear();
		
		// Anything other than a List<ArenaTopReportItemValue> leaves the display empty.
		List<ArenaTopReportItemValue> datas = mData as List<ArenaTopReportItemValue>;
		if (datas != null && datas.Count > 0)
		{
			for (int i = 0; i < datas.Count; i++)
			{
				mListCollection.Add(datas[i]);
			}
		}
		// Entries are displayed in the reverse of the order received.
		mListCollection.Reverse();
		mListContent.DataProvider = mListCollection;	
	}
	
	//单击关闭
	void OnClickClose()
	{
		gameObject.SetActive(false);
	}

	//数据
	public object Data
	{
		set
		{
			mData = value;
			CommitData();
		}
	}

	//事件处理
	public TypeEventHandler Handler
	{
		get { return mHandler; }
		set { mHandler = value; }
	}
}
