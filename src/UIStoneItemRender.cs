/*
 * Shows a selectable stone row with name, level, icon and a "Select" marker tied to the
 * StoneValue's isSelect flag. A click sends the renderer itself as "OnSelected", so the handler
 * can read or flip IsSelect.
 */
using UnityEngine;

public class UIStoneItemRender : UIItemRenderer 
{

	private UILabel mName;
	private UIStoneIconRender mRender;
	private UILabel mLevel;
	
	private GameObject mSelect;
	
	protected override void Start()
	{
		mName = UnityHelper.GetLabel(transform, "Name");
		mRender = UnityHelper.Get<UIStoneIconRender>(transform, "Item");
		mLevel = UnityHelper.GetLabel(transform, "Level");

		mSelect = UnityHelper.GetObject(transform, "Select");
		
		base.Start();
	}
	
	private void OnClick()
	{
        if (eventHandler != null)
		{
			eventHandler("OnSelected", this);
		}
	}
	
	protected override void CommitData()
	{
		StoneValue vo = mData as StoneValue;
		if(vo != null)
		{
			XmlFushi xml = XmlModel.Get<XmlFushi>(vo.item_id);
			if(xml == null) return;
			mRender.Data = vo;
			mName.text = xml.name;
			mName.color = ColorConfig.GetColor(xml.star);
			mLevel.text = "Lv." + vo.level;
			mSelect.SetActive(vo.isSelect);
		}
	}
	
	/// <summary>
	/// Requires Data to be a StoneValue. The flag is stored on the data, so the setter updates the
	/// marker immediately and CommitData reapplies it on redraw.
	/// </summary>
	public bool IsSelect
	{
		get
		{
			StoneValue vo = mData as StoneValue;
			return vo.isSelect;
		}
		
		set
		{
			StoneValue vo = mData as StoneValue;
			vo.isSelect = value;
			mSelect.SetActive(vo.isSelect);
		}
	}
}
