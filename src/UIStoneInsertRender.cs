/*
 * Shows one stone row in the insert list. CommitData fills name, wash count, quality and icon from
 * the StoneValue and its XmlFushi row, and tags the row with a hero's name when the stone's suit
 * points to one. Each wash_add stat is written as coloured text. GetMaxString finds the stat's cap
 * in stat_max, and GetColorString grades value/cap into five colour bands. The Insert button
 * raises "DoInsertStone" with the stone.
 */
using UnityEngine;

public class UIStoneInsertRender : UIItemRenderer 
{
	private UILabel mName;
	private UILabel mLevel;
	private UILabel mQuality;
	private UILabel mAttribute1;
	private UILabel mAttribute2;
	private UIStoneIconRender mRender;
	private UILabel mInserted;
	
	private UIButton mInsert;
	
	private GlobalModel mGlobalModel;
	
	protected override void Start()
	{
		mName = UnityHelper.GetLabel(transform, "Name");
		mLevel = UnityHelper.GetLabel(transform, "Level/Label");
		mQuality = UnityHelper.GetLabel(transform, "Quality/Label");
		mInserted = UnityHelper.GetLabel(transform, "Inserted");
		mAttribute1 = UnityHelper.GetLabel(transform, "Attribute/Label1");
		mAttribute2 = UnityHelper.GetLabel(transform, "Attribute/Label2");
		mRender = UnityHelper.Get<UIStoneIconRender>(transform, "Item");
		mInsert = UnityHelper.GetButton(transform, "Insert");
		
		EventDelegate.Add(mInsert.onClick, OnClickInsert);
		
		mGlobalModel = ModelManager.GetModel<GlobalModel>();
		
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
			
			// Labels, button position and hero tag are reset on every commit so a row that showed
			// an equipped stone loses its tag and lowered button.
			mAttribute1.text = string.Empty;
			mAttribute2.text = string.Empty;
			mInsert.transform.localPosition = new Vector3(220, -95, 0);
			mInserted.gameObject.SetActive(false);
			// A positive suit is treated as a hero position; the tag and the lower button spot
			// (-110 instead of -95) apply only if that hero exists.
			if(vo.suit > 0)
			{
				HeroValue hero = mGlobalModel.GetHeroByHPos(vo.suit);
				if(hero != null)
				{
					mInserted.text = "@" + hero.hero_name;
					mInserted.gameObject.SetActive(true);
					mInsert.transform.localPosition = new Vector3(220, -110, 0);
				}
			}
			
			for(int i = 0; i < vo.wash_add.Length; i++)
			{
                XmlNumericBaseCell xmlNumeric = XmlModel.Get<XmlNumericBaseCell>(vo.wash_add[i].type);
				if(xmlNumeric == null) continue;
				
				// The first three stats go in the left label and the rest in the right; entries
				// within one label are separated by newlines.
				UILabel mAttri = i < 3 ? mAttribute1 : mAttribute2;
				if(mAttri.text != string.Empty)
				{
					mAttri.text += "\n";
				}
				
				// Stored value is scaled by cu; dividing gives the real stat, as in the package and
				// sell rows, e.g. 500 / 100 = 5.
				float value = vo.wash_add[i].value / vo.wash_add[i].cu;
				string maxStr = GetMaxString(vo.wash_add[i].type, xml.stat_max);
				// A cap written with "%" is a percentage, so the value is scaled by 100 before
				// grading, e.g. 0.08 against "10%" → 8 / 10.
				mAttri.text += GetColorString(maxStr.Contains("%") ? value * 100 : value, maxStr.Replace("%", string.Empty));
				// num_type 2 and 3 are shown as percentages: value × 100, with a "%" suffix added
				// below.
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
		// stat_max holds "type,cap" pairs joined by "|", e.g. "5,200|7,10%" with type 7 gives
		// "10%"; entries with fewer than two parts are skipped, and no match gives an empty
		// string.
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
		// A missing, unparsable or zero cap falls back to colour 2, which also avoids dividing by
		// zero.
		if(max == 0) 
		{
			return ColorConfig.GetColorStr(2);
		}
		// Bands by value/cap: under 0.25 → 2, under 0.5 → 3, under 0.75 → 4, under 1 → 5,
		// otherwise 6; e.g. 150 of 200 = 0.75 → 5.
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
	
	private void OnClickInsert()
	{
        if (eventHandler != null)
		{
			eventHandler("DoInsertStone", mData);
		}
	}
}
