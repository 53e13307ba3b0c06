/*
 * Renders one player's row in the personal ranking from a RankUserAllValue: name with family,
 * level, score, rank, body texture, lineup heroes and server name. Start builds five hero slots
 * from the goods prefab and then finds them again by their generated names, so CommitData can fill
 * or hide each slot.
 */
using System;
using UnityEngine;
public class UIWarFamilySelfRankItemRenderer : UIItemRenderer {
    UILabel mLblName;
    UILabel mLblLevel;
    UILabel mLblReward;
    UILabel mLblRank;
    UISprite mSprRankTop;
    UITexture mBody;
    UISprite mSprLine;
    UILabel mLblServer;
    GameObject mHeroCanvas;
    UIGrid mHeroGrid;
    UIGoodsItemRenderer[] mHeroArr;
    protected override void Start() {
        mLblName = UnityHelper.GetLabel(transform, "Name");
        mLblLevel = UnityHelper.GetLabel(transform, "Level");
        mLblReward = UnityHelper.GetLabel(transform, "Reward");
        mLblRank = UnityHelper.GetLabel(transform, "Rank");
        mSprRankTop = UnityHelper.GetSprite(transform, "RankTop");
        mBody = UnityHelper.Get<UITexture>(transform, "Body");
        mSprLine = UnityHelper.GetSprite(transform, "Line");
        mLblServer = UnityHelper.GetLabel(transform, "Server");
        mHeroCanvas = UnityHelper.GetObject(transform, "Hero");
        mHeroGrid = UnityHelper.Get<UIGrid>(transform, "Hero");
        GameObject goods = AssetManager.LoadAtControls("GoodsItemRenderer");
        // The five slots are named HeroImage1 to HeroImage5; the lookup paths built below depend
        // on exactly these names under "Hero".
        for (int i = 0; i < 5; i++) {
            GameObject go = Instantiate(goods) as GameObject;
            go.transform.parent = mHeroCanvas.transform;
            go.name = "HeroImage" + (i + 1);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            UILabel lbl = UnityHelper.GetLabel(go, "Name");
            lbl.gameObject.SetActive(false);
            go.SetActive(false);
        }
        // Asks the grid to lay out the new children on its next update.
        mHeroGrid.repositionNow = true;
        mHeroArr = new UIGoodsItemRenderer[5];
        for (int i = 1; i < 6; ++i) {
            mHeroArr.SetValue(UnityHelper.Get<UIGoodsItemRenderer>(transform, "Hero/HeroImage" + i), i - 1);
        }
        base.Start();
    }

    protected override void CommitData() {
        if (mData == null || !(mData is RankUserAllValue)) {
            return;
        }
        RankUserAllValue data = mData as RankUserAllValue;
        // The family name in its color tag is appended only when familyName is neither null nor
        // empty; otherwise only the nickname shows.
        mLblName.text = data.familyName != null && data.familyName != string.Empty ? data.nickname + "[FFCC33] [" + data.familyName + "]" : data.nickname;
        mLblLevel.text = "等級: " + data.level;
        mLblReward.text = "積分: " + ColorConfig.YellowString + data.score;
        mLblRank.text = data.rank.ToString();
        // Ranks 1 to 3 show the sprite "rank_num_" plus the rank (rank 2 uses "rank_num_2"), and
        // higher ranks show the number label instead.
        mLblRank.gameObject.SetActive(data.rank > 3);
        mSprRankTop.gameObject.SetActive(data.rank <= 3);
        mSprRankTop.spriteName = "rank_num_" + data.rank;
        mSprRankTop.MakePixelPerfect();
        // The 0.8 scale is set after MakePixelPerfect has sized the sprite.
        mSprRankTop.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        XmlHero xmlHero = XmlModel.Get<XmlHero>(data.hero_id);
        if (xmlHero != null) {
            mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(xmlHero.body_img));
        }
        // The slots read split entries 1 to 5, so entry 0 is never shown. For "7,12,15", slot one
        // gets hero 12, slot two gets hero 15 and slots three to five are hidden. A non-numeric
        // entry makes int.Parse throw.
        string[] tmpHeroIdStr = data.herolist.Split(',');
        for (int i = 1; i < mHeroArr.Length + 1; i++) {
            if (i < tmpHeroIdStr.Length && tmpHeroIdStr[i] != null && tmpHeroIdStr[i] != string.Empty) {
                mHeroArr[i - 1].gameObject.SetActive(true);
                ResourceValue heroValue = new ResourceValue();
                heroValue.id = int.Parse(tmpHeroIdStr[i]);
                heroValue.ctype = "hero";
                mHeroArr[i - 1].Data = heroValue.ToValue();
            }
            else {
                mHeroArr[i - 1].gameObject.SetActive(false);
            }
        }
        mLblServer.text = "["+data.serverName+"]";
    }
}
