/*
 * Drives a purchasable growth reward screen for the activity id selected in the more-activity
 * model. Start finds the widgets and sizes the list, then subscribes to the growth model and asks
 * it for the activity data. When the model reports that the data has arrived, the screen fills the
 * list, price and description and scrolls to the first row that can be claimed. The Buy button
 * checks a VIP threshold for activity ids 3, 79 and 80 and then the user's gold before sending a
 * purchase request, and each row's claim click sends a claim request carrying that row's level and
 * gold.
 */
using System;
using System.Linq;
using UnityEngine;

public class GrowthProjectController : Controller
{
	private UIPanel mListPanel;
	private UISprite mListBackground;
	private UIButton mButtonRecharge;
	private UIButton mButtonBuy;
	private UIListContent mListContent;
	private UIScrollView mScrollView;
	// 二期添加
	private UILabel mLblDesc;
	private UILabel mLblCondition;
	private UILabel mLblPrice;
	private GrowthProjectModel mGrowthProjectModel;
	/// <summary>
	/// Read once in InitView and sent with every request, so a later change to the selected
	/// activity does not affect an open screen.
	/// </summary>
	private int mActivityID;

	protected override void Start()
	{
		// InitView must come first, because InitEvent uses the button references and the activity
		// id that InitView sets.
		InitView();
		InitEvent();
	}
	
	void Update()
	{
	}
	
	protected override void OnDestroy()
	{
		// The null check covers a destroy before Start has run, when no observers were ever added.
		if (mGrowthProjectModel != null)
		{
			mGrowthProjectModel.RemoveObserver(GrowthProjectModel.GROW_OPEN_TREASURE_SUCCEED, OnGrowOpenTreasureSucceed);
			mGrowthProjectModel.RemoveObserver(GrowthProjectModel.GET_GROW_TREASURE_SUCCEED, OnGetGrowTreasureSucceed);
		}
		
		base.OnDestroy();
	}
	
	private void InitView()
	{
		MoreActivityModel model = ModelManager.GetModel<MoreActivityModel>();
		mActivityID = model.selectID;
		
		mListBackground = UnityHelper.Get<UISprite>(transform, "RewardList/Background");
		mListPanel = UnityHelper.Get<UIPanel>(transform, "RewardList/ScrollPanel");
		mButtonRecharge = UnityHelper.Get<UIButton>(transform, "Recharge");
		mButtonBuy = UnityHelper.Get<UIButton>(transform, "Buy");
		mScrollView = UnityHelper.Get<UIScrollView>(transform, "RewardList/ScrollPanel");
		mListContent = mListPanel.GetComponentInChildren<UIListContent>();
		mListContent.ItemRenderer = AssetManager.LoadAtModule("GrowthProjectRewardItemRenderer", "GrowthProject");
		mListContent.eventHandler = OnClickGetReward;
		
		// 这里是适应高度的，基本高度加上高度差
		Vector4 clipRegion = mListPanel.baseClipRegion;
		// The clip height grows with the screen, at RealHeight minus 586; with RealHeight 960 it
		// is 374, y becomes -187, and the list background becomes 384.
		clipRegion.w = Config.RealHeight - 616f + 30f;
		// NGUI's clip region holds its centre in x and y, so a centre of -w/2 keeps the top edge
		// at the panel's origin while the height changes.
		clipRegion.y = -clipRegion.w / 2;
		mListPanel.baseClipRegion = clipRegion;
		
		mListBackground.height = (int)clipRegion.w + 10;
		UITexture back = UnityHelper.Get<UITexture>(transform, "Background");
		back.height = (int)Config.RealHeight;
		
		// 添加描述
		mLblDesc = UnityHelper.GetLabel(transform, "Desctiption/Desc/Label");
		mLblCondition = UnityHelper.GetLabel(transform, "Desctiption/Condition/Label");
		mLblPrice = UnityHelper.GetLabel(transform, "Price/Label");
	}
	
	private void InitEvent()
	{
		mGrowthProjectModel = ModelManager.GetModel<GrowthProjectModel>();
		mGrowthProjectModel.AddObserver(GrowthProjectModel.GROW_OPEN_TREASURE_SUCCEED, OnGrowOpenTreasureSucceed);
		mGrowthProjectModel.AddObserver(GrowthProjectModel.GET_GROW_TREASURE_SUCCEED, OnGetGrowTreasureSucceed);
		
		EventDelegate.Add(mButtonBuy.onClick, OnClickBuyProject);
		EventDelegate.Add(mButtonRecharge.onClick, OnClickRecharge);
		// The request is sent only after both observers are added, so the reply's notification is
		// not missed.
		mGrowthProjectModel.DoGrowOpenTreasure(mActivityID);
	}
	
	private void OnClickBuyProject()
	{
		AudioManager.PlayButtonSound();
		
		// 判断vip等级，VIP6才能购买
		if (mActivityID == 3 && GlobalModel.GetUser().vip_lv < 6)
		{
			Alert.Show("需要VIP6才能購買，請提升VIP等級", "提示", 1, null, (id) => {
				if (id == 1)
				{
					RechargePopup.Show(1, null);
				}
			});
			
			return;
		}
		
		// vip9可购买
		if (mActivityID == 80 && GlobalModel.GetUser().vip_lv < 9)
		{
			Alert.Show("需要VIP9才能購買，請提升VIP等級", "提示", 1, null, (id) => {
				if (id == 1)
				{
					RechargePopup.Show(1, null);
				}
			});
			
			return;
		}
		
		// vip7可购买
		if (mActivityID == 79 && GlobalModel.GetUser().vip_lv < 7)
		{
			Alert.Show("需要VIP7才能購買，請提升VIP等級", "提示", 1, null, (id) => {
				if (id == 1)
				{
					RechargePopup.Show(1, null);
				}
			});
			
			return;
		}
		
		// Compares against the buy price from the most recent open reply.
		if (GlobalModel.GetUser().gold < mGrowthProjectModel.growthProjectValue.buy)
		{
			MoneyAlert.Show();
			return;
		}
		
		// Type 1 with level 0 marks a purchase, and the model uses that zero level to show a
		// purchase message rather than a reward popup.
		mGrowthProjectModel.DoGetGrowTreasure(1, 0, 0, mActivityID);
	}
	
	private void OnClickRecharge()
	{
		AudioManager.PlayButtonSound();
		
		RechargePopup.Show(1, null);
	}
	
	private void OnClickGetReward(string type, object data)
	{
		GrowthProjectItemValue itemValue = data as GrowthProjectItemValue;
		// 点击领取
		mGrowthProjectModel.DoGetGrowTreasure(2, itemValue.level, itemValue.gold, mActivityID);
	}
	
	private void OnGrowOpenTreasureSucceed(object data)
	{
		mListContent.DataProvider = mGrowthProjectModel.GetRewardListConllection();
		// Buy is disabled whenever get is 1.
		mButtonBuy.isEnabled = mGrowthProjectModel.growthProjectValue.get != 1;
		CheckRewardListScroller();
		// 添加描述
		mLblPrice.text = mGrowthProjectModel.growthProjectValue.buy.ToString();
		// Sums gold over every row whatever its status, so rows of 100, 200 and 300 give "up to
		// 600".
		int total = 0;
		for (int i = 0; i < mListContent.DataProvider.Count; i++)
		{
			GrowthProjectItemValue item = (GrowthProjectItemValue)mListContent.DataProvider[i];
			total += item.gold;
		}
		
		// Any other activity id leaves the description and condition labels unchanged.
		switch (mActivityID)
		{
		case 3:
			mLblDesc.text = "只需購買[ffff00]成長計劃[-]，\n就可以獲得高達[ffff00]" + total + "元寶[-]的穩定返還~";
			mLblCondition.text = "VIP6玩家及以上可購買";
			break;
		case 79:
			mLblDesc.text = "只需購買[ffff00]成長基金[-]，\n就可以獲得高達[ffff00]" + total + "元寶[-]的穩定返還~";
			mLblCondition.text = "VIP7玩家及以上可購買";
			break;
		case 80:
			mLblDesc.text = "只需購買[ffff00]成長壕禮[-]，\n就可以獲得高達[ffff00]" + total + "元寶[-]的穩定返還~";
			mLblCondition.text = "VIP9玩家及以上可購買";
			break;
		}
	}
	
	private void CheckRewardListScroller()
	{
		// 默认滚动到第一个可以领取的项
		bool gotGold = false;
		int val = 0;
		// Until a status-1 row is found, each status-2 row moves val just past itself, and the
		// first status-1 row fixes val; statuses [2,2,0,1] give 3, and [2,2,0,0] give 2.
		for (int i = 0; i < mListContent.DataProvider.Count; i++)
		{
			GrowthProjectItemValue item = (GrowthProjectItemValue)mListContent.DataProvider[i];
			// 等级不够
			if (!gotGold)
			{
				if (item.status == 1)
				{
					gotGold = true;
					val = i;
				}
				else if (item.status == 2)
				{
					val = i + 1;
				}
			}
		}
		
		if (gotGold)
		{
			ScrollerRewardList(val);
		}
		else
		{
			// If every row is claimed, val equals Count, so it is clamped to the last row; [2,2,2]
			// scrolls to 2.
			if (val == mListContent.DataProvider.Count)
			{
				val = mListContent.DataProvider.Count - 1;
			}
			ScrollerRewardList(val);
		}
	}
	
	private void ScrollerRewardList(int pos)
	{
		// Rows are treated as 140 units apart with a 30-unit offset, so pos 3 springs the panel to
		// y 450.
		Vector3 vector = new Vector3(0, 140 * pos + 30, 0);
		SpringPanel.Begin(mScrollView.panel.cachedGameObject, vector, 5f);
	}
	
	/// <summary>
	/// Left empty; after a successful claim or purchase the model requests the data again, which
	/// triggers OnGrowOpenTreasureSucceed to redraw.
	/// </summary>
	private void OnGetGrowTreasureSucceed(object data)
	{
	}
}
