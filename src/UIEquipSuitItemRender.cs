/*
 * Shows one equipment piece of a suit with its icon, quality frames and coloured name, and dims or
 * restores it through HighLight.
 */
using UnityEngine;

public class UIEquipSuitItemRender : UIItemRenderer
{
	private UISprite mFrameColor;
	private UISprite mFrameBorder;
	private UISprite mIcon;
	private UILabel  mName;
	private GameObject mEffect;
	
	protected override void Start()
	{
		// InitView runs lazily, both here and in HighLight, because HighLight can be set before
		// Start has run.
		if (mIcon == null)
		{
			InitView();
		}
		
		base.Start();
	}
	
	private void InitView()
	{
		mFrameColor = UnityHelper.GetSprite(this.transform, "Color");
		mFrameBorder = UnityHelper.GetSprite(this.transform, "Border");
		mIcon = UnityHelper.GetSprite(this.transform, "Icon");
		mName = UnityHelper.GetLabel(this.transform, "Name");
		mEffect = UnityHelper.GetObject(this.transform, "Effect");
	}
	
	protected override void CommitData()
	{
		if (mData != null)
		{
			EquipValue info = mData as EquipValue;
			
			// mData must be an EquipValue; an unknown item id leaves the view unchanged.
			XmlItemArm item = XmlModel.Get<XmlItemArm>(info.item_id);
			if (item == null)
			{
				return;
			}
			
			GameObject template = AssetManager.LoadAtCommon("EquipIcon");
			UIAtlas atlas = template.GetComponent<UIAtlas>();
			
			mIcon.atlas = atlas;
			mIcon.spriteName = item.head_icon;
			mFrameColor.spriteName = "frame_color_"+ item.quality;
			mFrameBorder.spriteName = "item_frame_"+ item.quality;
			mName.text = item.name;
			mName.color = ColorConfig.GetColor(item.quality);
		}
	}
	
	public bool HighLight
	{
		set
		{
			if (mIcon == null)
			{
				InitView();
			}
			
			// A white tint keeps the sprites' own colours, and a gray tint dims the item.
			if (value)
			{
				mIcon.color = Color.white;
				mFrameBorder.color = Color.white;
				mFrameColor.color = Color.white;
				mEffect.SetActive(false);
			}
			else
			{
				mIcon.color = Color.gray;
				mFrameBorder.color = Color.gray;
				mFrameColor.color = Color.gray;
				mEffect.SetActive(false);
			}
		}
	}
}
