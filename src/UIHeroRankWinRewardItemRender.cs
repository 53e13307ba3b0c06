/*
 * Renders one win-count reward tier: condition text, colored progress, the tier's reward items and
 * a Get button. CommitData enables Get only when info.reach is 1, labels the button as claimed
 * when reach is 2, and lists every reward through GoodsItemRenderer cells. Tapping a reward opens
 * its details, and Get forwards mData to eventHandler as OnClickGet.
 */
using System;
using UnityEngine;

public class UIHeroRankWinRewardItemRender : UIItemRenderer
{
    private UILabel mLblCondition;
    private UILabel mLblProgress;
    private UILabel mLblGet;
    private UIListContent mListContent;
    private ListCollection mListCollection;
    private UIButton mBtnGet;

    protected override void Start()
    {
        mLblCondition = UnityHelper.GetLabel(transform, "Condition");
        mLblProgress = UnityHelper.GetLabel(transform, "Progress");
        mLblGet = UnityHelper.GetLabel(transform, "Get/Label");
        mListContent = UnityHelper.Get<UIListContent>(transform, "ScrollView/ListContent");
        mListContent.ItemRenderer = AssetManager.LoadAtControls("GoodsItemRenderer");
        mListContent.eventHandler = Handler;
        mBtnGet = UnityHelper.GetButton(transform, "Get");
        EventDelegate.Add(mBtnGet.onClick, OnClickGet);

        mListCollection = new ListCollection();
		base.Start();
	}

	protected override void CommitData()
    {
        if (mData == null || !(mData is HeroRankWinItemValue))
        {
            return;
        }

        mListCollection.Clear();
        HeroRankWinItemValue item = mData as HeroRankWinItemValue;
        // Any reach other than 1, including 0 and 2, leaves the button disabled.
        mBtnGet.isEnabled = item.info.reach == 1;
        mLblGet.text = item.info.reach == 2 ? "已領取" : "領取";
        // Progress turns green once winNum reaches info.id; a winNum of 7 against an id of 10
        // gives a red ( 7 / 10 ).
        string color = item.winNum >= item.info.id ? ColorConfig.GreenString : ColorConfig.RedString;
        mLblProgress.text = string.Format(color + "( {0} / {1} )", item.winNum, item.info.id);
        mLblCondition.text = string.Format("勝場達到{0}次", item.info.id);
        for (int i = 0; i < item.info.reward.Count; i++)
        {
            mListCollection.Add(item.info.reward[i].ToValueByBID());
        }

        // The collection is handed over only after it has been fully rebuilt.
        mListContent.DataProvider = mListCollection;
	}

    private void Handler(string name, object data)
    {
        if (name == UIGoodsItemRenderer.ITEM_CLICK)
        {
            UIGoodsItemRenderer.ShowItem(data);
        }
    }

    private void OnClickGet()
    {
        if (eventHandler != null)
        {
            eventHandler("OnClickGet", mData);
        }
    }
}
