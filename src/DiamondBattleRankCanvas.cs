/*
 * Rank popup built on HellBattleRankController. Start binds the inherited fields to this prefab's
 * children and sets up the list with the diamond rank item renderer, 120-unit items and six
 * children. CommitData copies rankList into the shared collection, hands it to the list, and shows
 * the player's own rank.
 */
using UnityEngine;

public class DiamondBattleRankCanvas : HellBattleRankController
{
	protected override void Start()
	{
		UISprite sprite = UnityHelper.GetSprite(base.transform, "Background");
		// Stretches the background to the full screen height.
		sprite.height = (int)Config.RealHeight;
		this.mBtnClose = UnityHelper.Get<UIButton>(base.transform, "Popup/BtnClose");
		EventDelegate.Add(this.mBtnClose.onClick, new EventDelegate.Callback(this.OnClickClose));
		this.mPnlReward = UnityHelper.Get<UIPanel>(base.transform, "Popup/ScrollView");
		this.mLblDesc = UnityHelper.GetLabel(base.transform, "Popup/LabelDesc");
		this.mLblDesc.text = "[00ff9e]昨日進入排行榜前20的玩家將會獲得額外獎勵，\n但當日將不會獲得初始屬性加成獎勵";
		this.mLblDesc.MakePixelPerfect();
		this.mLblName = UnityHelper.GetLabel(base.transform, "Popup/LabelName");
		this.mLblName.text = string.Empty;
		this.mListCollection = new ListCollection();
		this.mListContent = this.mPnlReward.GetComponentInChildren<UIListContent>();
		this.mListContent.ItemRenderer = AssetManager.LoadAtModule("DiamondBattleRankItemRenderer", "DiamondBattle");
		this.mListContent.itemSize = 120;
		this.mListContent.childrenCount = 6;
		this.mIsStart = true;
		base.enabled = false;
		base.Validate();
	}

	protected override void CommitData()
	{
		if (this.mData == null)
		{
			return;
		}
		DiamondBattleRankInfoValue diamondBattleRankInfoValue = (DiamondBattleRankInfoValue)this.mData;
		this.mListCollection.Clear();
		for (int i = 0; i < diamondBattleRankInfoValue.rankList.Count; i++)
		{
			this.mListCollection.Add(diamondBattleRankInfoValue.rankList[i]);
		}
		this.mListContent.DataProvider = this.mListCollection;
		// An order_num above 0 is shown as the player's place; 0 or below shows the not-ranked
		// text.
		if (diamondBattleRankInfoValue.order_num > 0)
		{
			this.mLblName.text = "您的排名：" + diamondBattleRankInfoValue.order_num;
		}
		else
		{
			this.mLblName.text = "您的排名：未上榜";
		}
		this.mLblName.MakePixelPerfect();
	}

}
