using UnityEngine;

/// <summary>
/// One gear fragment in the equipment bag (prefab Equip/EquipFragmentItemRenderer): its tile, name, the count against
/// the pieces the gear needs, and the combine button, which raises Frag_composite with the fragment once enough
/// pieces are held.
/// </summary>
public class UIEquipFragmentItemRenderer : UIItemRenderer
{
	private UISprite mColor;
	private UISprite mIcon;
	private UILabel mName;
	private UILabel mNumber;
	private UIButton mBtnCompose;

	protected override void Start()
	{
		mColor = UnityHelper.GetSprite(transform, "Item/Color");
		mIcon = UnityHelper.GetSprite(transform, "Item/Icon");
		mName = UnityHelper.GetLabel(transform, "Name");
		mNumber = UnityHelper.GetLabel(transform, "Number");
		mBtnCompose = UnityHelper.GetButton(transform, "ButtonCompose");
		EventDelegate.Add(mBtnCompose.onClick, OnCompose);
		base.Start();
	}

	private void OnCompose()
	{
		AudioManager.PlayButtonSound();
		if (eventHandler != null)
		{
			eventHandler(EquipEventType.FRAG_COMPOSITE, mData);
		}
	}

	protected override void CommitData()
	{
		CopyEquipFragmentValue value = mData as CopyEquipFragmentValue;
		if (value == null)
		{
			return;
		}
		XmlItemFragment xml = XmlModel.Get<XmlItemFragment>(value.item_id);
		mIcon.spriteName = xml.head_icon;
		mColor.spriteName = "frame_color_" + xml.quality;
		mName.color = ColorConfig.GetColor(xml.quality);
		mName.text = xml.name;
		mNumber.text = value.num + "/" + xml.need_part;
		// Combining takes need_part pieces, so the button waits until that many are held.
		mBtnCompose.isEnabled = value.num >= xml.need_part;
	}
}
