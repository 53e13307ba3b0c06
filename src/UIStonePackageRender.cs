/*
 * Shows a stone in the player's bag, with the same stat layout as the insert row: name, wash
 * count, quality, icon, and each wash_add stat coloured by how close it is to its cap in stat_max.
 * When suit points to an existing hero, the row shows "@" plus the hero's name and hides Insert;
 * Refine is always shown. Insert and Refine raise "ShowInsert" and "ShowRefine" with the stone.
 */
using UnityEngine;

public class UIStonePackageRender : UIItemRenderer 
{
	private UILabel mName;
	private UILabel mLevel;
	private UILabel mQuality;
	private UILabel mAttribute1;
	private UILabel mAttribute2;
	private UIStoneIconRender mRender;
	private UILabel mInserted;
	
	private UIButton mInsert;
	private UIButton mRefine;
	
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
		mRefine = UnityHelper.GetButton(transform, "Refine");
		
		EventDelegate.Add(mInsert.onClick, OnClickInsert);
		EventDelegate.Add(mRefine.onClick, OnClickRefine);
		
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
			
			mAttribute1.text = string.Empty;
			mAttribute2.text = string.Empty;
			// Both are reset on each commit so the Insert button comes back when a stone that is
			// not on a hero is shown.
			mInserted.gameObject.SetActive(false);
			mInsert.gameObject.SetActive(true);
			if(vo.suit > 0)
			{
				HeroValue hero = mGlobalModel.GetHeroByHPos(vo.suit);
				if(hero != null)
				{
					mInserted.text = "@" + hero.hero_name;
					mInserted.gameObject.SetActive(true);
					mInsert.gameObject.SetActive(false);
				}
			}
			
			for(int i = 0; i < vo.wash_add.Length; i++)
			{
                XmlNumericBaseCell xmlNumeric = XmlModel.Get<XmlNumericBaseCell>(vo.wash_add[i].type);
				if(xmlNumeric == null) continue;
				
				// Entries 0–2 go to the left label, and entries from 3 onward go to the right.
				UILabel mAttri = i < 3 ? mAttribute1 : mAttribute2;
				if(mAttri.text != string.Empty)
				{
					mAttri.text += "\n";
				}
				
				float value = vo.wash_add[i].value / vo.wash_add[i].cu;
				string maxStr = GetMaxString(vo.wash_add[i].type, xml.stat_max);
				// Percentage caps compare value × 100 against the cap number with "%" removed.
				mAttri.text += GetColorString(maxStr.Contains("%") ? value * 100 : value, maxStr.Replace("%", string.Empty));
				// num_type 2 and 3 are fractions shown × 100, e.g. 0.12 → 12, with "%" appended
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
		// Splits "type,cap|type,cap" and returns the cap for a matching type; pairs with fewer
		// than two parts are skipped, and no match returns an empty string.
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
		// A zero or unparsable cap yields colour 2 and skips the division.
		if(max == 0) 
		{
			return ColorConfig.GetColorStr(2);
		}
		// E.g. 40 of 200 = 0.2 → colour 2; a value at or above the cap → 6.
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
			eventHandler("ShowInsert", mData);
		}
	}
	
	private void OnClickRefine()
	{
        if (eventHandler != null)
		{
			eventHandler("ShowRefine", mData);
		}
	}
}
