/*
 * Shows one genuine in a list. CommitData looks up the item's config row to set the coloured name,
 * the animated icon, the level and the check mark. A click opens a dialog whose buttons depend on
 * item_type and shop, and OnStreng routes the dialog's answer to the upgrade or advance screen.
 */
using UnityEngine;

public	class GenuineItemRenderer : UIItemRenderer
{
	public UILabel lblName;
	
	public UISprite imgCheck;

	private UISprite mEffects;
	private UISpriteAnimation mEffect;

	private XmlZhenqi mGenuineValue;

	private UILabel mLblLevel;

	private UISprite mSprLv;

	protected override void Start ()
	{
		mEffects = UnityHelper.GetSprite(transform,"Effects");
		mEffect = mEffects.GetComponent<UISpriteAnimation>();
		mEffect.framesPerSecond = 9;

		mLblLevel = UnityHelper.GetLabel(transform, "Background/LV/Label");
		UIEventListener.Get(gameObject).onClick = OnShowGenuine;
		mSprLv = UnityHelper.GetSprite(transform, "Background/LV");
		mSprLv.width = 36;
		mSprLv.height = 36;
		base.Start();
	}
	
	/// <summary>
	/// item_type 0 with shop 0 gets upgrade and advance buttons, and shop 1 gets a close-only view.
	/// item_type 1 goes to the list owner as a "check" event; other combinations do nothing.
	/// </summary>
	private void OnShowGenuine(GameObject go)
	{
		GenuineValue value = (GenuineValue)mData;
		if (value.item_type == 0 && value.shop == 0)
		{
		  GenuineAlert.Show((GenuineValue)mData,OnStreng,"升級","關閉",true,"進階");
		}
		if (value.item_type == 0 && value.shop == 1)
		{
		GenuineAlert.Show((GenuineValue)mData,null,string.Empty,"關閉",false,string.Empty);
		}
		if (value.item_type == 1)
		{
			if (eventHandler != null)
				eventHandler("check", mData);
		}
		
 	}

	/// <summary>
	/// "yes" opens upgrading in mode 1 when upgrade_able is 1, and "more1" opens advancing in mode
	/// 2 when quality_up is above 0. Otherwise a message says the action is not available.
	/// </summary>
	private void OnStreng(string type,object data)
	{
	   if (type == "yes")
       {
          XmlZhenqi item = XmlModel.Get<XmlZhenqi>((mData as GenuineValue).item_id);
          if (item.upgrade_able == 1 )
          {
            GenuineStrengController.Show((GenuineValue)mData, null, 1);
          }
          else
          {
            LabelAlert.Show("該真氣無法升級", null);
          }
       }
       else if (type == "more" + 1)
       {
		XmlZhenqi o = XmlModel.Get<XmlZhenqi>((mData as GenuineValue).item_id);
          if (o.quality_up > 0)
          {
            GenuineStrengController.Show((GenuineValue)mData, null, 2);
          }
          else
          {
            LabelAlert.Show("該真氣無法進階", null);
          }
		}
	}
	
	protected override void CommitData ()
	{
		GenuineValue value = (GenuineValue)mData;

		mGenuineValue = XmlModel.Get<XmlZhenqi>(value.item_id);

		lblName.text = mGenuineValue.name;
		lblName.color = ColorConfig.GetColor(mGenuineValue.quality);
		lblName.MakePixelPerfect();
		
		mEffect.Pause();
		string path = AssetURI.GetUIEffectsPath(mGenuineValue.head_icon);
		UIAtlas icon = AssetManager.Load<UIAtlas>(path);
		mEffects.atlas = icon ;
		// The first frame is the icon prefix plus "_01", and the animation uses the same prefix
		// for the frames that follow.
		mEffects.spriteName = mGenuineValue.head_icon + "_01";
		mEffects.MakePixelPerfect();
		mEffect.namePrefix = mGenuineValue.head_icon;
		mEffect.Play();

		imgCheck.gameObject.SetActive(value.check);
		
		imgCheck.MakePixelPerfect();
		
		mLblLevel.text = value.level.ToString();

		mLblLevel.MakePixelPerfect();
	}
}
