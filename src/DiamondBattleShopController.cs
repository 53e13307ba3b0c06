/*
 * Diamond shop screen built on HellStoreController. InitEvent subscribes to the store model
 * registered as "DiamondBattleStroeModel" and requests the shop. Each open response updates the
 * currency count, the refresh texts, the countdown and the goods slots. A successful purchase
 * marks the last clicked item as owned. The static RES_OPEN_MODULE names the module the back
 * buttons return to, and OnDestroy resets it to "DiamondBattle". When the countdown falls below
 * zero the shop is requested again, which restarts the cycle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class DiamondBattleShopController : HellStoreController
{
	private IDiamondBattleStoreModel mModel;

	private GlobalModel mGlobalModel;

	private HellStoreValue mHellStoreValue;

	private ListCollection mHellStoreItemCollection;

	private HellStoreItemValue mSelectedItem;

	public static string RES_OPEN_MODULE = "DiamondBattle";

	protected override void InitView()
	{
		base.InitView();
		this.mTitle.text = "紅鑽商城";
		SubUserInfoController.Show(base.gameObject.transform, 60, -32, SubUserInfoType.Level, 6, 12113, 0L);
	}

	protected override void InitEvent()
	{
		this.mGlobalModel = ModelManager.GetModel<GlobalModel>();
		this.mModel = (ModelManager.GetModel("DiamondBattleStroeModel") as IDiamondBattleStoreModel);
		this.mModel.AddObserver("open_diamondshop_result", new NotificationObserver(this.OnOpenDiamondStoreSucceed));
		this.mModel.AddObserver("buy_hell_store_item_succeed", new NotificationObserver(this.OnBuyDiamondStoreItemSucceed));
		EventDelegate.Add(this.mButtonRefresh.onClick, new EventDelegate.Callback(this.OnRefreshHellStore));
		EventDelegate.Add(this.mButtonDragon.onClick, new EventDelegate.Callback(this.OnClickBackHellBattle));
		EventDelegate.Add(this.mBack.onClick, new EventDelegate.Callback(this.OnClickBackHellBattle));
		this.mModel.DoOpenDiamondShopRequest();
	}

	protected override void OnDestroy()
	{
		if (this.mModel != null)
		{
			DiamondBattleShopController.RES_OPEN_MODULE = "DiamondBattle";
			this.mModel.RemoveObserver("open_diamondshop_result", new NotificationObserver(this.OnOpenDiamondStoreSucceed));
			this.mModel.RemoveObserver("buy_hell_store_item_succeed", new NotificationObserver(this.OnBuyDiamondStoreItemSucceed));
			UpdateManager.GetInstance().RemoveTimerHandler(new VoidEventHandler(this.UpdataCountDownTime));
			// Resetting mIsFirstOpen makes the next opened screen play its opening effect again.
			this.mIsFirstOpen = true;
			this.mModel = null;
		}
	}

	private void OnBuyDiamondStoreItemSucceed(object data)
	{
		if (this.mSelectedItem != null)
		{
			this.mSelectedItem.has = 1;
		}
		this.mHellStoreItemCollection.UpdateItem(this.mSelectedItem);
	}

	private void OnOpenDiamondStoreSucceed(object data)
	{
		this.mHellStoreValue = (HellStoreValue)data;
		// The opening effect is scheduled 0.1 s later on the first response only; later responses
		// just refresh the data.
		if (this.mIsFirstOpen)
		{
			UIDelayCall.Begin(base.transform.gameObject, 0.1f, new EventDelegate.Callback(this.ShowOpenEffect2));
			this.mIsFirstOpen = false;
		}
		DirectValue directByID = this.mGlobalModel.GetDirectByID(12113);
		XmlItemDirect xmlItemDirect = XmlModel.Get<XmlItemDirect>(12113);
		this.mJingyuanIcon.spriteName = xmlItemDirect.head_icon;
		this.mLabelJingyuan.text = "[FFFF00]您當前" + xmlItemDirect.name + "數:";
		if (directByID != null)
		{
			this.mLabelJingyuanValue.text = "[FFFF00]" + directByID.num + "[-]";
		}
		else
		{
			this.mLabelJingyuanValue.text = "[FFFF00]" + 0 + "[-]";
		}
		if (this.mHellStoreValue.fcount > 0)
		{
			this.mLabelRefreshTime.text = string.Concat(new object[]
			{
				"可免費重新整理[00FF00]",
				this.mHellStoreValue.fcount,
				"[-]次"
			});
		}
		else
		{
			// The number of paid refreshes is gold / 100 using integer division, so 250 gold gives
			// 2. Mathf.Floor receives an already whole value.
			this.mLabelRefreshTime.text = "[FFFFFF]可元寶重新整理[-][00FF00]" + Mathf.Floor((float)(GlobalModel.GetUser().gold / 100)) + "[-][FFFFFF]次[-]";
		}
		this.mLabelRefreshTip.text = "[FFFFFF]使用[-][00FF00]" + 100 + "[-][FFFFFF]元寶可以重新整理一次[-]";
		if (this.mHellStoreValue.ctime > 0)
		{
			this.mCountDownTime = this.mHellStoreValue.ctime;
			// Removing before adding keeps a repeated open response from running the countdown
			// twice per second.
			UpdateManager.GetInstance().RemoveTimerHandler(new VoidEventHandler(this.UpdataCountDownTime));
			UpdateManager.GetInstance().AddTimerHandler(new VoidEventHandler(this.UpdataCountDownTime), 1f, -1);
		}
		this.UpdateGoods();
	}

	protected override void OnRefreshHellStore()
	{
		AudioManager.PlayButtonSound();
		this.mModel.DoFlashDiamondStoreRequest(0);
	}

	protected override void OnClickBackHellBattle()
	{
		// An empty module name destroys this screen instead of switching to a module.
		if (DiamondBattleShopController.RES_OPEN_MODULE == string.Empty || DiamondBattleShopController.RES_OPEN_MODULE == string.Empty)
		{
			UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		ModuleManager.Show(DiamondBattleShopController.RES_OPEN_MODULE);
	}

	protected override void CreateShopGoodsItems()
	{
		this.mHellStoreItems = new List<UIHellStoreItemRenderer>();
		this.mHellStoreItemsGo = new List<GameObject>();
		GameObject original = AssetManager.LoadAtModule("DiamondBattleStoreItemRenderer", "DiamondBattleStore");
		// Creates eight slots, all starting inactive, and each forwards its clicks to OnClickBuy.
		for (int i = 0; i < 8; i++)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(original) as GameObject;
			gameObject.transform.parent = this.mGoodsGrid.transform;
			gameObject.transform.localScale = Vector3.one;
			gameObject.transform.localPosition = Vector3.zero;
			this.mHellStoreItemsGo.Add(gameObject);
			this.mHellStoreItemsGo[i].SetActive(false);
			DiamondBattleStoreItemRenderer component = gameObject.GetComponent<DiamondBattleStoreItemRenderer>();
			this.mHellStoreItems.Add(component);
			component.eventHandler = new TypeEventHandler(this.OnClickBuy);
		}
		this.mGoodsGrid.Reposition();
		this.mGoodsGrid.onReposition = new UIGrid.OnReposition(this.ShowOpenEffect1);
	}

	protected override void OnClickBuy(string type, object data)
	{
		HellStoreItemValue hellStoreItemValue = data as HellStoreItemValue;
		// The item is recorded before the request so that the success handler knows which item to
		// mark as owned.
		this.UpdateSelected(hellStoreItemValue);
		this.mModel.DoBuyDiamondStoreRequest(hellStoreItemValue.sid, hellStoreItemValue.id);
	}

	private void UpdateSelected(HellStoreItemValue value)
	{
		if (this.mSelectedItem != value)
		{
			this.mSelectedItem = value;
		}
	}

	protected override void UpdateGoods()
	{
		ListCollection storeItemListCollection = this.GetStoreItemListCollection();
		// Fills slots in shop order. Slots beyond the list's length keep whatever data they held
		// before.
		for (int i = 0; i < storeItemListCollection.Count; i++)
		{
			this.mHellStoreItems[i].Data = storeItemListCollection[i];
		}
	}

	private ListCollection GetStoreItemListCollection()
	{
		if (this.mHellStoreValue == null)
		{
			return null;
		}
		// The collection is discarded and rebuilt on each call, so it always mirrors the latest
		// shopList.
		if (this.mHellStoreItemCollection != null)
		{
			this.mHellStoreItemCollection.Clear();
			this.mHellStoreItemCollection = null;
		}
		List<HellStoreItemValue> shopList = this.mHellStoreValue.shopList;
		this.mHellStoreItemCollection = new ListCollection();
		for (int i = 0; i < shopList.Count; i++)
		{
			this.mHellStoreItemCollection.Add(shopList[i]);
		}
		return this.mHellStoreItemCollection;
	}

	protected override void UpdataCountDownTime()
	{
		// Shows the value before decrementing it. With ctime 3, ticks display 3, 2, 1 and 0, and
		// the fourth tick takes it to -1, which stops the timer and requests the shop again.
		this.mlabelRefreshCountDown.text = "下次獲得免費重新整理時間：[00FF00]" + TimeHelper.GetString(this.mCountDownTime) + "[-]";
		this.mCountDownTime--;
		if (this.mCountDownTime < 0)
		{
			UpdateManager.GetInstance().RemoveTimerHandler(new VoidEventHandler(this.UpdataCountDownTime));
			this.mModel.DoOpenDiamondShopRequest();
		}
	}

}
