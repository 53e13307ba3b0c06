/*
 * Renders one win-count reward row. CommitData reads a WarFamilyWinRewardItemValue to set the
 * claim button, the progress and condition labels, and fills a goods list from the reward string.
 * Clicks on goods open item details. The claim button forwards "OnClickGet" with the row data to
 * the row's own event handler.
 */
using System;
using UnityEngine;

public class UIWarFamilyWinRewardItemRender : UIItemRenderer {
    UILabel mLblCondition;
    UILabel mLblProgress;
    UILabel mLblGet;
    UIListContent mListContent;
    ListCollection mListCollection;
    UIButton mBtnGet;
    protected override void Start() {
        mLblCondition = UnityHelper.GetLabel(transform, "Condition");
        mLblProgress = UnityHelper.GetLabel(transform, "Progress");
        mLblGet = UnityHelper.GetLabel(transform, "Get/Label");
        mListContent = UnityHelper.Get<UIListContent>(transform, "ScrollView/ListContent");
        mListContent.ItemRenderer = AssetManager.LoadAtControls("GoodsItemRenderer");
        mListContent.eventHandler = new TypeEventHandler(Handler);
        mBtnGet = UnityHelper.GetButton(transform, "Get");
        EventDelegate.Add(mBtnGet.onClick, OnClickGet);
        mListCollection = new ListCollection();
        base.Start();
    }
    protected override void CommitData() {
        if (mData == null || !(mData is WarFamilyWinRewardItemValue)) {
            return;
        }
        // The collection is created in Start and cleared here, so a reused row never keeps goods
        // from its previous data.
        mListCollection.Clear();
        WarFamilyWinRewardItemValue data = mData as WarFamilyWinRewardItemValue;
        // Status 1 means claimable and enables the button, status 2 means claimed and changes the
        // label, and status 0 leaves the button disabled with the normal label.
        mBtnGet.isEnabled = data.status == 1;
        mLblGet.text = (data.status == 2) ? "已領取" : "領取";
        // The table entry's id serves as the win count required: winNum 4 against id 5 is drawn
        // red as "4 / 5", and winNum 5 is green.
        string colorStr = data.winNum >= data.info.id ? ColorConfig.GreenString : ColorConfig.RedString;
        mLblProgress.text = "勝場: " + string.Format(colorStr + "{0} / {1}", data.winNum, data.info.id);
        mLblCondition.text = string.Format("勝場達到{0}次", data.info.id);
        // The reward format is "bid,id,num" groups joined by '|'; "1,1001,5|2,3,100" gives two
        // goods. A group with fewer than three numeric fields throws.
        string[] reward = data.info.reward.Split('|');
        for (int i = 0; i < reward.Length; i++) {
            ResourceValue tmpValue = new ResourceValue();
            tmpValue.bid = int.Parse(reward[i].Split(',')[0]);
            tmpValue.id = int.Parse(reward[i].Split(',')[1]);
            tmpValue.num = int.Parse(reward[i].Split(',')[2]);
            mListCollection.Add(tmpValue.ToValueByBID());
        }
        mListContent.DataProvider = mListCollection;
    }
    private void Handler(string name, object data) {
        if (name == UIGoodsItemRenderer.ITEM_CLICK) {
            UIGoodsItemRenderer.ShowItem(data);
        }
    }
    private void OnClickGet() {
        if (eventHandler != null) {
            eventHandler("OnClickGet", mData);
        }
    }
}
