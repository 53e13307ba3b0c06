/*
 * Renders one row of the combat-power ranking. Start looks up the child widgets by path and makes
 * the head icon open the player's formation popup, then hands over to the base Start. CommitData
 * gives the top three special backgrounds, rank sprites and name colours, and gives every other
 * rank a plain background and a numeric label. It also fills in the hero head from the XmlHero
 * entry, the level and the formatted battle number.
 */
using UnityEngine;

public class UIAbilityRankItemRender : UIItemRenderer
{
	private UISprite background;

	private UISprite rankNumBg;
	private UISprite rankNum;
	
	private UILabel rankNumLabel;

	private UISprite headBorder;
	private UISprite headIcon;

	private UILabel level;
	private UILabel rankName;
	private UILabel progressLabel;

	protected override void Start ()
	{
		background = UnityHelper.GetSprite(transform, "Background");

		rankNumBg = UnityHelper.GetSprite(transform, "RankNumBg");
		rankNum = UnityHelper.GetSprite(transform, "RankNumBg/RankNum");

		rankNumLabel = UnityHelper.GetLabel(transform, "RankNumLabel");

		headBorder = UnityHelper.GetSprite (transform, "Head/Border");
		headIcon = UnityHelper.GetSprite (transform, "Head/Icon");

		level = UnityHelper.GetLabel (transform, "UserInfo/Level/Label");
		rankName = UnityHelper.GetLabel (transform, "UserInfo/Name");
		progressLabel = UnityHelper.GetLabel(transform, "ProgressInfo/Label");

		// A click on the head opens CheckFormationPopup for this row's cuser_id.
		UIEventListener.Get(headIcon.gameObject).onClick = OnCheckUser;

		base.Start ();
	}
	
	private void OnCheckUser(GameObject go)
	{
		CheckFormationPopup.Show(((AbilityRankValue)mData).cuser_id);
	}

	protected override void CommitData ()
	{
		if (mData != null) 
		{
			AbilityRankValue dta = (AbilityRankValue)mData;

			// Ranks above 3 hide the rank sprite and show the number as text; any order of 3 or
			// less takes the other branch.
			if(dta.order > 3)
			{
				background.spriteName = "rank_item_bg";

				rankNumBg.gameObject.SetActive(false);
				rankNumLabel.gameObject.SetActive(true);
				
				rankNumLabel.text = dta.order.ToString();
			}
			else
			{
				// Sprite names are built from the order, e.g. order 2 gives "rank_item_bg2" and
				// "rank_num_2".
				background.spriteName = "rank_item_bg" + dta.order;

				rankNumBg.gameObject.SetActive(true);
				rankNumLabel.gameObject.SetActive(false);
				
				rankNum.spriteName = "rank_num_" + dta.order;
			}

			GameObject headgo = AssetManager.LoadAtCommon("HeadIcon");
			GameObject controlsgo = AssetManager.LoadAtCommon("Controls");
			UIAtlas headatlas = headgo.GetComponent<UIAtlas>();
			UIAtlas controlsatlas = controlsgo.GetComponent<UIAtlas>();

			XmlHero xmlhero = XmlModel.Get<XmlHero>(dta.hero_id);
			// When no hero entry is found, the head border and icon keep whatever atlas and sprite
			// they already had.
			if (xmlhero != null) 
			{
				headBorder.atlas = controlsatlas;
				headBorder.spriteName = "hero_frame_" + xmlhero.quality;
				headIcon.atlas = headatlas;
				headIcon.spriteName = xmlhero.head_icon;
			}
			level.text = dta.level.ToString ();
			// Ranks 1 to 3 each get their own colour prefix on the name; other ranks show the
			// plain name.
			if (dta.order == 1) 
			{
				rankName.text = "[ff6600]" + dta.name;
			} 
			else if (dta.order == 2) 
			{
				rankName.text = "[ff00ff]" + dta.name;
			} 
			else if (dta.order == 3) 
			{
				rankName.text = "[00ffff]" + dta.name;
			}
			else 
			{
				rankName.text = dta.name;
			}

			progressLabel.text = StringHelper.FormatNumber (dta.battle_num);
		}
	}
}
