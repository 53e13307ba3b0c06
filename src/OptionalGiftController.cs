/*
 * A screen for the optional gift activity. Start sizes the list to the screen, subscribes to
 * OptionalGiftModel and requests the activity data. When the data arrives, CommitData fills the
 * list, the texts and a one-second countdown. Claims go through the model; on success, the shared
 * model value is adjusted locally and the rows refresh without re-fetching.
 */
using System.Collections.Generic;
using UnityEngine;

public class OptionalGiftController : UIAutoCommitBehaviour
{
    private UILabel mLblDesc;
    private UILabel mLblNum;
    private UILabel mLblTime;
    private UISprite mSprBg;
    private UIListContent mListContent;
    private UIPanel mListPanel;
    private ListCollection mListCollection;
    private OptionalGiftModel mModel;
    private int activity_id;

    protected override void Start()
    {
        mLblDesc = UnityHelper.GetLabel(transform, "Top/Desc");
        // Placeholder text until CommitData fills in the real gold amount and count.
        mLblDesc.text = ColorConfig.YellowString + string.Format("超值放送，每儲值[-][00FF00]{0}元寶[-][FFFF00]可以選擇一個自己喜歡的禮包，有{1}次儲值機會（每日0點重置）[-]", "???", "???");
        mLblNum = UnityHelper.GetLabel(transform, "Top/Num");
        mLblTime = UnityHelper.GetLabel(transform, "Top/Time");
        mSprBg = UnityHelper.GetSprite(transform, "Center/Bg");
        mListContent = UnityHelper.Get<UIListContent>(transform, "Center/ScrollView/ListContent");
        mListContent.ItemRenderer = AssetManager.LoadAtModule("OptionalGiftItemRender", "OptionalGift");
        mListContent.eventHandler = Handler;
        mListPanel = UnityHelper.Get<UIPanel>(transform, "Center/ScrollView");
        Vector4 v = mListPanel.baseClipRegion;
        // The visible height is RealHeight minus 624. For example, 1280 gives 656: the clip centre
        // is at -328 so the top edge stays put, and the background is 706 high.
        v.w = Config.RealHeight - 616f + 110f - 78f - 40f;
        v.y = -v.w / 2;
        mListPanel.baseClipRegion = v;
        mSprBg.height = (int)v.w + 50;

        MoreActivityModel mmodel = ModelManager.GetModel<MoreActivityModel>();
        ASObject obj = new ASObject();
        activity_id = mmodel.selectID;

        mModel = ModelManager.GetModel<OptionalGiftModel>();
        // Observers are added before the request so that the reply cannot be missed.
        mModel.AddObserver(OptionalGiftEventType.ON_OPEN_OPTIONAL_GIFT_SUCCEED, OnOpenOptionalGiftSucceed);
        mModel.AddObserver(OptionalGiftEventType.ON_GET_OPTIONAL_GIFT_SUCCEED, OnGetOptionalGiftSucceed);
        mModel.DoOpenOptionalGift(activity_id);

        base.Start();
    }

    protected void OnDestroy()
    {
        // mModel is only set once Start has run, so the cleanup is skipped otherwise; the
        // countdown timer is also removed so it stops ticking after the screen is gone.
        if (mModel != null)
        {
            mModel.RemoveObserver(OptionalGiftEventType.ON_OPEN_OPTIONAL_GIFT_SUCCEED, OnOpenOptionalGiftSucceed);
            mModel.RemoveObserver(OptionalGiftEventType.ON_GET_OPTIONAL_GIFT_SUCCEED, OnGetOptionalGiftSucceed);
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateTimer);
        }
    }

    private void OnOpenOptionalGiftSucceed(object data)
    {
        CommitData();
    }

    private void OnGetOptionalGiftSucceed(object data)
    {
        // The model passes the claim request itself, so the activity_id and sid here are the ones
        // that were sent.
        ASObject aso = data as ASObject;
        int activity_id = (int)aso["activity_id"];
        int sid = (int)aso["sid"];
        if (activity_id == activity_id)
        {
            // One claim uses up a pending claim and counts one as done, so the activations left
            // stay unchanged.
            mModel.OpenOptionalGiftValue.tnum--;
            mModel.OpenOptionalGiftValue.dnum++;

            for (int i = 0; i < mListContent.DataProvider.Count; i++)
            {
                ExchangeListValue item = mListContent.DataProvider[i] as ExchangeListValue;
                // Every row is re-enabled or disabled together, since claims share a single count.
                item.isCanGet = mModel.OpenOptionalGiftValue.tnum > 0;
                mListContent.DataProvider.UpdateItem(item);

                if (item.sid == sid)
                {
                    List<ResourceValue> val = new List<ResourceValue>();
                    ResourceValue rv = new ResourceValue();
                    rv.bid = item.bid;
                    rv.ctype = item.ctype;
                    rv.id = item.id;
                    rv.num = item.num;
                    val.Add(rv);

                    RewardPopup.Show(val);
                }
            }

            UpdateText();
        }
    }

    protected override void CommitData()
    {
        if (mListCollection == null)
            mListCollection = new ListCollection();

        // The collection is reused and cleared, so repeated opens do not duplicate rows.
        mListCollection.Clear();
        for (int i = 0; i < mModel.OpenOptionalGiftValue.listInfo.Count; i++)
        {
            mModel.OpenOptionalGiftValue.listInfo[i].isCanGet = mModel.OpenOptionalGiftValue.tnum > 0;
            mListCollection.Add(mModel.OpenOptionalGiftValue.listInfo[i]);
        }
        mListContent.DataProvider = mListCollection;

        // Removed before it is possibly added again, so repeated commits never register two
        // countdowns.
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateTimer);
        if (mModel.OpenOptionalGiftValue.remainingTime > 0)
        {
            mLblTime.text = "活動時間倒計時: \n" + ColorConfig.GreenString + TimeHelper.GetStringToChinese(mModel.OpenOptionalGiftValue.remainingTime);
            UpdateManager.GetInstance().AddTimerHandler(UpdateTimer, 1.0f, -1);
        }
        else
        {
            mLblTime.text = "活動已結束";
        }
        UpdateText();
        mLblDesc.text = ColorConfig.YellowString + string.Format("超值放送，每儲值[-][00FF00]{0}元寶[-][FFFF00]可以選擇一個自己喜歡的禮包，有{1}次儲值機會（每日0點重置）[-]", mModel.OpenOptionalGiftValue.ngold, mModel.OpenOptionalGiftValue.maxnum);

        base.CommitData();
    }

    private void UpdateText()
    {
        // For example, maxnum 5, dnum 1 and tnum 2 show 2 claims left and 2/5 activations left.
        mLblNum.text = ColorConfig.GreenString + "剩餘領取次數: " + mModel.OpenOptionalGiftValue.tnum +
        "\n還可儲值啟用次數: " + (mModel.OpenOptionalGiftValue.maxnum - mModel.OpenOptionalGiftValue.dnum - mModel.OpenOptionalGiftValue.tnum) + "/" + mModel.OpenOptionalGiftValue.maxnum;
    }

    private void UpdateTimer()
    {
        // remainingTime is counted down in the shared model value, one second per tick; at zero
        // the timer removes itself.
        mModel.OpenOptionalGiftValue.remainingTime--;
        if (mModel.OpenOptionalGiftValue.remainingTime > 0)
        {
            mLblTime.text = "活動時間倒計時: \n" + ColorConfig.GreenString + TimeHelper.GetStringToChinese(mModel.OpenOptionalGiftValue.remainingTime);
        }
        else
        {
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateTimer);
            mLblTime.text = "活動已結束";
        }
    }

    private void Handler(string name, object data)
    {
        // "OnClickGetGift" comes from a row's Get button; ITEM_CLICK comes from the goods icon
        // inside a row.
        if (name == "OnClickGetGift")
        {
            ExchangeListValue rw = data as ExchangeListValue;
            mModel.DoGetOptionalGift(activity_id, rw.sid);
        }
        else if (name == UIGoodsItemRenderer.ITEM_CLICK)
        {
            UIGoodsItemRenderer.ShowItem(data);
        }
    }
}
