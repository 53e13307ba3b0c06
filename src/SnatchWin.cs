/*
 * Detail window for a rival guild before a raid. Start labels the fields once, and CommitData
 * fills them from a FamilyDragonInfValue. The snatch button raises Open_team_win with that same
 * value and hides the window.
 */
using UnityEngine;
using System.Collections.Generic;

public class SnatchWin : UIItemRenderer {

	private UILabel mGangName;
	private UILabel mGangLevel;
	private UILabel mGangFight;//帮派战利
	private UILabel mGangPeople;//帮派成员
	private UISprite mGrabPearlIcon;//夜明珠
	private UILabel mNumLabel;//数额
	private UILabel mHostileLabel;//敌对
	private UIButton mSnatchBtn;//搶奪
	private UIButton mCloseBtn;//关闭该窗口
	private UILabel mAdditionLabel;//加成

	protected override void Start ()
	{
		Transform popup  = UnityHelper.Get<Transform>(this.transform , "From");
		this.mGangName = UnityHelper.GetLabel(popup , "GangName/GangNameLabel");
		this.mGangLevel = UnityHelper.GetLabel(popup , "GangLevel/GangLevelLabel");
		this.mGangFight = UnityHelper.GetLabel(popup , "GangFight/GangFightLabel");
		this.mGangPeople = UnityHelper.GetLabel(popup , "GangPeople/GangPeopleLabel");
		this.mGrabPearlIcon = UnityHelper.GetSprite(popup , "GrabPearlIcon");
		this.mNumLabel = UnityHelper.GetLabel(popup , "NumLabel");
		this.mHostileLabel = UnityHelper.GetLabel(popup , "HostileLabel");
		this.mHostileLabel.text = "[FFFF00]與該幫派關係：[-][FF0000]敵對[-]";
		this.mSnatchBtn = UnityHelper.GetButton(popup, "SnatchBtn");
		this.mCloseBtn = UnityHelper.GetButton(popup, "CloseBtn");
		this.mAdditionLabel = UnityHelper.GetLabel(popup , "AdditionLabel");

		UILabel title = UnityHelper.GetLabel(popup , "Title/Label");
		title.text = "搶奪幫派";
		title.MakePixelPerfect();

		UILabel label_0 = UnityHelper.GetLabel(popup , "GangName/Label");
		label_0.text = "幫派名稱";
		label_0.MakePixelPerfect();

		UILabel label_1 = UnityHelper.GetLabel(popup , "GangLevel/Label");
		label_1.text = "幫派等級";
		label_1.MakePixelPerfect();

		UILabel label_2 = UnityHelper.GetLabel(popup , "GangFight/Label");
		label_2.text = "幫派戰力";
		label_2.MakePixelPerfect();

		UILabel label_3 = UnityHelper.GetLabel(popup , "GangPeople/Label");
		label_3.text = "幫派人數";
		label_3.MakePixelPerfect();

		UILabel label_4 = UnityHelper.GetLabel(this.transform , "Label");
		// Fixed note on the defence bonus; the rate for the shown guild is written into
		// mAdditionLabel by CommitData.
		label_4.text = "[42FF00]被搶奪幫派的防守隊伍能獲得\n[FFFF00]0.5%乘以[幫派活動]建築等級[-]\n的全屬性加成[-]";
		label_4.MakePixelPerfect();

		base.Start ();
		EventDelegate.Add(this.mCloseBtn.onClick, OnClose);
		EventDelegate.Add(this.mSnatchBtn.onClick, OnSnatch);
	}

	protected override void CommitData()
	{
		if(this.mData != null)
		{
			FamilyDragonInfValue value = this.mData as FamilyDragonInfValue;

			// Member limits come from the first XmlBpMenbers row only. Its lv list is indexed by
			// guild level minus one, so a level 3 guild shows crew_num over lv[2].
			List<XmlBpMenbers> bpmList = XmlModel.GetAll<XmlBpMenbers>();
			XmlBpMenbers bpm = bpmList[0];

			this.mGangName.text = value.family_name;
			this.mGangLevel.text = value.level + "級";
			this.mGangFight.text = value.battle_num.ToString();
			this.mGangPeople.text = value.crew_num + "/" + bpm.lv[value.level - 1];
			this.mNumLabel.text = "X" + value.dragon_ball_num;
			// The ball icon follows GrabPearlModel.dragon_type, not a value from this guild.
			this.mGrabPearlIcon.spriteName = "daoju_" + GrabPearlModel.dragon_type;
			this.mAdditionLabel.text = "該幫派防守加成為:" + value.defend_rate + "%";

			// The hostile notice is hidden first and shown only when family_id appears in
			// GrabPearlModel.hostile_list.
			this.mHostileLabel.gameObject.SetActive(false);
			for(int i = 0 ; i < GrabPearlModel.hostile_list.Count ; i++)
			{
				if(value.family_id == GrabPearlModel.hostile_list[i])
				{
					this.mHostileLabel.gameObject.SetActive(true);
					break;
				}
			}
		}
	}

	private void OnClose()
	{
		this.gameObject.SetActive(false);
	}

	private void OnSnatch()
	{
		// mData is handed on unchanged, then the window hides.
		this.eventHandler("Open_team_win", this.mData);
		this.gameObject.SetActive(false);
	}
}
