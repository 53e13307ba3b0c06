/*
 * Shows a cumulative top-up reward activity. Start reads the selected activity id, asks
 * AccPayModel for the tier list and subscribes to its list and reward notifications, then InitView
 * lays out the widgets. OnGetAccPayListResult keeps the reply in mData, and CommitData turns it
 * into list rows, starts a one-second countdown and hands per-tier reward lists to the model. A
 * row click sends a claim request and stores the row's tier index on the model. The model's reward
 * reply carries back the gold threshold, which OnGetAccPayRewardResult uses to mark the matching
 * rows claimed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ProtoBuf;

public class AccPayController : Controller {
    protected UILabel mLblTime;
    protected UILabel mLblTittle;
    protected UILabel mLblDesc;
    protected UITexture mBody;
    protected UISprite mPnlDesc;
    protected UISprite mTittle;

    protected UIPanel mPnlGift;
    protected UIListContent mGiftContent;
    protected ListCollection mGiftCollection;

    private AccPayModel mAccPayModel;

    protected object mData;
    private int activity_id;

    /// <summary>
    /// Height left for the activity body after fixed margins of 120, 50 and 156 are taken off; with
    /// a RealHeight of 960 it is 634.
    /// </summary>
    protected int mBgHeight = (int)Config.RealHeight - 120 - 50 - 156;

    /// <summary>
    /// The list request is sent with the id chosen in MoreActivityModel, and the same id is kept in
    /// activity_id for every later claim request.
    /// </summary>
    protected override void Start() {


	    MoreActivityModel moreActivityModel = ModelManager.GetModel<MoreActivityModel>();
        ASObject obj = new ASObject();
        activity_id =  moreActivityModel.selectID;
        obj["activity_id"] = activity_id;
        mAccPayModel = ModelManager.GetModel<AccPayModel>();
        mAccPayModel.DoGetAccPayListRequest(obj);
        mAccPayModel.AddObserver("GetAccPayListResult", OnGetAccPayListResult);
        mAccPayModel.AddObserver("GetAccPayRewardResult", OnGetAccPayRewardResult);

        InitView(transform);

        UITexture mBackground = UnityHelper.Get<UITexture>(transform, "Background");
        // Ids 64 through 68 get one background, character art and title, and every other id gets
        // the second set. This runs after InitView, so it replaces the default body texture that
        // InitView loads.
        if (activity_id >= 64 && activity_id <= 68) {//累積有獎
            mBackground.mainTexture = AssetManager.Load<Texture>(AssetURI.GetSpritePath("Background", "background640"));
            mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath("body_xiaoniao"));
            mLblTittle.text = "累儲有獎";
        }
        else {//活動儲值
            mBackground.mainTexture = AssetManager.Load<Texture>(AssetURI.GetSpritePath("Background", "background11"));
            mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath("body_juhe"));
            mLblTittle.text = "儲值回饋";
        }


        mLblTittle.MakePixelPerfect();
        base.Start();
    }

    /// <summary>
    /// Finds and positions the shared widgets under go. AccPayGiftController calls it on a cloned
    /// layout, so every lookup is relative to the given root rather than to this component's
    /// transform.
    /// </summary>
    protected void InitView(Transform go) {

        mLblTime = UnityHelper.GetLabel(go, "LabelTime");
        mPnlDesc = UnityHelper.GetSprite(go, "DescPnl");
        // The y term reduces to a constant: -RealHeight + (RealHeight - 326) is always -326, so
        // only x follows the screen width.
        mPnlDesc.transform.localPosition = new Vector3(Config.RealWidth / 4 - 50, -Config.RealHeight + mBgHeight);
        mLblDesc = UnityHelper.GetLabel(mPnlDesc, "LabelDesc");
        mTittle = UnityHelper.GetSprite(go, "Tittle");
        // Places the title sprite directly above the description panel, at the same x and its own
        // height plus 5 pixels higher.
        mTittle.transform.localPosition = new Vector3(mPnlDesc.transform.localPosition.x, mPnlDesc.transform.localPosition.y + mTittle.height + 5);
        mLblTittle = UnityHelper.GetLabel(mTittle, "Label");

        mBody = UnityHelper.Get<UITexture>(go, "Body");
        mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath("body_youmei"));

        mPnlGift = UnityHelper.Get<UIPanel>(go, "ScrollView");
        Vector4 value = mPnlGift.baseClipRegion;
        // The clip height is mBgHeight minus 288, and centring it at -height/2 makes the visible
        // region start at the panel origin and extend downward; for an mBgHeight of 634 that is
        // 346 high, centred at -173.
        value.w = mBgHeight - 288;
        value.y = -value.w / 2;
        mPnlGift.baseClipRegion = value;

        mGiftContent = mPnlGift.GetComponentInChildren<UIListContent>();
        mGiftContent.ItemRenderer = AssetManager.LoadAtModule("AccPayGiftItemRenderer", "AccPay");
        // Row renderers raise their events here, and OnClickReward reacts only to the clickReward
        // type.
        mGiftContent.eventHandler = OnClickReward;
        mGiftContent.itemSize = 200;
        mGiftContent.childrenCount = 6;

        mGiftCollection = new ListCollection();

        UISprite mBg = UnityHelper.GetSprite(go, "Bg");
        mBg.width = 600;
        // The backing sprite is made 10 pixels taller than the clipped list and placed 5 above it,
        // so it frames the rows.
        mBg.height = (int)mPnlGift.height + 10;
        mBg.transform.localPosition = new Vector3(0, mPnlGift.transform.localPosition.y + 5);
    }

    /// <summary>
    /// Unregisters both observers and the countdown timer; the null check keeps a second call from
    /// touching the released model.
    /// </summary>
    protected override void OnDestroy() {
        base.OnDestroy();

        if (mAccPayModel != null) {
            mAccPayModel.RemoveObserver("GetAccPayListResult", OnGetAccPayListResult);
            mAccPayModel.RemoveObserver("GetAccPayRewardResult", OnGetAccPayRewardResult);
            
            UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
            mAccPayModel = null;
        }
    }

    /// <summary>
    /// Claims the tier behind a clicked row; the request carries the row's gold threshold and the
    /// activity id.
    /// </summary>
    protected virtual void OnClickReward(string type, object data) {
        if (type == "clickReward") {
            ASObject item = data as ASObject;
            ASObject obj = new ASObject();
            obj["gold"] = item["val"];
            obj["activity_id"] = activity_id;
            // The index must be stored before the request, because the model's reward reply reads
            // Rewards[Index] to show the popup. It is the tier's position in the server list, not
            // its display position, which matches how CommitData builds Rewards.
            mAccPayModel.Index = (int)item["index"];
            mAccPayModel.DoGetAccPayRewardRequest(obj);
      
        }
    }


    /// <summary>
    /// data is the gold threshold echoed from the claim request. Every row with that threshold is
    /// set to flag 2 (claimed) and redrawn in place; rows are not reordered until the next list
    /// result.
    /// </summary>
    private void OnGetAccPayRewardResult(object data) {
        for (int i = 0; i < mGiftCollection.Count; i++) {
            ASObject item = mGiftCollection[i] as ASObject;
            if ((int)item["val"] == (int)data) {
                item["flag"] = 2;
                mGiftContent.DataProvider.UpdateItem(item);
            }
        }
    }

    /// <summary>
    /// Keeps the reply so that TimeHandler counts down on the same object.
    /// </summary>
    private void OnGetAccPayListResult(object data) {
        mData = data;
        CommitData();
    }

    /// <summary>
    /// Runs every second once CommitData registers it, decrementing remainingTime on the stored
    /// AccPayVO itself and redrawing the label.
    /// </summary>
    protected virtual void TimeHandler() {
        AccPayVO vo = (AccPayVO)mData;
        vo.remainingTime--;
        mLblTime.text = "活動剩餘時間：" + RemainTime.SetDayLeftTime(vo.remainingTime);
        mLblTime.MakePixelPerfect();
        // The handler removes itself only after the value goes below zero: from 1 it ticks to 0,
        // then to -1 on the next call, and stops there.
        if (vo.remainingTime < 0) {
            UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
        }
    }

    /// <summary>
    /// Rebuilds the whole view from mData. A repeated reply replaces the previous state rather than
    /// adding to it, because the timer and the row collection are reset first.
    /// </summary>
    protected virtual void CommitData() {
        if (mData != null) {
            AccPayVO vo = (AccPayVO)mData;
            mLblTime.text = "活動剩餘時間：" + RemainTime.SetDayLeftTime(vo.remainingTime);
            mLblTime.MakePixelPerfect();

            // Removing before adding keeps a second list result from registering a second
            // one-second timer.
            UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
            if (vo.remainingTime > 0) {
                UpdateManager.GetInstance().AddTimerHandler(TimeHandler, 1f, -1);
            }

            mLblDesc.text = "[ffff00]活動期間，[ff6600]累計儲值元寶\n[ffff00]達到一定數額後即可領取[00ffff]對應獎勵";
            mLblDesc.MakePixelPerfect();

            mGiftCollection.Clear();

            List<List<ResourceValue>> rewards = new List<List<ResourceValue>>();
            List<ASObject> lastList = new List<ASObject>();
            for (int i = 0; i < vo.listvo.Count; i++) {
                ASObject item = new ASObject();//處理前台顯示的數據
                item["val"] = vo.listvo[i].ngold;
                string color = string.Empty;
                // Tiers the player has not reached show their progress in red; for example, a
                // pgold of 300 against an ngold of 500 gives a red (300/500).
                if (vo.pgold < vo.listvo[i].ngold) {
                    color = "[ff0000]";
                }
                item["round"] = "[00ff00]儲值滿" + vo.listvo[i].ngold + "元寶即可獲得 " +  color +  "(" + vo.pgold + "/" + vo.listvo[i].ngold + ")";
                // index records the tier's position in vo.listvo, which is also its position in
                // rewards, even after claimed rows are moved to the end.
                item["index"] = i;
                ArrayList list = new ArrayList();
                List<ResourceValue> list1 = new List<ResourceValue>();
                for (int j = 0; j < vo.listvo[i].reward.Count; j++) {
                    // Rewards with bid 9 get ctype resource before ToValue builds the display
                    // value, so the change reaches both the shown item and the list kept for the
                    // popup.
                    if (vo.listvo[i].reward[j].bid == 9) {//酒杯
                        vo.listvo[i].reward[j].ctype = "resource";
                    }
                    list.Add(vo.listvo[i].reward[j].ToValue());
                    list1.Add(vo.listvo[i].reward[j]);
                }
                item["rewardList"] = list;
                item["flag"] = vo.listvo[i].has;
                // Rows whose has is below 2 keep server order at the top. Rows with has 2 or more
                // are collected separately and appended after them, so claimed tiers sink to the
                // bottom.
                if (vo.listvo[i].has < 2) {
                    mGiftCollection.Add(item);
                }
                else {
                    lastList.Add(item);
                }
		        
                // rewards gets one entry per tier whatever its has value, so it stays aligned with
                // index.
                rewards.Add(list1);
            }
            for (int i = 0; i < lastList.Count; i++) {
                mGiftCollection.Add(lastList[i]);
            }
            mGiftContent.DataProvider = mGiftCollection;

            // The model indexes these with Index when a claim reply arrives.
            mAccPayModel.Rewards = rewards;
        }
    }


    /// <summary>
    /// Scrolls the list to the first row whose flag is 1 or 2; if no row matches, it does nothing.
    /// </summary>
    protected void GetListFlag() {
        for (int i = 0; i < mGiftCollection.Count; i++) {
            if ((int)(mGiftCollection[i] as ASObject)["flag"] == 1) {//可领取
                SetListPos(mGiftCollection, i);
                return;
            }
            else if ((int)(mGiftCollection[i] as ASObject)["flag"] == 2) {//已领取
                SetListPos(mGiftCollection, i);
                return;
            }
        }
    }


    /// <summary>
    /// The scroll offset is index times itemSize, clamped so the list never scrolls past its end.
    /// With 6 rows of 200 and a 346-high panel, index 1 gives 200, while index 5, with only 200
    /// left below it, gives 1200 - 346 = 854.
    /// </summary>
    protected void SetListPos(ListCollection list, int index) {
        int maxPos = mGiftContent.itemSize * list.Count;
        int pos = (maxPos - mGiftContent.itemSize * index) > mPnlGift.height ? mGiftContent.itemSize * index : maxPos - (int)mPnlGift.height;

        // SpringPanel animates the panel from its current position to that offset with strength 8.
        SpringPanel.Begin(mPnlGift.gameObject, new Vector3(0f, mPnlGift.transform.localPosition.y + pos, 0f), 8f);
    }

}
