/*
 * Shows one of four reward lists in a scroll view, chosen by GodWishType, from an
 * OpenGodWisherValue snapshot held in Data. CommitData picks the row prefab and source list for
 * the type and refills the shared ListCollection; it runs from Start, or from the Data setter once
 * Start has run. Rows raise "OnGetReward", which Handler turns into a model request for the
 * current type. The model answers through one of four observers, each finding the row by id,
 * changing its state in place and showing the configured rewards. Observers are added in Start and
 * removed in OnDestroy.
 */
using UnityEngine;

public class GodWishingOthersController : UIAutoCommitBehaviour
{
    #region 注册变量处理

    UIListContent mListContent = null;
    UIPanel mPanel = null;

    #endregion

    /// <summary>
    /// Reused across commits: it is cleared and refilled each time, then handed back to the list as
    /// its provider.
    /// </summary>
    ListCollection mListCollection;
    object mData;
    /// <summary>
    /// Set at the end of Start, once the list and model exist; until then a Data assignment is only
    /// stored.
    /// </summary>
    bool mIsInit = false;

    /// <summary>
    /// Set this before Data: its setter only stores the value, so changing the type alone does not
    /// rebuild the list.
    /// </summary>
    GodWishType mGodWishType = GodWishType.DayPay;

    public object Data 
    { 
        get { return mData; } 
        set 
        {
            mData = value;
            if(mIsInit)
            {
                this.CommitData();
            }
        }
    }

    public GodWishType GodWishType
    {
        get {return mGodWishType; }
        set {mGodWishType = value; }
    }

    GodWishingModel mModel;
    protected override void Start()
    {
        mListContent = UnityHelper.Get<UIListContent>(this.transform, "ScrollView/ListContent");
        mListContent.eventHandler = Handler;

        mPanel = UnityHelper.Get<UIPanel>(this.transform, "ScrollView");
        // Sizes the clip region to the screen. Height is RealHeight minus 520, and y is minus half
        // of that so the top edge stays at the panel origin. With RealHeight 1280 the height is
        // 760 and y is -380, so the region spans y -760 to 0.
        var clipregion = mPanel.baseClipRegion;
        clipregion.w = Config.RealHeight - 520;
        clipregion.y = -clipregion.w / 2;
        mPanel.baseClipRegion = clipregion;

        mListCollection = new ListCollection();
        mModel = ModelManager.GetModel<GodWishingModel>();

        // Each key answers a request sent from Handler; the same delegates are removed in
        // OnDestroy.
        mModel.AddObserver("DAY_WISH_PAY_SUCCEED", DayWishPaySucceed);
        mModel.AddObserver("DAY_WISH_CONSUME_SUCCEED", DayWishConsumeSucceed);
        mModel.AddObserver("REPLACE_WISH_SHOP_SUCCEED", ReplaceWishShopSucceed);
        mModel.AddObserver("DAY_WISH_PROC_SUCCEED", DayWishProcSucceed);

        // Data may have been set before Start; commit it now that the list exists.
        mIsInit = true;
        if (mData != null)
        {
            CommitData();
        }
        base.Start();
    }

    void OnDestroy()
    {
        // mModel is null if the object is destroyed before Start ran.
        if (mModel != null)
        {
            mModel.RemoveObserver("DAY_WISH_PAY_SUCCEED", DayWishPaySucceed);
            mModel.RemoveObserver("DAY_WISH_CONSUME_SUCCEED", DayWishConsumeSucceed);
            mModel.RemoveObserver("REPLACE_WISH_SHOP_SUCCEED", ReplaceWishShopSucceed);
            mModel.RemoveObserver("DAY_WISH_PROC_SUCCEED", DayWishProcSucceed);
        }
    }
    
    /// <summary>
    /// Row renderers call this with "OnGetReward" and their own row data when their button is used.
    /// </summary>
    void Handler(string name,object data)
    {
        if(name =="OnGetReward")
        {
            // DayScore rows carry GodWishingDayWishItemValue, whose task is in .info.
            GodWishingDayWishItemValue dayWish = data as GodWishingDayWishItemValue;
            // Other types pass a GodWisherListTwoValue directly. Only the id is sent, and nothing
            // changes locally until the model's success event arrives.
            GodWisherListTwoValue val = dayWish != null ? dayWish.info : data as GodWisherListTwoValue;
            if(mGodWishType == GodWishType.DayPay)
            {
               mModel.DoDayWishPayShop(val.id);
            }
            else if(mGodWishType == GodWishType.DayConsume)
            {
                mModel.DoDayWishConsumeShop(val.id);
            }
            else if(mGodWishType ==GodWishType.Exchange)
            {
                mModel.DoReplaceWishShop(val.id);
            }
            else if(mGodWishType ==GodWishType.DayScore)
            {
                mModel.DoDayWishProc(val.id);
            }
        }
    }

    void DayWishPaySucceed(object data)
    {
        // vo["id"] is the task id from the model's notification; the first row with that id is
        // updated, and then the loop stops.
        ASObject vo = data as ASObject;
        int id  = (int)vo["id"];
        for(int i=0 ;i< mListContent.DataProvider.Count;i++)
        {
            GodWisherListTwoValue val = mListContent.DataProvider[i] as GodWisherListTwoValue;
            if(val.id==id)
            {
                // Marks the row claimed and takes one off its remaining count, then redraws only
                // that row.
                val.ged = 2;
                val.total -= 1;
                mListContent.DataProvider.UpdateItem(val);

                // The reward string is entries split by '|', each "bid,id,num". For example,
                // "3,200,10|4,300,1" gives two ResourceValues, (3,200,10) and (4,300,1).
                XmlGodWishRecharge xmldata = XmlModel.Get<XmlGodWishRecharge>(val.id);
                var cellData = new System.Collections.Generic.List<ResourceValue>();
                var strs = xmldata.reward.Split('|');
                for(int n =0 ;n < strs.Length;n++)
                {
                    ResourceValue resVal = new ResourceValue();
                    resVal.bid = int.Parse(strs[n].Split(',')[0]);
                    resVal.id = int.Parse(strs[n].Split(',')[1]);
                    resVal.num = int.Parse(strs[n].Split(',')[2]);
                    cellData.Add(resVal); 
                    RewardPopup.Show(cellData);
                }
                break;
            }
        }
    }

    void DayWishConsumeSucceed(object data)
    {
        ASObject vo = data as ASObject;
        int id  = (int)vo["id"];
        for(int i=0 ;i< mListContent.DataProvider.Count;i++)
        {
            GodWisherListTwoValue val = mListContent.DataProvider[i] as GodWisherListTwoValue;
            if(val.id==id)
            {
                // Marks the row claimed; total is left as it is, since this list shows it as
                // progress.
                val.ged= 2;
                mListContent.DataProvider.UpdateItem(val);

                XmlGodWishSpend xmlSpend = XmlModel.Get<XmlGodWishSpend>(val.id);
                var cellData = new System.Collections.Generic.List<ResourceValue>();
                var strs = xmlSpend.reward.Split('|');
                for(int n =0 ;n < strs.Length;n++)
                {
                    ResourceValue resVal = new ResourceValue();
                    resVal.bid = int.Parse(strs[n].Split(',')[0]);
                    resVal.id = int.Parse(strs[n].Split(',')[1]);
                    resVal.num = int.Parse(strs[n].Split(',')[2]);
                    cellData.Add(resVal); 
                    RewardPopup.Show(cellData);
                }
                break;
            }
        }
    }

    void ReplaceWishShopSucceed(object data)
    {
        ASObject vo = data as ASObject;
        int id  = (int)vo["id"];
        for(int i=0 ;i< mListContent.DataProvider.Count;i++)
        {
            GodWisherListTwoValue val = mListContent.DataProvider[i] as GodWisherListTwoValue;
            if(val.id==id)
            {
                // For exchange rows ged is the remaining count the renderer shows, so each success
                // takes one off; at 0 the row's button disables.
                val.ged -= 1;
                mListContent.DataProvider.UpdateItem(val);

                XmlGodWishReplace xmlSpend = XmlModel.Get<XmlGodWishReplace>(val.id);
                var cellData = new System.Collections.Generic.List<ResourceValue>();
                var strs = xmlSpend.reward.Split('|');
                for(int n =0 ;n < strs.Length;n++)
                {
                    ResourceValue resVal = new ResourceValue();
                    resVal.bid = int.Parse(strs[n].Split(',')[0]);
                    resVal.id = int.Parse(strs[n].Split(',')[1]);
                    resVal.num = int.Parse(strs[n].Split(',')[2]);
                    cellData.Add(resVal); 
                    RewardPopup.Show(cellData);
                }
                break;
            }
        }
    }

    void DayWishProcSucceed(object data)
    {
        ASObject vo = data as ASObject;
        int id  = (int)vo["id"];
        for(int i=0 ;i < mListContent.DataProvider.Count;i++)
        {
            // DayScore rows are wrappers, so the match is on info.id and the state change goes on
            // info.
            GodWishingDayWishItemValue val = mListContent.DataProvider[i] as GodWishingDayWishItemValue;
            if(val.info.id == id)
            {
                val.info.ged = 2;
                mListContent.DataProvider.UpdateItem(val);

                XmlGodWishDay xmlSpend = XmlModel.Get<XmlGodWishDay>(val.info.id);
                var cellData = new System.Collections.Generic.List<ResourceValue>();
                var strs = xmlSpend.reward.Split('|');
                for(int n =0 ;n < strs.Length;n++)
                {
                    ResourceValue resVal = new ResourceValue();
                    resVal.bid = int.Parse(strs[n].Split(',')[0]);
                    resVal.id = int.Parse(strs[n].Split(',')[1]);
                    resVal.num = int.Parse(strs[n].Split(',')[2]);
                    cellData.Add(resVal); 
                    RewardPopup.Show(cellData);
                }
                break;
            }
        }
    }

    protected override void CommitData()
    {
        // mData must be an OpenGodWisherValue; each type reads its own list from it.
        OpenGodWisherValue vo = mData as OpenGodWisherValue;
        // Cleared first so a recommit replaces rows rather than appending to them.
        mListCollection.Clear();

        // DayPay uses list4, DayConsume list5, Exchange list3 and DayScore list2, each with its
        // own row prefab; any other type leaves the list empty.
        if(mGodWishType == GodWishType.DayPay)
        {
            mListContent.ItemRenderer = AssetManager.LoadAtModule("GodWishingDayPayItemRender","GodWishing");
            for(int i=0 ;i<vo.list4.Count;i++)
            {
                mListCollection.Add(vo.list4[i]);
            }
        }
        else if(mGodWishType == GodWishType.DayConsume)
        {
            mListContent.ItemRenderer = AssetManager.LoadAtModule("GodWishingDayConsumeItemRender","GodWishing");
            for(int i=0 ;i<vo.list5.Count;i++)
            {
                mListCollection.Add(vo.list5[i]);
            }
        }
        else if(mGodWishType == GodWishType.Exchange)
        {
            mListContent.ItemRenderer = AssetManager.LoadAtModule("GodWishingExchangeItemRender","GodWishing");
            for(int i=0 ;i<vo.list3.Count;i++)
            {
                mListCollection.Add(vo.list3[i]);
            }
        }
        else if(mGodWishType == GodWishType.DayScore)
        {
            mListContent.ItemRenderer = AssetManager.LoadAtModule("GodWishingDayWishItemRender","GodWishing");
            for(int i=0 ;i<vo.list2.Count;i++)
            {
                // Wraps each task with the snapshot's xys so the row carries both.
                var val = new GodWishingDayWishItemValue();
                val.xys = vo.xys;
                val.info = vo.list2[i];
                mListCollection.Add(val);
            }
        }
        
        // Reassigning the provider hands the refilled collection back to the list.
        mListContent.DataProvider = mListCollection;
        base.CommitData();
    }
}
