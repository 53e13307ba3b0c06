/*
 * Shows a stone in the sell list with a checkbox; its data is a StoneCheckValue that wraps the
 * stone and its isSelected flag. CommitData fills name, wash count, quality, price and icon, sets
 * the checkbox from isSelected, and colours each wash_add stat against its cap as the other stone
 * rows do. Toggling the checkbox copies its value back into isSelected and then raises "Change"
 * with the data.
 */
using UnityEngine;

public class UIStoneSellRender : UIItemRenderer 
{
	private UILabel mName;
	private UILabel mLevel;
	private UILabel mQuality;
	private UILabel mAttribute1;
	private UILabel mAttribute2;
	private UIStoneIconRender mRender;
	private UILabel mPrice;
	
	private UIToggle mCheckBox;
	
	protected override void Start()
	{
		mName = UnityHelper.GetLabel(transform, "Name");
		mLevel = UnityHelper.GetLabel(transform, "Level/Label");
		mQuality = UnityHelper.GetLabel(transform, "Quality/Label");
		mAttribute1 = UnityHelper.GetLabel(transform, "Attribute/Label1");
		mAttribute2 = UnityHelper.GetLabel(transform, "Attribute/Label2");
		mPrice = UnityHelper.GetLabel(transform, "Price");
		mRender = UnityHelper.Get<UIStoneIconRender>(transform, "Item");
		mCheckBox = UnityHelper.Get<UIToggle>(transform, "CheckBox");
		EventDelegate.Add(mCheckBox.onChange, OnChange);
		
		base.Start();
	}
	
	protected override void CommitData()
	{
		StoneCheckValue vo = mData as StoneCheckValue;
		if (vo != null)
		{
            XmlFushi xml = XmlModel.Get<XmlFushi>(vo.stone.item_id);
			if(xml == null) return;
			mRender.Data = vo.stone;
			mName.text = xml.name;
			mName.color = ColorConfig.GetColor(xml.quality);
			mLevel.text = "+" + vo.stone.wash_add.Length;
			mQuality.text = xml.quality.ToString();
			// The price shown is the unit sell_num from the XmlFushi row.
			mPrice.text = xml.sell_num.ToString();
			
			// The checkbox follows the stored flag, so a selection survives a redraw.
			mCheckBox.value = vo.isSelected;
			
			mAttribute1.text = string.Empty;
			mAttribute2.text = string.Empty;
			for(int i = 0; i < vo.stone.wash_add.Length; i++)
			{
                XmlNumericBaseCell xmlNumeric = XmlModel.Get<XmlNumericBaseCell>(vo.stone.wash_add[i].type);
				if(xmlNumeric == null) continue;
				
				UILabel mAttri = i < 3 ? mAttribute1 : mAttribute2;
				if(mAttri.text != string.Empty)
				{
					mAttri.text += "\n";
				}
				
				float value = vo.stone.wash_add[i].value / vo.stone.wash_add[i].cu;
				string maxStr = GetMaxString(vo.stone.wash_add[i].type, xml.stat_max);
				// Percentage caps are compared against value × 100 with "%" removed from the cap.
				mAttri.text += GetColorString(maxStr.Contains("%") ? value * 100 : value, maxStr.Replace("%", string.Empty));
				mAttri.text += xmlNumeric.display + ": +" +
					(xmlNumeric.num_type == 2 ? value * 100 : xmlNumeric.num_type == 3 ? value * 100 : value);
				if(xmlNumeric.num_type == 2 || xmlNumeric.num_type == 3)
				{
					mAttri.text += "%";
				}
			}
		}
	}
		
	private string GetMaxString(int type, string maxArgs)
	{
		// Returns the cap paired with type in "type,cap|type,cap", skipping malformed pairs; with
		// no match it returns an empty string.
		string[] args = maxArgs.Split('|');
		for(int i = 0; i < args.Length; i++)
		{
			string[] numerics = args[i].Split(',');
			if(numerics.Length < 2) continue;
			int id = int.Parse(numerics[0]);
			if(id == type) return numerics[1];
		}
		return string.Empty;
	}
	
	private string GetColorString(float value, string maxStr)
	{
		float max = 0;
		float.TryParse(maxStr, out max);
		// A zero or unparsable cap falls back to colour 2 before any division.
		if(max == 0) 
		{
			return ColorConfig.GetColorStr(2);
		}
		
		float percent = value / max;
		if(percent < 0.25f)
		{
			return ColorConfig.GetColorStr(2);
		}
		else if(percent < 0.5f)
		{
			return ColorConfig.GetColorStr(3);
		}
		else if(percent < 0.75f)
		{
			return ColorConfig.GetColorStr(4);
		}
		else if(percent < 1)
		{
			return ColorConfig.GetColorStr(5);
		}
		return ColorConfig.GetColorStr(6);
	}
	
	private void OnChange()
	{
		StoneCheckValue vo = (StoneCheckValue)mData;
		if (vo != null)
		{
			// The flag is written before the event so the handler sees the new selection state.
			vo.isSelected = mCheckBox.value;
		}
		
        if (eventHandler != null)
		{
			eventHandler("Change", mData);
		}
	}
}
