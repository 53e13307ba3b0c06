/*
 * One guild on the raid map. It shows a mountain image and name colour chosen from the guild's
 * dragon_ball_num, its ball count and a hostile marker, and clicking it raises Open_snatch_win
 * with the guild.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIMountainsItemRenderer : UIItemRenderer
{
	private UISprite mImage;
	private UILabel mNameLabel;//帮派名称
	private UISprite mIcon;
	private UILabel mNumLabel;//龍珠数量
	private UISprite mDiDui;

	protected override void Start ()
	{
		this.mImage = UnityHelper.GetSprite(this.transform, "Image");
		this.mNameLabel = UnityHelper.GetLabel(this.transform , "NameLabel");
		this.mIcon = UnityHelper.GetSprite(this.transform, "Icon");
		this.mNumLabel = UnityHelper.GetLabel(this.mIcon.transform , "Label");
		this.mDiDui = UnityHelper.GetSprite(this.transform, "Didui");

		base.Start ();
		UIEventListener.Get(this.gameObject).onClick = OnClickImage;
	}

	protected override void CommitData()
	{
		if(this.mData != null)
		{
			FamilyDragonInfValue value = this.mData as FamilyDragonInfValue;

			List<XmlBallRob> list =XmlModel.GetAll<XmlBallRob>();
			XmlBallRob ballRobCell = list[0];

			this.mNameLabel.text = "[00A2FF]";
			// building_change in the first XmlBallRob row holds '|'-separated threshold,sprite
			// pairs, scanned from the last. The first threshold reached wins, so entries must
			// rise. With 0,1|5,2|10,3 and 7 balls, 10 fails, 5 matches, and mountains2 with the
			// FF00C6 tag is used.
			string [] strs = ballRobCell.building_change.Split('|');

			for(int i = strs.Length-1; i >= 0 ; i--){
				string [] itemArr = strs[i].Split(',');
				// Reset on every pass, so if no threshold matches the image stays mountains1 and
				// the name keeps the blue tag.
				this.mImage.spriteName = "mountains1";
				if(value.dragon_ball_num >= int.Parse(itemArr[0])){
					this.mImage.spriteName = "mountains"+itemArr[1];
					switch(itemArr[1])
					{
					    case "3":
						    this.mNameLabel.text = "[FFAE00]";
						    break;
				        case "2":
						    this.mNameLabel.text = "[FF00C6]";
						    break;
					}
					break;
				}
			}

			// The closing [-] ends whichever colour tag was chosen above.
			this.mNameLabel.text += value.family_name + "[-]";

			this.mIcon.spriteName = "daoju_" + GrabPearlModel.dragon_type;
			this.mNumLabel.text = "X" + value.dragon_ball_num;

			this.mDiDui.gameObject.SetActive(false);
			for(int i = 0 ; i < GrabPearlModel.hostile_list.Count ; i++)
			{
				if(value.family_id == GrabPearlModel.hostile_list[i])
				{
					this.mDiDui.gameObject.SetActive(true);
					break;
				}
			}
		}
	}

	private void OnClickImage(GameObject go)
	{
		this.eventHandler("Open_snatch_win", this.mData);
	}
}
