/*
 * Draws one DayScore row from a GodWishingDayWishItemValue, reading only its info task. It shows a
 * title and progress built from the config's need_num, reward icons and a claim button. The button
 * forwards "OnGetReward" with the wrapper, which the controller unwraps; at ged 0 the click path
 * opens the shop instead.
 */
using UnityEngine;

public class UIGodWishingDayWishItemRenderer : UIItemRenderer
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
        // Created once and cleared each commit, so a reused row does not keep old icons.
        if (mListCollection == null)
        {
            mListCollection = new ListCollection();
        }
        mListCollection.Clear();

        GodWishingDayWishItemValue val = mData as GodWishingDayWishItemValue;
        // The config row is keyed by the task id inside info, not by anything on the wrapper.
        XmlGodWishDay xmldata = XmlModel.Get<XmlGodWishDay>(val.info.id);

        mlblTitle.text = $"許願靈達到{xmldata.need_num}";
        // Progress reads info.total against need_num; for example, 40 and 100 show 40/100.
        mLblTimes.text = $"進度{val.info.total}/{xmldata.need_num}";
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

        // Only ged 1 enables the button. ged 2 shows the claimed label and ged 0 the claim label,
        // and both leave the button disabled.
        mLblControl.text = val.info.ged == 2 ? "已領取" : "領取";
        mBtnControl.isEnabled = val.info.ged == 1;
        base.CommitData();
    }

    void OnClickControl()
    {
        GodWishingDayWishItemValue val = mData as GodWishingDayWishItemValue;
        // At ged 0, ShowType 1 is set on the shop model before the Shop module is shown; other
        // states send the claim event.
        if(val.info.ged == 0)
        {
            var model = ModelManager.GetModel<ShopModel>();
            model.ShowType = 1;
            ModuleManager.Show("Shop");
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
