/*
 * Renders one linkage strengthening row from a LinkageStrengthenValue and its XmlLinkage config.
 * It sets the name, icon tint, description, tip and upgrade button according to the level and
 * status. Clicking the button raises ClickStrengthen with the row's LinkageValue.
 */
using UnityEngine;

public class UILinkageStrengthenRender : UIItemRenderer
{
	private UISprite mBorder;
	private UISprite mColor;
	private UISprite mIcon;
	private UILabel mName;
	private UILabel mDescription;
	private UILabel mTips;
	private UIButton mButton;
	private UILabel mButtonLabel;
	
	protected override void Start()
	{
		var head = UnityHelper.GetObject(transform, "Head");
		this.mBorder = UnityHelper.GetSprite(head, "Border");
		this.mColor = UnityHelper.GetSprite(head, "Color");
		this.mIcon = UnityHelper.GetSprite(head, "Icon");
		this.mName = UnityHelper.GetLabel(this.transform, "Name");
		this.mDescription = UnityHelper.GetLabel(this.transform, "Description");
		this.mTips = UnityHelper.GetLabel(this.transform, "Tips");
		this.mButton = UnityHelper.GetButton(this.transform, "Button");
		this.mButtonLabel = UnityHelper.GetLabel(this.mButton.transform, "Label");
		EventDelegate.Add(this.mButton.onClick, this.OnClickButton);
		base.Start();
	}
	
	protected override void CommitData()
	{
		LinkageStrengthenValue item = mData as LinkageStrengthenValue;
		if (item != null)
		{
			// Quality picks both frame sprites and the colour prefix of the name.
			XmlLinkage config = XmlModel.Get<XmlLinkage>(item.item.id);
			this.mBorder.spriteName = "item_frame_" + config.quality;
			this.mColor.spriteName = "frame_color_" + config.quality;
			this.mIcon.spriteName = config.icon;
			this.mDescription.text = LinkageHelper.GetDesc(config, item.item.lv);
			// Checks run in order, and full level wins over any status. For example, lv 5 with
			// level_limit 5 shows (5/5), a disabled button and no tip.
			if (item.item.lv >= config.level_limit)
			{
				this.mName.text = ColorConfig.GetColorStr(config.quality) + config.name + "[-]  [00ff00](" + item.item.lv + "/" + config.level_limit + ")[-]";
				this.mBorder.color = Color.white;
				this.mColor.color = Color.white;
				this.mIcon.color = Color.white;
				this.mButtonLabel.text = "已滿級";
				this.mButton.isEnabled = false;
				this.mTips.text = string.Empty;
				return;
			}
			// Any positive status means the entry can be upgraded.
			if (item.status > 0)
			{
				this.mName.text = ColorConfig.GetColorStr(config.quality) + config.name + "[-]  [ffff00](" + item.item.lv + "/" + config.level_limit + ")[-]";
				this.mBorder.color = Color.white;
				this.mColor.color = Color.white;
				this.mIcon.color = Color.white;
				this.mButtonLabel.text = "升級";
				this.mButton.isEnabled = true;
				this.mTips.text = string.Empty;
				return;
			}
			
			// Locked entry: the tip names the parent XmlLinkage that must reach full level.
			if (item.status == -1)
			{
				this.mName.text = ColorConfig.GetColorStr(config.quality) + config.name;
				this.mBorder.color = Color.gray;
				this.mColor.color = Color.gray;
				this.mIcon.color = Color.gray;
				this.mButtonLabel.text = "未達成";
				this.mButton.isEnabled = false;
				var parent = XmlModel.Get<XmlLinkage>(item.parent);
				this.mTips.text = "解鎖需要" + parent.name + "達到滿級";
				return;
			}
			
			// Not learned: the description from LinkageHelper is replaced. Status values below -1
			// match no branch and keep the previous appearance.
			if (item.status == 0)
			{
				this.mName.text = ColorConfig.GetColorStr(config.quality) + config.name;
				this.mBorder.color = Color.gray;
				this.mColor.color = Color.gray;
				this.mIcon.color = Color.gray;
				this.mButtonLabel.text = "未達成";
				this.mButton.isEnabled = false;
				this.mDescription.text = "未習得技能";
				this.mTips.text = string.Empty;
			}
		}
	}
	
	private void OnClickButton()
	{
		AudioManager.PlayButtonSound();
		var strengthen = mData as LinkageStrengthenValue;
		if (eventHandler != null)
		{
			// The LinkageValue is sent, not the row wrapper.
			eventHandler("ClickStrengthen", strengthen.item);
		}
	}
}
