/*
 * Runs the level-gift popup. It requests the level list from LevelGiftModel, turns each level into
 * an ASObject row for a UIListContent, and scrolls to the first row that is claimable or not yet
 * reached. A claim click stores the row index in the model and sends a claim for that level. The
 * model's confirmation marks matching rows as claimed, and CheckFlag then updates the city entry's
 * flag and visibility. Rows use flag 1 for claimed, 2 for claimable and 3 for not reached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelGiftController : Controller
{
    protected UILabel mTittle;
    protected UIButton mBtnClose;
    protected UIPanel mPnlReward;
    protected UIListContent mListContent;
    protected ListCollection mListCollection;
    private LevelGiftModel mLevelGiftModel;
    private List<LevelGiftVO> mData;

    protected override void Start()
    {
        mLevelGiftModel = ModelManager.GetModel<LevelGiftModel>();
        mLevelGiftModel.DoLevelInfoRequest();
        mLevelGiftModel.AddObserver("LevelInfoResult", OnLevelInfoResult);
        mLevelGiftModel.AddObserver("LevelGiveResult", OnLevelGiveResult);
        // InitView must come before InitList, which looks up the list under mPnlReward.
        InitView(transform);
        InitList();
    }

    protected void InitView(Transform go)
    {
        mTittle = UnityHelper.GetLabel(go, "Popup/Tittle/Label");
        mTittle.text = string.Empty;

        UISprite subBackground = UnityHelper.GetSprite(go, "Background");
        subBackground.height = (int)Config.RealHeight;
        mBtnClose = UnityHelper.Get<UIButton>(go, "Popup/BtnPanel/CloseBtn");
        EventDelegate.Add(mBtnClose.onClick, OnClickClose);

        //滚动面板
        mPnlReward = UnityHelper.Get<UIPanel>(go, "Popup/ScrollView");
    }

    /// <summary>
    /// 初始化列表
    /// </summary>
    protected void InitList()
    {
        mListContent = mPnlReward.GetComponentInChildren<UIListContent>();
        mListContent.ItemRenderer = AssetManager.LoadAtModule("LevleGiftItemRenderer", "LevelGift");
        mListContent.itemSize = 200;
        mListContent.childrenCount = 6;
        mListContent.eventHandler = OnClickReward;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (mLevelGiftModel != null)
        {
            //释放观察者模式
            mLevelGiftModel.RemoveObserver("LevelInfoResult", OnLevelInfoResult);
            mLevelGiftModel.RemoveObserver("LevelGiveResult", OnLevelGiveResult);
            mLevelGiftModel = null;
        }
    }

    /// <summary>
    /// 等级礼包数据返回
    /// </summary>
    private void OnLevelInfoResult(object data)
    {
        mData = (List<LevelGiftVO>)data;
        CommitData();
    }

    /// <summary>
    /// 点击关闭
    /// </summary>
    protected virtual void OnClickClose()
    {
        // Destroying the object triggers OnDestroy, which detaches the model observers.
        UnityEngine.Object.Destroy(gameObject);
    }

    /// <summary>
    /// 点击领取
    /// </summary>
    protected virtual void OnClickReward(string type, object data)
    {
        if (type == "clickReward")
        {
            ASObject dataObj = (ASObject)data;
            ASObject obj = new ASObject();
            obj["level"] = dataObj["val"];
            // When the claim succeeds, the model reads Index to pick the matching entry of
            // Rewards, so Index is set before the request goes out.
            mLevelGiftModel.Index = (int)dataObj["index"];
            mLevelGiftModel.DoLevelGiveRequest(obj);
        }
    }

    /// <summary>
    /// 领取奖励数据返回
    /// </summary>
    private void OnLevelGiveResult(object data)
    {
        // data is the claimed level; every row with that level is marked claimed and redrawn
        // through the list's DataProvider, which is this same collection.
        for (int i = 0; i < mListCollection.Count; i++)
        {
            ASObject temp = (ASObject)mListCollection[i];
            if ((int)temp["val"] == (int)data)
            {
                temp["flag"] = 1;
                mListContent.DataProvider.UpdateItem(temp);
            }
        }
        CheckFlag();
    }

    /// <summary>
    /// 赋值
    /// </summary>
    protected virtual void CommitData()
    {
        if (mData != null)
        {
            mTittle.text = "等級禮包";
            mTittle.MakePixelPerfect();

            mListCollection = new ListCollection();

            List<List<ResourceValue>> mRewards = new List<List<ResourceValue>>();
            for (int i = 0; i < mData.Count; i++)
            {
                ASObject obj = new ASObject();
                obj["val"] = mData[i].level;
                obj["round"] = "達到" + mData[i].level + "級可領取";
                obj["index"] = i;
                ArrayList gList = new ArrayList();
                List<ResourceValue> gR = new List<ResourceValue>();
                for (int j = 0; j < mData[i].award.Count; j++)
                {
                    // Awards with bid 9 get the ctype resource before ToValue converts them.
                    if (mData[i].award[j].bid == 9)
                    {
                        mData[i].award[j].ctype = "resource";
                    }
                    gList.Add(mData[i].award[j].ToValue());
                    gR.Add(mData[i].award[j]);
                }
                obj["rewardList"] = gList;
                obj["flag"] = mData[i].flag;
                mListCollection.Add(obj);
                // mRewards stays aligned by index with the rows, so a row's index key selects its
                // reward list in the model.
                mRewards.Add(gR);
            }
            mListContent.DataProvider = mListCollection;
            mLevelGiftModel.Rewards = mRewards;

            GetListFlag();
        }
    }

    /// <summary>
    /// 获取list flag
    /// </summary>
    protected virtual void GetListFlag()
    {
        // Scrolls to the first row with flag 2 or 3; if no row has either flag, the list stays
        // where it is.
        for (int i = 0; i < mListCollection.Count; i++)
        {
            if ((int)(mListCollection[i] as ASObject)["flag"] == 2)
            {
                SetListPos(mListCollection, i);
                return;
            }
            else if ((int)(mListCollection[i] as ASObject)["flag"] == 3)
            {
                SetListPos(mListCollection, i);
                return;
            }
        }
    }

    /// <summary>
    /// 滑动面板到指定位置
    /// </summary>
    /// <param name="list"></param>
    /// <param name="index"></param>
    protected void SetListPos(ListCollection list, int index)
    {
        int full = mListContent.itemSize * list.Count;
        // The offset is index times item size, unless that would leave less than one panel of
        // content below it, in which case it clamps to the end; with itemSize 200, 10 rows and
        // height 600, index 3 gives 600 and index 8 gives 1400.
        int val = full - mListContent.itemSize * index > mPnlReward.height ?
            mListContent.itemSize * index : full - (int)mPnlReward.height;
        SpringPanel.Begin(mPnlReward.gameObject,
            new Vector3(0f, mPnlReward.transform.localPosition.y + val, 0f), 8f);
    }
    
    /// <summary>
    /// 检查是否全部领完并更新入口状态
    /// </summary>
    private void CheckFlag()
    {
        // Any claimable row (flag 2) leaves the city entry untouched. Otherwise its LevelGift flag
        // is cleared, and the entry is hidden only when every row is claimed, so flags 1, 1, 3
        // clear the flag but keep the entry visible.
        int hasRet = 0;
        for (int i = 0; i < mListCollection.Count; i++)
        {
            ASObject temp = (ASObject)mListCollection[i];
            if ((int)temp["flag"] == 2)
            {
                return;
            }
            else if ((int)temp["flag"] == 1)
            {
                hasRet++;
            }
        }
        CityModel mCityModel = ModelManager.GetModel<CityModel>();
        mCityModel.UpdateFlag("LevelGift", false, 0);
        if (hasRet == mListCollection.Count)
        {
            mCityModel.UpdateVisible("LevelGift", false);
        }
    }
}
