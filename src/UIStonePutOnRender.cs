/*
 * Shows a stone that can be put on. CommitData fills name, wash count, quality and icon from the
 * StoneValue and its XmlFushi row, and lists each wash_add stat as plain "display: +value" text,
 * without the cap colouring used by other stone rows. The Insert button raises "PutOnStone" with
 * the stone.
 */
using UnityEngine;

public class UIStonePutOnRender : UIItemRenderer 
{
	
	private UILabel mName;
	private UILabel mLevel;
	private UILabel mQuality;
	private UILabel mAttribute1;
	private UILabel mAttribute2;
	private UIStoneIconRender mRender;
	
	private UIButton mInsert;
	
	protected override void Start()
	{
		mName = UnityHelper.GetLabel(transform, "Name");
		mLevel = UnityHelper.GetLabel(transform, "Level/Label");
		mQuality = UnityHelper.GetLabel(transform, "Quality/Label");
		mAttribute1 = UnityHelper.GetLabel(transform, "Attribute/Label1");
		mAttribute2 = UnityHelper.GetLabel(transform, "Attribute/Label2");
		mRender = UnityHelper.Get<UIStoneIconRender>(transform, "Item");
		mInsert = UnityHelper.GetButton(transform, "Insert");
		
		EventDelegate.Add(mInsert.onClick, OnClickInsert);
		
		base.Start();
	}
	
	protected override void CommitData()
	{
		StoneValue vo = mData as StoneValue;
		if (vo != null)
		{
            XmlFushi xml = XmlModel.Get<XmlFushi>(vo.item_id);
			if(xml == null) return;
			mRender.Data = vo;
			mName.text = xml.name;
			mName.color = ColorConfig.GetColor(xml.quality);
			mLevel.text = "+" + vo.wash_add.Length;
			mQuality.text = xml.quality.ToString();
			
			// Cleared first because the stats below are appended to these labels.
			mAttribute1.text = string.Empty;
			mAttribute2.text = string.Empty;
			for(int i = 0; i < vo.wash_add.Length; i++)
			{
                XmlNumericBaseCell xmlNumeric = XmlModel.Get<XmlNumericBaseCell>(vo.wash_add[i].type);
				if(xmlNumeric == null) continue;
				
				// The first three stats fill the left label and the rest fill the right.
				UILabel mAttri = i < 3 ? mAttribute1 : mAttribute2;
				if(mAttri.text != string.Empty)
				{
					mAttri.text += "\n";
				}
				float value = vo.wash_add[i].value / vo.wash_add[i].cu;
				// num_type 2 and 3 are fractions shown × 100 with a "%" suffix, e.g. 0.12 → 12%.
				mAttri.text += xmlNumeric.display + ": +" +
					(xmlNumeric.num_type == 2 ? value*100 : xmlNumeric.num_type == 3 ? value *100 : value);
				if(xmlNumeric.num_type == 2 || xmlNumeric.num_type == 3)
				{
					mAttri.text += "%";
				}
			}
		}
	}
		
	private void OnClickInsert()
	{
        if (eventHandler != null)
		{
			eventHandler("PutOnStone", mData);
		}
	}
}
