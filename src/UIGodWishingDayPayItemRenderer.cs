/*
 * Draws one DayPay row: configured name, remaining count, reward icons and a three-state button.
 * At ged 0 the button opens the recharge popup, at ged 1 it forwards "OnGetReward" with the row
 * data, and at ged 2 it is disabled.
 */
using UnityEngine;

public class UIGodWishingDayPayItemRenderer : UIItemRenderer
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
        if (mListCollection == null)
        {
            // Created once and cleared each commit, so a reused row shows only this entry's
            // rewards.
            mListCollection = new ListCollection();
        }
        mListCollection.Clear();

        GodWisherListTwoValue val = mData as GodWisherListTwoValue;
        XmlGodWishRecharge xmldata = XmlModel.Get<XmlGodWishRecharge>(val.id);

        mlblTitle.text = xmldata.name;
        // total is the remaining count; the controller takes one off it after each successful
        // claim.
        mLblTimes.text = $"剩餘{val.total}次";
        // reward is entries split by '|', each "bid,id,num", turned into icon values through
        // ToValueByBID.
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

        mLblControl.text = val.ged == 0 ? "儲值" : val.ged == 1 ? "領取" : "已領";
        // Unlike the consume row, ged 0 stays clickable so the player can reach the recharge
        // popup.
        mBtnControl.isEnabled = val.ged != 2;
        base.CommitData();
    }

    void OnClickControl()
    {
        GodWisherListTwoValue val = mData as GodWisherListTwoValue;
        AudioManager.PlayButtonSound();
        // Only ged 0 goes to recharge; every other state sends the claim event, which at ged 2
        // cannot happen because the button is disabled.
        if (val.ged == 0)
        {
            RechargePopup.Show(1);
        }
        else if (eventHandler != null)
        {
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
