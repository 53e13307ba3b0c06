/*
 * Runs the arena store screen: it lists the model's ShopArenaListValue entries through a
 * UIListContent and shows the medal balance. Start sizes the scroll clip to the screen, subscribes
 * to the model's purchase notice and fills the list. A purchase notice pops up the bought item's
 * rewards and updates the balance from the notification payload.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 擂台商店界面
/// </summary>

public class HeroRankStoreController : Controller
{
	private UILabel mLblDouhun;		//武场勋章
	private UIListContent mListContent;
	private UIPanel mPanel;	
	
	private bool mIsInit;
	
	private ListCollection mListCollection;
	
	private HeroRankModel mHeroRankModel;
	
	//事件处理
	private TypeEventHandler mHandler;
	
	protected override void Start() 
	{
		mLblDouhun = UnityHelper.GetLabel(transform, "TabBackground/Douhun");
		mListContent = UnityHelper.Get<UIListContent>(transform, "ScrollView/ListContent");
		mListContent.ItemRenderer = AssetManager.LoadAtModule("HeroRankStoreItemRender", "HeroRank");
		mListContent.eventHandler = mHandler;
		mPanel = UnityHelper.Get<UIPanel>(transform,"ScrollView");
		
		EventDelegate.Add(UnityHelper.GetButton(transform, "TabBackground/Close").onClick, OnClickClose);
		
		mHeroRankModel = ModelManager.GetModel<HeroRankModel>();
		mHeroRankModel.AddObserver("Buy_Hero_Rank_Store_Succeed", BuyHeroRankStoreSucceed);

		// Must run after mPanel is looked up, since it rewrites that panel's clip region.
		InitializeData();		
				
		mListCollection = new ListCollection();
		if (!mIsInit)
		{
			mIsInit = true;
			CommitData();
		}
		base.Start();
	}
	
	/// <summary>
	/// Public so the list can be rebuilt from outside, but it does nothing until Start has set
	/// mIsInit. An empty or null shop list yields an empty display.
	/// </summary>
	public void CommitData()
	{
		if (!mIsInit)
		{
			return;
		}
		
		mListCollection.Clear();
		List<ShopArenaItemValue> datas = mHeroRankModel.ShopArenaListValue;			
		if (datas != null && datas.Count > 0)
		{
			for (int i = 0; i < datas.Count; i++)
			{
				mListCollection.Add(datas[i]);
			}	
		}
		mListContent.DataProvider = mListCollection;	
		mLblDouhun.text = mHeroRankModel.Money.ToString();	
	}
	
	private void InitializeData()
	{		
		// Height of the design space at the screen's aspect. Example: design width 640 on a
		// 1080×1920 screen gives about 1137. The clip height is then 1137 − 340 + 58 = 855, and
		// its centre sits at −432.5, keeping the top edge 5 units below the panel origin. The
		// clip's x and width are kept.
		float realHeight = Config.DesignWidth * Screen.height / Screen.width;
		Vector4 region;
		region = new Vector4();		
		Vector4 oldRegion = mPanel.baseClipRegion;
		region.x = oldRegion.x;
		region.z = oldRegion.z;
		region.w = realHeight - 340 + 8f + 50f;
		region.y = -region.w / 2 -5;
		mPanel.baseClipRegion = region;
	}
	
	private void OnDestroy()
	{
		if (mHeroRankModel != null)
		{
			mHeroRankModel.RemoveObserver("Buy_Hero_Rank_Store_Succeed", BuyHeroRankStoreSucceed);
		}
	}
	
	private void BuyHeroRankStoreSucceed(object data)
	{
		// Inactive screens ignore the notice, so the popup appears only while the store is shown.
		if (gameObject.activeSelf)
		{
			OpenArenaListValue dataList = data as OpenArenaListValue;
			for(int i = 0 ; i < mListContent.DataProvider.Count ; i++)
			{
				ShopArenaItemValue item = mListContent.DataProvider[i] as ShopArenaItemValue;
				if(mHeroRankModel.BuyStoreId == item.id)
				{				
					for(int j = 0 ; j < item.reward.Count ; j++)
					{
						// Scales each reward count in place by the quantity bought. For example, a
						// reward of 2 with BuyStoreNum 3 becomes 6.
						item.reward[j].num = mHeroRankModel.BuyStoreNum * item.reward[j].num;
					}
					RewardPopup.Show(item.reward);	
					break;
				}
			}
			// The payload must be an OpenArenaListValue; its num becomes the model's Num and the
			// label text.
			mHeroRankModel.Num = dataList.num;
			mLblDouhun.text = dataList.num.ToString();
		}
		
	}
	
	private void OnOpenHeroRankStoreSucceed(object data = null)
	{
		CommitData();	
	}

	//事件处理
	public TypeEventHandler Handler
	{
		get { return mHandler; }
		set { mHandler = value; }
	}
	
	//单击关闭
	void OnClickClose()
	{
		gameObject.SetActive(false);
	}
}
