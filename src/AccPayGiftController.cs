/*
 * Reuses the AccPay screen for a second activity family served by AccPayGiftModel. Start clones
 * the AccPay module layout under this object, removes the AccPayController that comes with the
 * clone and runs the inherited InitView on it. It then moves the description, title and character
 * art to the other side. List and reward replies go through this class's own handlers, which fill
 * the inherited mData, widgets and collection, while TimeHandler, GetListFlag and SetListPos are
 * inherited unchanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ProtoBuf;

public class AccPayGiftController : AccPayController {

    private AccPayGiftModel mAccPayGiftModel;
    /// <summary>
    /// Kept separately from the base class's private activity_id and used for every request this
    /// subclass sends.
    /// </summary>
    private int activityID;
    protected override void Start() {
        mAccPayGiftModel = ModelManager.GetModel<AccPayGiftModel>();
        mAccPayGiftModel.AddObserver("GetAccPayListResult", OnGetAccPayGiftListResult);
        mAccPayGiftModel.AddObserver("GetAccPayRewardResult", OnGetAccPayGiftRewardResult);


        MoreActivityModel moreActivityModel = ModelManager.GetModel<MoreActivityModel>();
        ASObject obj = new ASObject();
        activityID =  moreActivityModel.selectID;

        GameObject obj1 = AssetManager.LoadAtModule("AccPayModule", "AccPay");
        GameObject go = GameObject.Instantiate(obj1) as GameObject;
        go.transform.parent = this.gameObject.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        // Removes the controller that comes with the cloned layout, so this class alone drives its
        // widgets and model observers.
        Destroy(go.GetComponent<AccPayController>());
        // From here on, every widget field refers to the clone, not to this object's own children.
        InitView(go.transform);



        //初始化通用請求
        obj["activity_id"] = activityID;
        mAccPayGiftModel.DoGetAccPayGiftListRequest(obj);
        //左右兩側偏移的位置
        mPnlDesc.transform.localPosition = new Vector3(-Config.RealWidth / 4 + 50, -Config.RealHeight + mBgHeight + 10);

        // The taller description panel, with its label raised to 45, leaves room for the extra
        // line that CommitData adds.
        mPnlDesc.height = 120;
        mLblDesc.transform.localPosition = new Vector3(0, 45);
        // Same placement rule as InitView but with a 15-pixel gap. It must follow the panel move
        // above, because it reads the panel's new position.
        mTittle.transform.localPosition = new Vector3(mPnlDesc.transform.localPosition.x, mPnlDesc.transform.localPosition.y + mTittle.height + 15);


        UITexture mBackground = UnityHelper.Get<UITexture>(go, "Background");
        // Ids 69 through 73 get one background, art and title, and all other ids get the second
        // set.
        if (activityID >= 69 && activityID <= 73) {//每日累儲
            mBackground.mainTexture = AssetManager.Load<Texture>(AssetURI.GetSpritePath("Background", "background670"));
            mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath("body_chalanzi"));
            mLblTittle.text = "每日累儲";
        }
        else {//儲值有禮
            mBackground.mainTexture = AssetManager.Load<Texture>(AssetURI.GetSpritePath("Background", "background11"));
            mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath("body_jiamian"));
            mLblTittle.text = "儲值有禮";
        }
   
        // Body art is placed at x -60 and y = -mBgHeight/2 - 80; with an mBgHeight of 634 that is
        // y -397.
        mBody.transform.localPosition = new Vector3(-60, -mBgHeight / 2 - 80);
        mLblTittle.MakePixelPerfect();
    }

    /// <summary>
    /// Unregisters the gift model's observers and the inherited countdown timer.
    /// </summary>
    protected override void OnDestroy() {
        if (mAccPayGiftModel != null) {
            mAccPayGiftModel.RemoveObserver("GetAccPayListResult", OnGetAccPayGiftListResult);
            mAccPayGiftModel.RemoveObserver("GetAccPayRewardResult", OnGetAccPayGiftRewardResult);
            
            UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
            mAccPayGiftModel = null;
        }
    }

    /// <summary>
    /// Same claim flow as the base class, but against AccPayGiftModel and with activityID. Index
    /// must again be set before the request, since the gift model's reply reads Rewards[Index].
    /// </summary>
    protected override void OnClickReward(string type, object data) {
        if (type == "clickReward") {
            ASObject item = data as ASObject;
            ASObject obj = new ASObject();
            obj["gold"] = item["val"];
            obj["activity_id"] = activityID;
            mAccPayGiftModel.Index = (int)item["index"];
            mAccPayGiftModel.DoGetAccPayRewardGiftRequest(obj);
        }
    }

    /// <summary>
    /// Marks every row whose threshold equals the echoed gold value as claimed (flag 2) and redraws
    /// it.
    /// </summary>
    private void OnGetAccPayGiftRewardResult(object data) {
        for (int i = 0; i < mGiftCollection.Count; i++) {
            ASObject item = mGiftCollection[i] as ASObject;
            if ((int)item["val"] == (int)data) {
                item["flag"] = 2;
                mGiftContent.DataProvider.UpdateItem(item);
            }
        }
    }


    /// <summary>
    /// Stores the reply for the inherited TimeHandler and rebuilds the view.
    /// </summary>
    private void OnGetAccPayGiftListResult(object data) {
        mData = data;
        CommitData();
    }

    /// <summary>
    /// Builds rows the same way as the base version: unreached tiers show red progress, bid 9
    /// rewards become resource, rows with has 2 or more move to the end, and index and rewards stay
    /// in server order. It differs only in the extra description line and in storing rewards on
    /// AccPayGiftModel.
    /// </summary>
    protected override void CommitData() {
        if (mData != null) {
            AccPayVO vo = (AccPayVO)mData;
            mLblTime.text = "活動剩餘時間：" + RemainTime.SetDayLeftTime(vo.remainingTime);
            mLblTime.MakePixelPerfect();

            // Clears any running countdown before possibly starting a new one, so repeated replies
            // never stack timers.
            UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
            if (vo.remainingTime > 0) {
                UpdateManager.GetInstance().AddTimerHandler(TimeHandler, 1f, -1);
            }

            mLblDesc.text = "[ffff00]活動期間，[ff6600]累計儲值元寶\n[ffff00]達到一定數額後即可領取[00ffff]對應獎勵\n[ffff00](活動次日零點重置)";
            mLblDesc.MakePixelPerfect();

            mGiftCollection.Clear();
 
            List<List<ResourceValue>> rewards = new List<List<ResourceValue>>();
            List<ASObject> lastList = new List<ASObject>();
            for (int i = 0; i < vo.listvo.Count; i++) {
                ASObject item = new ASObject();//處理前台顯示的數據
                item["val"] = vo.listvo[i].ngold;
                string color = string.Empty;
                if (vo.pgold < vo.listvo[i].ngold) {
                    color = "[ff0000]";
                }
                item["round"] = "[00ff00]儲值滿" + vo.listvo[i].ngold + "元寶即可獲得 " +  color +  "(" + vo.pgold + "/" + vo.listvo[i].ngold + ")";
                item["index"] = i;
                ArrayList list = new ArrayList();
                List<ResourceValue> list1 = new List<ResourceValue>();
                for (int j = 0; j < vo.listvo[i].reward.Count; j++) {
                    if (vo.listvo[i].reward[j].bid == 9) {//酒杯
                        vo.listvo[i].reward[j].ctype = "resource";
                    }
                    list.Add(vo.listvo[i].reward[j].ToValue());
                    list1.Add(vo.listvo[i].reward[j]);
                }
                item["rewardList"] = list;
                item["flag"] = vo.listvo[i].has;
                if (vo.listvo[i].has < 2) {
                    mGiftCollection.Add(item);
                }
                else {
                    lastList.Add(item);
                }
       
                rewards.Add(list1);
            }
            for (int i = 0; i < lastList.Count; i++) {
                mGiftCollection.Add(lastList[i]);
            }
            mGiftContent.DataProvider = mGiftCollection;

            mAccPayGiftModel.Rewards = rewards;
        }
    }
}
