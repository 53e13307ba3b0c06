/*
 * Shows one treasure icon in a selector, with quality-based frames. A selected treasure gets the
 * highlight and shrinks: frames to 81 and icon to 76, against 90 and 85 when unselected. A click
 * raises "click_head" with the item value.
 */
using UnityEngine;

public class UISnatchTreasureHeadItemRenderer : UIItemRenderer
{

	public UISprite icon;
	public UISprite border;
	public UISprite borderBg;
	public UISprite highlight;
	public UISprite redDot;
	
	protected override void Start ()
	{		
		base.Start ();
	}

	void OnClick()
	{
		if(eventHandler != null)
		{
			eventHandler("click_head",mData);
		}
	}

	protected override void  CommitData ()
	{
		SnatchTreasureItemValue val = (SnatchTreasureItemValue)mData;
		if (val != null) {
			XmlItemTreasure xmlTreasure = XmlModel.Get<XmlItemTreasure> (val.treaid);
			GameObject icons = AssetManager.LoadAtCommon ("TreasureIcon");
			GameObject control = AssetManager.LoadAtCommon ("Controls");
			UIAtlas iconAtlas = icons.GetComponent<UIAtlas> ();
			icon.atlas = iconAtlas;
			icon.spriteName = xmlTreasure.head_icon;
			
			border.atlas = control.GetComponent<UIAtlas> ();
			border.spriteName = "item_frame_" + xmlTreasure.quality;

			borderBg.atlas = control.GetComponent<UIAtlas> ();
			borderBg.spriteName = "frame_color_" + xmlTreasure.quality;

			highlight.gameObject.SetActive (val.isSelected);
			if (val.isSelected) {
				border.height = 81;	
				border.width = 81;
				icon.height = 76;	
				icon.width = 76;
				borderBg.height = 81;
				borderBg.width = 81;
			}
			else
			{
				border.height = 90;	
				border.width = 90;
				icon.height = 85;	
				icon.width = 85;
				borderBg.height = 90;
				borderBg.width = 90;		
			}

			// Counts ids in the comma-separated fragment_id list and compares them with the owned
			// fragments whose num is above zero. Ids "a,b,c" against nums [1,0,2] give 3 versus 2,
			// so the red dot stays hidden. With nums [1,1,2] it shows.
			int fragCount = xmlTreasure.fragment_id.Split (',').Length;
			int fragExist = 0;
			for (int i = 0; i < val.frag.Count; i ++) {
				if(val.frag[i].num > 0)
				{
					fragExist ++;
				}
			}
			redDot.gameObject.SetActive(fragCount == fragExist);

		}
	}

}
