/*
 * Shows a modal detail popup for one reward or item. Show instantiates the prefab, registers it
 * with PopupManager and sets Data. CommitData then picks the branch that matches the runtime type
 * of Data, reads the XML config by id, swaps in an icon atlas from a common prefab, and fills the
 * frame sprites, the quality-coloured name, the count and the description. The flag sprite is
 * shown only for fragment and debris types. Confirm and the close button both destroy the object.
 */
using UnityEngine;

public class GoodsAlert : UIAutoCommitBehaviour 
{
	private UISprite mFrameColor;
	private UISprite mFrameBorder;
	private UISprite mIcon;
	private UISprite mFlag;
	private UILabel mName;
	private UILabel mNumber;
	private UILabel mDescription;

	/// <summary>
	/// Any object may be stored, but only the value types tested in CommitData change the display;
	/// anything else leaves the prefab's content.
	/// </summary>
	private object mData;

	protected override void Start()
	{
		GameObject link = UnityHelper.GetObject(transform, "Alert/GoodsInfo");
		mFrameColor = UnityHelper.GetSprite(link, "Item/Color");
		mFrameBorder = UnityHelper.GetSprite(link, "Item/Frame");
		mIcon = UnityHelper.GetSprite(link, "Item/Icon");
		mFlag = UnityHelper.GetSprite(link, "Item/Flag");
		mName = UnityHelper.GetLabel(link, "Name");
		mNumber = UnityHelper.GetLabel(link, "Number");
		mDescription = UnityHelper.GetLabel(link, "Description");
		
		UIButton btnConfirm = UnityHelper.GetButton(transform, "Alert/Confirm");
		UIButton btnClose = UnityHelper.GetButton(transform, "Alert/CloseButton");
		EventDelegate.Add(btnConfirm.onClick, OnConfirm);
		EventDelegate.Add(btnClose.onClick, Close);

		base.Start();
	}

	protected override void CommitData()
	{
		// Branches are tested in order and each one returns, so only the first matching type is
		// drawn. Null or an unmatched type leaves the fields as they were.
		if(mData != null)
		{
			// DirectValue
			if(mData is DirectValue)
			{
				DirectValue value = mData as DirectValue;
				XmlItemDirect config = XmlModel.Get<XmlItemDirect>(value.item_id);

				GameObject prefab = AssetManager.LoadAtCommon("DirectIcon");
				// Each branch sets the atlas of its item kind before naming the sprite, so
				// head_icon is resolved in that atlas.
				mIcon.atlas = prefab.GetComponent<UIAtlas>();

				mIcon.spriteName = config.head_icon;
				// Frame sprites are built from the quality number: quality 3 gives "frame_color_3"
				// and "item_frame_3", and ColorConfig gives the name colour for the same quality.
				mFrameColor.spriteName = "frame_color_" + config.quality;
				mFrameBorder.spriteName = "item_frame_" + config.quality;
				mName.text = config.name;
				mName.color = ColorConfig.GetColor(config.quality);
				mNumber.text = "數量: " + value.num.ToString();
				mDescription.text = config.info;

				mFlag.gameObject.SetActive(false);
				return;
			}

			// EquipValue
			if(mData is EquipValue)
			{
				EquipValue value = mData as EquipValue;
				XmlItemArm config = XmlModel.Get<XmlItemArm>(value.item_id);

				GameObject prefab = AssetManager.LoadAtCommon("EquipIcon");

				mFrameBorder.spriteName = "item_frame_" + config.quality;
				mFrameColor.spriteName = "frame_color_" + config.quality;
				mIcon.atlas = prefab.GetComponent<UIAtlas>();
				mIcon.spriteName = config.head_icon;
				mName.text = config.name;
				mName.color = ColorConfig.GetColor(config.quality);
				mNumber.text = "數量: " + value.num.ToString();
				mDescription.text = config.info;

				mFlag.gameObject.SetActive(false);
				return;
			}

			// EquipFragmentValue
			if(mData is EquipFragmentValue)
			{
				EquipFragmentValue value = mData as EquipFragmentValue;
				XmlItemFragment config = XmlModel.Get<XmlItemFragment>(value.item_id);

				GameObject prefab = AssetManager.LoadAtCommon("EquipIcon");

				mFrameBorder.spriteName = "item_frame_" + config.quality;
				mFrameColor.spriteName = "frame_color_" + config.quality;
				mIcon.atlas = prefab.GetComponent<UIAtlas>();
				mIcon.spriteName = config.head_icon;
				mName.text = config.name;
				mName.color = ColorConfig.GetColor(config.quality);
				mNumber.text = "數量: " + value.num.ToString();
				mDescription.text = config.info;

				mFlag.gameObject.SetActive(true);
				return;
			}

			// TreasureValue
			if(mData is TreasureValue)
			{
				TreasureValue value = mData as TreasureValue;
				XmlItemTreasure config = XmlModel.Get<XmlItemTreasure>(value.item_id);

				GameObject prefab = AssetManager.LoadAtCommon("TreasureIcon");

				mFrameBorder.spriteName = "item_frame_" + config.quality;
				mFrameColor.spriteName = "frame_color_" + config.quality;
				mIcon.atlas = prefab.GetComponent<UIAtlas>();
				mIcon.spriteName = config.head_icon;
				mName.text = config.name;
				mName.color = ColorConfig.GetColor(config.quality);
				mNumber.text = "數量: " + value.num.ToString();
				mDescription.text = config.info;

				mFlag.gameObject.SetActive(false);
				return;
			}

			// TreasureFragmentValue
			if(mData is TreasureFragmentValue)
			{
				TreasureFragmentValue value = mData as TreasureFragmentValue;
				XmlItemTreasureFragment config = XmlModel.Get<XmlItemTreasureFragment>(value.item_id);

				GameObject prefab = AssetManager.LoadAtCommon("TreasureFragIcon");

				mFrameBorder.spriteName = "item_frame_" + config.quality;
				mFrameColor.spriteName = "frame_color_" + config.quality;
				mIcon.atlas = prefab.GetComponent<UIAtlas>();
				mIcon.spriteName = config.head_icon;
				mName.text = config.name;
				mName.color = ColorConfig.GetColor(config.quality);
				mNumber.text = "數量: " + value.num.ToString();
				mDescription.text = config.info;

				mFlag.gameObject.SetActive(true);
				return;
			}
			
			// HeroValue
			if(mData is HeroValue)
			{
				HeroValue value = mData as HeroValue;
				// Heroes are looked up by hero_id rather than item_id, and the count shown is
				// always the fixed "1".
				XmlHero config = XmlModel.Get<XmlHero>(value.hero_id);

				GameObject prefab = AssetManager.LoadAtCommon("HeadIcon");

				mFrameBorder.spriteName = "item_frame_" + config.quality;
				mFrameColor.spriteName = "frame_color_" + config.quality;
				mIcon.atlas = prefab.GetComponent<UIAtlas>();
				mIcon.spriteName = config.head_icon;
				mName.text = config.name;
				mName.color = ColorConfig.GetColor(config.quality);
				mNumber.text = "數量: " + "1";
				mDescription.text = config.info;
				
				mFlag.gameObject.SetActive(false);
				return;
			}
			
			//HeroDebrisValue
			if(mData is HeroDebrisValue)
			{
				HeroDebrisValue value = mData as HeroDebrisValue;
				// Debris needs two lookups. value.id finds the debris entry, and its
				// compose_hero_id finds the hero. The icon, quality and description come from that
				// hero, while the name comes from the debris entry.
				XmlHerosDebris herosDebrisConfig = XmlModel.Get<XmlHerosDebris>(value.id);
				XmlHero config = XmlModel.Get<XmlHero>(herosDebrisConfig.compose_hero_id);

				GameObject prefab = AssetManager.LoadAtCommon("HeadIcon");
				
				mFrameBorder.spriteName = "item_frame_" + config.quality;
				mFrameColor.spriteName = "frame_color_" + config.quality;
				mIcon.atlas = prefab.GetComponent<UIAtlas>();
				mIcon.spriteName = config.head_icon;
				mName.text = herosDebrisConfig.name;
				mName.color = ColorConfig.GetColor(config.quality);
				mNumber.text = "數量: " + value.num.ToString();
				mDescription.text = config.info;
				
				mFlag.gameObject.SetActive(true);
				return;

			}

			// 资源类 ResourceValue
			if(mData is ResourceValue)
			{
				ResourceValue value = mData as ResourceValue;
				XmlResourceBaseCell config = XmlModel.Get<XmlResourceBaseCell>(value.id);

				// Only this branch checks for a missing config; an unknown id returns and leaves
				// the prefab's content in place.
				if(config == null)
				{
					return;
				}

				GameObject prefab = AssetManager.LoadAtCommon("DirectIcon");
				UIAtlas atlas = prefab.GetComponent<UIAtlas>();

				mIcon.atlas = atlas;
				mIcon.spriteName = config.head_icon;
				mFrameColor.spriteName = "frame_color_" + config.quality;
				mFrameBorder.spriteName = "item_frame_" + config.quality;
				mNumber.text = "數量: " + value.num;
				mName.text = config.name;
				mName.color = ColorConfig.GetColor(config.quality);
				// The resource's name is used for the description as well.
				mDescription.text = config.name;

				mFlag.gameObject.SetActive(false);
				return;
			}
		}
	}
 
	private void OnConfirm()
	{
		AudioManager.PlayButtonSound();
		Close();
	}

	public void Close()
	{
		Destroy(this.gameObject);
	}

	public object Data
	{
		get
		{
			return mData;
		}
		set
		{
			mData = value;
			// Each assignment calls InvalidNow, so Show only has to set Data after registering the
			// popup.
			InvalidNow();
		}
	}

	// ------------------------------------------------------------
	// Method
	// ------------------------------------------------------------

	static public void Show(object data)
	{
		// A null data creates no popup at all.
		if(data == null)
		{
			return;
		}

		GameObject prefab = AssetManager.LoadAtControls("GoodsAlert");
		GameObject obj = Instantiate(prefab) as GameObject;

		GoodsAlert alert = obj.GetComponent<GoodsAlert>();
		PopupManager.AddPopup(obj, true, true);

		alert.Data = data;
	}

	static public void Show(ResourceValue data)
	{
		// data must not be null, because ToValue is called on it before any null check.
		Show(data.ToValue());
	}
}
