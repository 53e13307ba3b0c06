/*
 * A reward row for a family battle rank. Start sets up an inner list that renders goods items and
 * opens the item display when one is clicked. CommitData parses data.reward into goods values and
 * feeds them to the list. It then shows ranks 1 to 3 as a "rank_num_" sprite, rank 4 as the text
 * 幸運 and any later rank as 參與.
 */
using UnityEngine;
using ProtoBuf;

public class UIWarFamilyBattleRankRewardItemRenderer : UIItemRenderer
{
    public UIWarFamilyBattleRankRewardItemRenderer() {
    }

    protected override void Start()
    {
        mLblRank = UnityHelper.GetLabel(transform, "Rank");
        mSprRankTop = UnityHelper.GetSprite(transform, "RankTop");
        mSprLine = UnityHelper.GetSprite(transform, "Line");

        mListContent = UnityHelper.Get<UIListContent>(transform, "ScrollView/ListContent");
        mListContent.ItemRenderer = AssetManager.LoadAtControls("GoodsItemRenderer");
        mListContent.eventHandler = (a, b) => { if (a == UIGoodsItemRenderer.ITEM_CLICK) { UIGoodsItemRenderer.ShowItem(b); } };

        base.Start();
    }

    protected override void CommitData()
    {
        // The collection is created once and cleared on each CommitData, so it is reused across
        // refreshes.
        if (mListCollection == null)
        {
            mListCollection = new ListCollection();
        }
        mListCollection.Clear();

        WarFamilyBattleRankRewardItemValue data = mData as WarFamilyBattleRankRewardItemValue;
        // Entries are separated by '|' and each is "bid,id,num": "1,100,5|2,200,10" yields two
        // goods items. An empty reward string still yields one empty entry, and int.Parse throws
        // on it.
        string[] strReward = data.reward.Split('|');
        for (int i = 0; i < strReward.Length; ++i)
        {
            string[] strItem = strReward[i].Split(',');
            ResourceValue resource = new ResourceValue();
            resource.bid = int.Parse(strItem[0]);
            resource.id = int.Parse(strItem[1]);
            resource.num = int.Parse(strItem[2]);
            mListCollection.Add(resource.ToValueByBID());
        }

        mListContent.DataProvider = mListCollection;

        mLblRank.fontSize = data.index < 4? 60 : 38;
        // Index 2 shows the sprite "rank_num_2" with the label hidden; index 4 shows "幸運" at size
        // 38; index 7 shows "參與".
        mLblRank.text = data.index < 4 ? data.index.ToString() : data.index == 4 ? "幸運" : "參與";
        mLblRank.gameObject.SetActive(data.index > 3);
        mSprRankTop.gameObject.SetActive(data.index <= 3);
        // The sprite name is set even when the sprite is hidden for ranks above 3.
        mSprRankTop.spriteName = "rank_num_" + data.index;
        // MakePixelPerfect resets the sprite to its native size, and the 0.8 transform scale then
        // shrinks it.
        mSprRankTop.MakePixelPerfect();
        mSprRankTop.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        base.CommitData();
    }

    private UILabel mLblRank;
    private UISprite mSprRankTop;
    private UISprite mSprLine;
    private UIListContent mListContent;
    private ListCollection mListCollection;
}
