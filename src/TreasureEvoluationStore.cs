/*
 * Runs the parts store screen on top of the shared secret store layout. InitEvent subscribes to
 * the model's open-store event and then asks the model to open the store. Every open result
 * updates the currency labels, the refresh text and the countdown, then fills the eight prebuilt
 * item renderers from the model's item collection. Buy and refresh clicks go to the model, and a
 * countdown that runs out asks the model to open the store again. OnDestroy removes the observer
 * and the timer that this class added.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 兵器商店
/// </summary>
public class TreasureEvoluationStore : SecretStoreController
{
    ITreasureEvoluationModel mModel;
    protected List<UITreasureEvoluationStoreItemRenderer> mStoreItems;
    protected List<GameObject> mStoreItemsGo;

    GlobalModel mGlobalModel;

    protected override void InitView()
    {
        base.InitView();

        // The base layout's dragon button is hidden, and the back button is shown and moved, since
        // this store closes through the back button.
        mTitle.text = "零件商店";
        mButtonDragon.gameObject.SetActive(false);
        mBack.gameObject.SetActive(true);
        mBack.transform.localPosition = new Vector3(261f, -161F, 0f);
        mJingyuanIcon = UnityHelper.GetSprite(transform, "TopInfo/JingyuanIcon");

    }

    protected override void InitEvent()
    {
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mModel = ModelManager.GetModel("TreasureEvoluationModel") as ITreasureEvoluationModel;
        // The observer is added before DoOpenStore so that the reply to that request is caught.
        mModel.AddObserver(TreasureEvoluationEventType.OPEN_STORE_SUCCEED, OnOpenStoreSucceed);
        EventDelegate.Add(mButtonRefresh.onClick, OnClickRefreshStore);
        EventDelegate.Add(mButtonDragon.onClick, OnClickBackBattle);
        EventDelegate.Add(mBack.onClick, OnClickBackBattle);
        mModel.DoOpenStore();
    }

    protected override void OnDestroy()
    {
        // mModel is set only in InitEvent, so a store destroyed before that has nothing to
        // unsubscribe.
        if (mModel == null)
            return;
        mModel.RemoveObserver(TreasureEvoluationEventType.OPEN_STORE_SUCCEED, OnOpenStoreSucceed);
        UpdateManager.GetInstance().RemoveTimerHandler(UpdataCountDownTime);
        mIsFirstOpen = true;
        mModel = null;
    }

    void OnOpenStoreSucceed(object data)
    {
        // The slide-in tween starts 0.1 seconds after the first open result, after ShowOpenEffect1
        // has pushed the items outward.
        if (mIsFirstOpen)
        {
            UpdateManager.GetInstance().DelayCall(ShowOpenEffect2, 0.1f);
            mIsFirstOpen = false;
        }

        // The count shown in the top bar comes from the player's direct item with this id, and
        // falls back to 0 when the player holds none; its icon and name come from the XML entry
        // with the same id.
        DirectValue jingYuan = mGlobalModel.GetDirectByID(12118);
        XmlItemDirect xml = XmlModel.Get<XmlItemDirect>(12118);
        mJingyuanIcon.spriteName = xml.head_icon;

        if (jingYuan != null)
        {
            mLabelJingyuanValue.text = "[FFFF00]" + jingYuan.num + "[-]";
        }
        else
        {
            mLabelJingyuanValue.text = "[FFFF00]" + 0 + "[-]";
        }

        mLabelJingyuan.text = "[FFFF00]您當前" + xml.name+"數:";

        if (mModel.StoreValue.fcount > 0)
        {
            mLabelRefreshTime.text = "可免費重新整理[00FF00]" + mModel.StoreValue.fcount + "[-]次";
        }
        else
        {
            // With no free refreshes left, the label shows how many paid refreshes current gold
            // covers, rounded down; for example, 250 gold at 100 per refresh shows 2.
            float count = GlobalModel.GetUser().gold / mModel.StoreValue.ngold;

            mLabelRefreshTime.text = "[FFFFFF]可元寶重新整理[-][00FF00]" + Math.Floor(count) + "[-][FFFFFF]次[-]";
        }
        mLabelRefreshTip.text = "[FFFFFF]使用[-][00FF00]" + mModel.StoreValue.ngold + "[-][FFFFFF]元寶可以重新整理一次[-]";
        // The handler is removed before it is re-added, so each open result restarts a single
        // countdown from the new ctime instead of running a second one beside it.
        if (mModel.StoreValue.ctime > 0)
        {
            mCountDownTime = mModel.StoreValue.ctime;
            UpdateManager.GetInstance().RemoveTimerHandler(UpdataCountDownTime);
            UpdateManager.GetInstance().AddTimerHandler(UpdataCountDownTime, 1, -1);
        }

        UpdateUserInfo();

        UpdateGoods();
    }

    /// <summary>
    /// Exactly eight renderers are built and hidden here; ShowOpenEffect1 later shows them, and
    /// UpdateGoods fills them by index.
    /// </summary>
    protected override void CreateShopGoodsItems()
    {
        mStoreItems = new List<UITreasureEvoluationStoreItemRenderer>();
        mStoreItemsGo = new List<GameObject>();
        GameObject asset = AssetManager.LoadAtModule("TreasureEvoluationStoreItemRenderer", "TreasureEvoluation");
        for (int i = 0; i < 8; i++)
        {
            GameObject goItemGo = Instantiate(asset) as GameObject;
            goItemGo.transform.parent = mGoodsGrid.transform;
            goItemGo.transform.localScale = Vector3.one;
            goItemGo.transform.localPosition = Vector3.zero;
            mStoreItemsGo.Add(goItemGo);
            mStoreItemsGo[i].SetActive(false);

            UITreasureEvoluationStoreItemRenderer item = goItemGo.GetComponent<UITreasureEvoluationStoreItemRenderer>();

            mStoreItems.Add(item);

            item.eventHandler = OnClickBuy;
        }

        mGoodsGrid.Reposition();

        // When the grid has laid out, ShowOpenEffect1 offsets and shows the items, so positions
        // are read after layout.
        mGoodsGrid.onReposition = ShowOpenEffect1;
    }

    protected override void ShowOpenEffect1()
    {
        // Items are handled in pairs: i from 1 to 4 gives even indices 0, 2, 4, 6 moved 150 left
        // and odd indices 1, 3, 5, 7 moved 150 right, so the two columns start spread apart.
        for (int i = 1; i < 5; i++)
        {
            mStoreItemsGo[i * 2 - 2].transform.localPosition = new Vector3(mStoreItemsGo[i * 2 - 2].transform.localPosition.x - 150, mStoreItemsGo[i * 2 - 2].transform.localPosition.y, mStoreItemsGo[i * 2 - 2].transform.localPosition.z);
            mStoreItemsGo[i * 2 - 1].transform.localPosition = new Vector3(mStoreItemsGo[i * 2 - 1].transform.localPosition.x + 150, mStoreItemsGo[i * 2 - 1].transform.localPosition.y, mStoreItemsGo[i * 2 - 1].transform.localPosition.z);
            mStoreItemsGo[i * 2 - 2].SetActive(true);
            mStoreItemsGo[i * 2 - 1].SetActive(true);
        }
    }

    protected override void ShowOpenEffect2()
    {
        for (int i = 1; i < 5; i++)
        {
            // Tweens each item 150 units back toward the centre over mMoveTime, undoing the offset
            // from ShowOpenEffect1.
            TweenPosition.Begin(mStoreItemsGo[i * 2 - 2].gameObject, mMoveTime, new Vector3(mStoreItemsGo[i * 2 - 2].transform.localPosition.x + 150, mStoreItemsGo[i * 2 - 2].transform.localPosition.y, mStoreItemsGo[i * 2 - 2].transform.localPosition.z));
            TweenPosition.Begin(mStoreItemsGo[i * 2 - 1].gameObject, mMoveTime, new Vector3(mStoreItemsGo[i * 2 - 1].transform.localPosition.x - 150, mStoreItemsGo[i * 2 - 1].transform.localPosition.y, mStoreItemsGo[i * 2 - 1].transform.localPosition.z));
        }
    }

    protected override void UpdataCountDownTime()
    {
        // The label shows the current value before it is decremented; with ctime 2 the ticks show
        // 2, 1 and 0, and then the value drops to -1, which stops the timer and requests a fresh
        // store state.
        mlabelRefreshCountDown.text = "下次獲得免費重新整理時間：[00FF00]" + TimeHelper.GetString(mCountDownTime) + "[-]";
        mCountDownTime--;
        if (mCountDownTime < 0)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(UpdataCountDownTime);
            mModel.DoOpenStore();
        }
    }

    protected override void OnClickBuy(string type, object data)
    {
        TreasureEvoluationStoreItemValue value = data as TreasureEvoluationStoreItemValue;
        // The clicked item is given to the model before the buy request goes out with its shop id
        // and item id.
        mModel.UpdateSelected(value);
        mModel.DoBuyStoreItem(value.sid,value.id);
    }


    protected override void UpdateGoods()
    {
        ListCollection lc = mModel.StoreItemCollection;
        // The collection must hold no more items than the eight renderers; renderers past its
        // count keep their previous data.
        for (int i = 0; i < lc.Count; i++)
        {
            mStoreItems[i].Data = lc[i];
        }
    }

    protected virtual void OnClickRefreshStore()
    {
        AudioManager.PlayButtonSound();
        mModel.DoRefreshStore(0);
    }

    protected virtual void OnClickBackBattle()
    {
        Destroy(gameObject);
    }
}
