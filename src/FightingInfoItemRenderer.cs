/*
 * Renders one row of the battle list: a hero icon, a level and name, a round time, a win or lose
 * sprite and the reward lines, plus a button that asks for that battle's report. Start builds a
 * child goods icon and looks up the labels, then calls base.Start. CommitData casts mData to
 * FightingBattleVO for the time, result and rewards, but takes the hero, level and name from the
 * global user rather than from the row data.
 */
using UnityEngine;

public class FightingInfoItemRenderer:UIItemRenderer
{
	UIGoodsItemRenderer mItemRender;
	UILabel mLevel;
	UILabel mName;
	UILabel mRound;
	UISprite mResults;
	UIButton mButton;
	UILabel mLblReward;
	// Use this for initialization
	protected override void Start ()
	{
		// The goods icon is created at run time, parented under this row at a fixed local offset
		// and kept at unit scale.
		GameObject prefab =AssetManager.LoadAtControls("GoodsItemRenderer");
		GameObject item = Instantiate(prefab) as GameObject;
		item.transform.parent = gameObject.transform;
		item.transform.localPosition = new Vector3(-222,-80,0);
		item.transform.localScale = Vector3.one;
		mItemRender = item.GetComponent<UIGoodsItemRenderer>();
		// 隱藏物品名稱。
		UILabel name =UnityHelper.GetLabel(mItemRender,"Name");
		// Only the icon is wanted here, so the goods renderer's own name label is switched off.
		name.gameObject.SetActive(false);

		Transform stageMatch =UnityHelper.Get<Transform>(transform,"Player");
		mLevel =UnityHelper.Get<UILabel>(stageMatch,"LabelLevel");
		mName =UnityHelper.Get<UILabel>(stageMatch,"Name");
		mRound =UnityHelper.Get<UILabel>(stageMatch,"Match");
		mResults =UnityHelper.Get<UISprite>(transform,"Results");
		mButton =UnityHelper.Get<UIButton>(transform,"Button");
		EventDelegate.Add(mButton.onClick, OnClickButton);

		mLblReward = UnityHelper.GetLabel(transform,"LabelReward");

		base.Start();
	}

	void OnClickButton ()
	{
		AudioManager.PlayButtonSound();
		ReportModel model = ModelManager.GetModel<ReportModel>();
		FightingBattleVO data =(FightingBattleVO) mData;
		// The report is requested by the battle's key; ReportModel handles whatever follows.
		model.DoReport(data.key);
	}

	protected override void CommitData ()
	{
		UserValue user = GlobalModel.GetUser();
		FightingBattleVO data =(FightingBattleVO) mData;
		// 物品數據。
		ResourceValue itemVO = new ResourceValue();
		// 英雄。
		itemVO.id = user.hero_id;
		itemVO.ctype = "hero";
		
		mItemRender.Data = itemVO.ToValue();
		mLevel.text = user.level.ToString();
		mLevel.MakePixelPerfect();
		mName.text = user.nickname;
		mName.MakePixelPerfect();
		// The time is shown as a whole hour: time 20 displays as "20:00".
		mRound.text = data.time+":00";
		mRound.MakePixelPerfect();

		// The prefix is an NGUI color tag plus a sign: a win marks each reward with "+", and any
		// win value other than 1 counts as a loss and uses "-".
		string st = string.Empty;
		// 成功或失敗。
		if (data.win == 1)
		{
			st = "[006000]+";
			mResults.spriteName = "win";
		}
		else
		{
			st = "[ff0000]-";
			mResults.spriteName = "lose";
		}
		mResults.MakePixelPerfect();
		// The scale is set after MakePixelPerfect so the sprite ends at 0.6 of its native size.
		mResults.transform.localScale = new Vector3(0.6f,0.6f,0.6f);
		 
		string s = string.Empty;
		// Each award becomes one line, so a win with a type "gold" and num 5 gives "[006000]+gold
		// X5". An empty award list leaves the label blank.
		for (int i = 0; i < data.award.Count; i++)
		{
			s = s + st +  data.award[i].type + " X" + data.award[i].num + "\n";
		}

		mLblReward.text = s;	
		mLblReward.MakePixelPerfect();
	}
}
