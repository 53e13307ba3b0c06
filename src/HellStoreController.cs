/*
 * A store screen built on SecretStoreController that fills eight fixed slots from an
 * IHellStoreModel looked up by name. InitEvent registers observers and requests the store. The
 * open reply updates the currency and refresh labels, starts a countdown to the next free refresh,
 * and binds goods to slots. When the countdown drops below zero the store is requested again.
 * OnDestroy removes the three observers and the countdown timer.
 */
using UnityEngine;
using System.Collections.Generic;

public class HellStoreController : SecretStoreController
{
	private	IHellStoreModel			mModel;
	protected List<UIHellStoreItemRenderer> mHellStoreItems;			//商品列表
	protected List<GameObject>				mHellStoreItemsGo;			//商品列表

	GlobalModel mGlobalModel;
	protected override void InitView()
	{
		base.InitView();
		
		mTitle.text = "監獄商人";		
		mButtonDragon.gameObject.SetActive(false);
		mBack.gameObject.SetActive(true);
		mBack.transform.localPosition = new Vector3(261f,-161f, 0);
		
		mJingyuanIcon = UnityHelper.GetSprite(transform, "TopInfo/JingyuanIcon");
	}
		
	protected override void InitEvent()
	{
		mGlobalModel = ModelManager.GetModel<GlobalModel>();
		mModel = ModelManager.GetModel("HellStoreModel") as IHellStoreModel;
		// The callback and observers are in place before the open request at the end of InitEvent
		// is sent.
		mModel.AddHellStoreCallback();
		mModel.AddObserver(HellStoreEventType.OPEN_HELL_STORE_SUCCEED,OnOpenHellStoreSucceed);
		mModel.AddObserver(HellStoreEventType.BUY_HELL_STORE_ITEM_SUCCEED,OnBuyHellStoreItemSucceed);
		mModel.AddObserver(HellStoreEventType.REFRESH_HELL_STORE_ITEM_SUCCEED,OnRefreshHellStoreSucceed);
		
		EventDelegate.Add(mButtonRefresh.onClick, OnRefreshHellStore);
		EventDelegate.Add(mButtonDragon.onClick,OnClickBackHellBattle);
		EventDelegate.Add(mBack.onClick, OnClickBackHellBattle);

		mModel.DoOpenHellStore();
	}

	protected override void OnDestroy()
	{
		if (mModel != null)
		{
			mModel.RemoveObserver(HellStoreEventType.OPEN_HELL_STORE_SUCCEED,OnOpenHellStoreSucceed);
			mModel.RemoveObserver(HellStoreEventType.BUY_HELL_STORE_ITEM_SUCCEED,OnBuyHellStoreItemSucceed);
			mModel.RemoveObserver(HellStoreEventType.REFRESH_HELL_STORE_ITEM_SUCCEED,OnRefreshHellStoreSucceed);
			UpdateManager.GetInstance().RemoveTimerHandler(UpdataCountDownTime);
			mIsFirstOpen = true;		
			mModel = null;
		}
	}
	
	private void OnOpenHellStoreSucceed(object data)
	{
		// The slide-in tween runs only after the first reply; later replies, such as those after
		// the countdown, refresh only the labels and goods.
		if(mIsFirstOpen)
		{
			UpdateManager.GetInstance().DelayCall(ShowOpenEffect2, 0.1f);
			mIsFirstOpen = false;
		}

		DirectValue mJingyu=mGlobalModel.GetDirectByID(12093);
		XmlItemDirect direct=XmlModel.Get<XmlItemDirect>(12093);
		mJingyuanIcon.spriteName=direct.head_icon;
		mLabelJingyuan.text = "[FFFF00]您當前"+direct.name+"數:";
		if(mJingyu!=null)
		{
			mLabelJingyuanValue.text = "[FFFF00]"+mJingyu.num+"[-]";
		}else
		{
			mLabelJingyuanValue.text = "[FFFF00]"+0+"[-]";
		}
		// Free refreshes take priority in the label. Otherwise the paid count is the held amount
		// divided by 10, so 47 gives 4.
		if(mModel.HellStoreValue.fcount>0)
		{
			mLabelRefreshTime.text = "可免費重新整理[00FF00]" + mModel.HellStoreValue.fcount + "[-]次";
		}else if(mJingyu!=null)
		{
			mLabelRefreshTime.text = "[FFFFFF]可"+direct.name+"重新整理[-][00FF00]" + (Mathf.Floor(mJingyu.num/10)) + "[-][FFFFFF]次[-]";
		}else
		{
			mLabelRefreshTime.text = "[FFFFFF]可"+direct.name+"重新整理[-][00FF00]" + 0 + "[-][FFFFFF]次[-]";
		}

		mLabelRefreshTip.text = "[FFFFFF]使用[-][00FF00]"+10+"[-][FFFFFF]"+direct.name+"可以重新整理一次[-]";

		if(mModel.HellStoreValue.ctime>0)
		{
			mCountDownTime = mModel.HellStoreValue.ctime;
			// The old timer is removed before the new one is added, so repeated replies never
			// register the countdown twice.
			UpdateManager.GetInstance().RemoveTimerHandler(UpdataCountDownTime);
			UpdateManager.GetInstance().AddTimerHandler(UpdataCountDownTime, 1, -1);
		}
						
		UpdateGoods();
	}
	
	private void OnBuyHellStoreItemSucceed(object data)
	{
	}
		
	private void OnRefreshHellStoreSucceed(object data)
	{
	}
	
	protected override void CreateShopGoodsItems()
	{
		mHellStoreItems = new List<UIHellStoreItemRenderer>();
		mHellStoreItemsGo = new List<GameObject>();
		GameObject prefab = AssetManager.LoadAtModule("HellStoreItemRenderer", "HellStore");
		
		// Eight slots are created hidden; ShowOpenEffect1, set as the grid's reposition hook,
		// reveals them.
		for (int i=0; i<8; i++)
		{
			GameObject go = Instantiate(prefab) as GameObject;
			go.transform.parent = mGoodsGrid.transform;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;
			mHellStoreItemsGo.Add(go);
			mHellStoreItemsGo[i].SetActive(false);
			
			UIHellStoreItemRenderer hellStoreItem = go.GetComponent<UIHellStoreItemRenderer>();			
			mHellStoreItems.Add(hellStoreItem);
			
			hellStoreItem.eventHandler = OnClickBuy;
		}
		mGoodsGrid.Reposition();
		mGoodsGrid.onReposition = ShowOpenEffect1;
	}

	protected override void ShowOpenEffect1()
	{
		// Slots are handled in pairs (0,1), (2,3), (4,5) and (6,7). The even slot moves 150 left
		// and the odd slot 150 right, then both are shown, ready for ShowOpenEffect2 to slide them
		// back.
		for (int i=1; i<5; i++)
		{
			mHellStoreItemsGo[i*2-2].transform.localPosition = new Vector3(mHellStoreItemsGo[i*2-2].transform.localPosition.x-150f, 
				mHellStoreItemsGo[i*2-2].transform.localPosition.y, 
				mHellStoreItemsGo[i*2-2].transform.localPosition.z);
				
			mHellStoreItemsGo[i*2-1].transform.localPosition = new Vector3(mHellStoreItemsGo[i*2-1].transform.localPosition.x+150f, 
				mHellStoreItemsGo[i*2-1].transform.localPosition.y, 
				mHellStoreItemsGo[i*2-1].transform.localPosition.z);
				
			mHellStoreItemsGo[i*2-2].SetActive(true);
			mHellStoreItemsGo[i*2-1].SetActive(true);
		}
	}
	
	protected override void ShowOpenEffect2()
	{
		for (int i=1; i<5; i++)
		{
			// Tweens each pair 150 units back over mMoveTime, undoing the offset from
			// ShowOpenEffect1.
			TweenPosition.Begin(mHellStoreItemsGo[i*2-2].gameObject, mMoveTime, new Vector3(mHellStoreItemsGo[i*2-2].transform.localPosition.x+150f, 
				mHellStoreItemsGo[i*2-2].transform.localPosition.y, 
				mHellStoreItemsGo[i*2-2].transform.localPosition.z));
				
			TweenPosition.Begin(mHellStoreItemsGo[i*2-1].gameObject, mMoveTime, new Vector3(mHellStoreItemsGo[i*2-1].transform.localPosition.x-150f, 
				mHellStoreItemsGo[i*2-1].transform.localPosition.y, 
				mHellStoreItemsGo[i*2-1].transform.localPosition.z));
		}
	}
	
	protected override void  UpdataCountDownTime()
	{
		// The value is shown before it is decremented, so a ctime of 3 displays 3, 2, 1 and 0. The
		// store is reopened on the tick that takes the value to -1.
		mlabelRefreshCountDown.text = "下次獲得免費重新整理時間：[00FF00]" + TimeHelper.GetString(mCountDownTime) + "[-]";
		mCountDownTime--;

		if(mCountDownTime<0)
		{
			UpdateManager.GetInstance().RemoveTimerHandler(UpdataCountDownTime);
			mModel.DoOpenHellStore();
		}
	}
	
	protected override void  OnClickBuy(string type,object data)
	{
		HellStoreItemValue value=data as HellStoreItemValue;
		// The clicked item is recorded in the model before the buy request is sent with its sid
		// and id.
		mModel.UpdateSelected(value);
		mModel.DoBuyHellStoreItem(value.sid,value.id);
	}

	protected override void  UpdateGoods()
	{
		ListCollection list = mModel.HellStoreItemCollection;
		// Binding is by index, so slots beyond the list count keep their earlier data.
		for (int i=0; i<list.Count; i++)
		{
			mHellStoreItems[i].Data = list[i];
		}
	}
	
	protected virtual void OnRefreshHellStore()
	{
		AudioManager.PlayButtonSound();
		mModel.DoRefreshHellStore(0);
	}
	
	protected virtual void OnClickBackHellBattle()
	{
		// Both the back button and the hidden dragon button switch to the HellBattle module.
		ModuleManager.Show("HellBattle");
	}
}
