/*
 * One raid log line: a timestamp, a coloured message chosen by fight_side and win_flag, and the
 * ball icon with its count.
 */
using UnityEngine;
using System;

public class UISnatchLogItemRenderer : UIItemRenderer {

	private UILabel mTimeLabel;
	private UILabel mInfoLabel;
	private UISprite mIcon;
	private UILabel mNumLabel;

	protected override void Start ()
	{
		this.mTimeLabel = UnityHelper.GetLabel(this.transform, "TimeLabel");
		this.mInfoLabel = UnityHelper.GetLabel(this.transform, "InfoLabel");
		this.mIcon = UnityHelper.GetSprite(this.transform, "Icon");
		this.mNumLabel = UnityHelper.GetLabel(this.mIcon.transform , "Label");

		base.Start ();
	}

	protected override void CommitData()
	{
		if(this.mData != null)
		{
			GrabLogValue value = this.mData as GrabLogValue;

			DateTime dt = TimeHelper.GetTime(value.time);

			// Parts are not zero-padded, so 9 March at 09:05:07 reads 3月9日9:5:7.
			this.mTimeLabel.text = dt.Month + "月" + dt.Day + "日" + dt.Hour + ":" + dt.Minute + ":" + dt.Second;

			XmlResourceBaseCell resource = XmlModel.Get<XmlResourceBaseCell>(value.dragon_type);
			this.mIcon.gameObject.SetActive(true);
			// ak marks a raid by our member, always worded as a success. Otherwise we defended,
			// and win_flag 1 means the attacker took a ball.
			if(value.fight_side == "ak")
			{
				this.mInfoLabel.text = "[42FF00]本幫派成員[FFAE00]"+value.nickname+"[-]向[FFAE00]"+ value.enemy_family_name +"[-]幫派發起了進攻，成功奪得了[FF00C6]"+resource.name+"[-][-]";
			}
			else
			{
				if(value.win_flag == 1)
				{
					this.mInfoLabel.text = "[FF0000][FFAE00]"+ value.enemy_family_name +"[-]幫派的成員[FFAE00]"+ value.nickname +"[-]向我們發起了進攻，奪走了[FF00C6]"+resource.name+"[-][-]";
				}
				else
				{
					// A repelled attack hides the icon, though its sprite and count are still set
					// below.
					this.mIcon.gameObject.SetActive(false);
					this.mInfoLabel.text = "[00A2FF][FFAE00]"+value.enemy_family_name+"[-]幫派的成員[FFAE00]"+value.nickname+"[-]向我們發起了進攻，企圖奪走龍珠，但被我們成功擊退了！[-]";
				}
			}
			this.mIcon.spriteName = "daoju_" + value.dragon_type;
			this.mNumLabel.text = "X" + value.dragon_num;
		}
	}
}
