/*
 * One row of the rank list, built on HellBattleRankItemRenderer. Hero clicks are ignored.
 * CommitData styles the row by rank and shows the hero, server and name only when headid is
 * non-zero. It shows goldNum as a reward item and always hides the return button, the reward
 * button and the reward block.
 */
using UnityEngine;

public class DiamondBattleRankItemRenderer : HellBattleRankItemRenderer
{
	protected override void OnClickHero(string type, object data)
	{
	}

	protected override void CommitData()
	{
		if (this.mData == null)
		{
			return;
		}
		this.mScrollView.ResetPosition();
		DiamondBattleRankVal diamondBattleRankVal = (DiamondBattleRankVal)this.mData;
		// Ranks 1 to 3 use numbered sprites and a rank image instead of the label. For example,
		// rank 2 uses "rank_item_bg2", "BtnReturn2" and "rank_num_2". Every other rank shares the
		// plain background, the "4" button sprites and the text label.
		if (diamondBattleRankVal.rank <= 3)
		{
			this.mBackground.spriteName = "rank_item_bg" + diamondBattleRankVal.rank;
			this.mBtnReturn.normalSprite = "BtnReturn" + diamondBattleRankVal.rank;
			this.mBtnReward.normalSprite = "BtnReward" + diamondBattleRankVal.rank;
			this.mLblRank.gameObject.SetActive(false);
			this.mImgRank.gameObject.SetActive(true);
			this.mImgRank.spriteName = "rank_num_" + diamondBattleRankVal.rank;
		}
		else
		{
			this.mBackground.spriteName = "rank_item_bg";
			this.mBtnReturn.normalSprite = "BtnReturn4";
			this.mBtnReward.normalSprite = "BtnReward4";
			this.mLblRank.gameObject.SetActive(true);
			this.mImgRank.gameObject.SetActive(false);
		}
		this.mBackground.MakePixelPerfect();
		// The label text is set even when the label is hidden for the top three.
		this.mLblRank.text = diamondBattleRankVal.rank.ToString();
		this.mLblRank.MakePixelPerfect();
		this.mLblRank.width = 100;
		this.mRank.gameObject.SetActive(false);
		// A headid of 0 leaves the hero, server and name block hidden. A non-numeric headid makes
		// int.Parse throw.
		int num = int.Parse(diamondBattleRankVal.headid);
		if (num != 0)
		{
			this.mRank.gameObject.SetActive(true);
			ResourceValue resourceValue = new ResourceValue();
			resourceValue.id = num;
			resourceValue.num = 1;
			resourceValue.ctype = "hero";
			this.mItem.Data = resourceValue.ToValue();
			this.mLblLevel.text = "S" + diamondBattleRankVal.serverid;
			this.mLblLevel.MakePixelPerfect();
			// The family name is added on a second line only when it is not an empty string;
			// otherwise just the nickname is shown.
			this.mLblName.text = ((!(diamondBattleRankVal.familyName == string.Empty)) ? (diamondBattleRankVal.nickname + "\n[ff990e][" + diamondBattleRankVal.familyName + "]") : diamondBattleRankVal.nickname);
			this.mLblName.MakePixelPerfect();
		}
		// goldNum is shown as an item with bid 6 and id 12113, the same item id the shop screen
		// displays as its currency.
		ResourceValue resourceValue2 = new ResourceValue();
		resourceValue2.bid = 6;
		resourceValue2.id = 12113;
		resourceValue2.num = diamondBattleRankVal.goldNum;
		this.mRewardItem.Data = resourceValue2.ToValueByBID();
		this.mBtnReturn.gameObject.SetActive(false);
		this.mBtnReward.gameObject.SetActive(false);
		this.mReward.gameObject.SetActive(false);
	}

}
