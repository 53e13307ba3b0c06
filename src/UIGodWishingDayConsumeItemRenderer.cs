/*
 * Draws one DayConsume row: the configured name, a progress label of total against the spend cost,
 * reward icons from the config's reward string, and a claim button. The button forwards
 * "OnGetReward" with the row data to the list's owner, and icon clicks open the item detail.
 */
using UnityEngine;

public class UIGodWishingDayConsumeItemRenderer : UIItemRenderer
{
    #region 注册变量声明
    UIListContent mListContent = null;
    UIButton mBtnControl = null;
    UILabel mLblControl = null;
    UILabel mlblTitle = null;
    UILabel mLblTimes = null;
    #endregion

    ListCollection mListCollection = null;

    protected override void Start()
    {
        mListContent = UnityHelper.Get<UIListContent>(this.transform, "ScrollView/ListContent");
        mListContent.ItemRenderer = AssetManager.LoadAtControls("GoodsItemRenderer");
        mListContent.eventHandler = Handler;

        mBtnControl = UnityHelper.GetButton(this.transform, "Control");
        mLblControl = UnityHelper.GetLabel(mBtnControl, "Label");
        mlblTitle = UnityHelper.GetLabel(this.transform,"Title");
        mLblTimes = UnityHelper.GetLabel(this.transform, "Times");
        EventDelegate.Add(mBtnControl.onClick, OnClickControl);
        base.Start();
    }

    protected override void CommitData()
    {
        // Created once and cleared on each commit, so a row the list reuses does not keep the
        // previous entry's icons.
        if (mListCollection == null)
        {
            mListCollection = new ListCollection();
        }
        mListCollection.Clear();

        GodWisherListTwoValue val = mData as GodWisherListTwoValue;
        XmlGodWishSpend xmldata = XmlModel.Get<XmlGodWishSpend>(val.id);

        mlblTitle.text = xmldata.name;
        // Progress reads total/cost; for example, total 3 and cost 5 show 3/5.
        mLblTimes.text = $"進度{val.total}/{xmldata.cost}";
        string[] strs = xmldata.reward.Split('|');
        for (int i = 0; i < strs.Length; i++)
        {
            ResourceValue resVal = new ResourceValue();
            resVal.bid = int.Parse(strs[i].Split(',')[0]);
            resVal.id = int.Parse(strs[i].Split(',')[1]);
            resVal.num = int.Parse(strs[i].Split(',')[2]);
            mListCollection.Add(resVal.ToValueByBID());
        }
        mListContent.DataProvider = mListCollection;

        // ged 0 and 1 share the same label text. Only ged 1 enables the button, so both 0 and 2
        // leave it disabled.
        mLblControl.text = val.ged == 0 ? "領取" : val.ged == 1 ? "領取" : "已領";
        mBtnControl.isEnabled = (val.ged == 1);
        base.CommitData();
    }

    void OnClickControl()
    {
        GodWisherListTwoValue val = mData as GodWisherListTwoValue;
        if (eventHandler != null)
        {
            // Sends the whole row value; the controller reads its id.
            eventHandler("OnGetReward", mData);
        }
    }

    void Handler(string name, object data)
    {
        if (name == UIGoodsItemRenderer.ITEM_CLICK)
        {
            UIGoodsItemRenderer.ShowItem(data);
        }
    }
}
