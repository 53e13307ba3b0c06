/*
 * Drives a three-slot stone smelting screen: Start wires up the slots, labels and buttons, fetches
 * the shared StoneModel and subscribes to its forge results. Stones reach a slot either by hand,
 * through a list popup that records the clicked slot in mSelectIndex and reports back via
 * OnTypeEvent, or by OnClickAutoPut. Both routes go through PutStone, which fills the slot and
 * builds its attribute text. The chosen quality lives in mModel.ForgeQuality, and ChangeQuality
 * empties all slots whenever it changes or a forge succeeds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class StoneForgeController : UIScriptBehaviour
{
	/// <summary>
	/// Slot widgets; a slot counts as filled when its value is non-null, which the forge and
	/// filtering code checks.
	/// </summary>
	private UIStonePart mStone1;
	private UIStonePart mStone2;
	private UIStonePart mStone3;
	
	private UILabel mStoneAttribute1;
	private UILabel mStoneAttribute2;
	private UILabel mStoneAttribute3;
	
	private UILabel mQualityLabel;
	
	/// <summary>
	/// Both popups are created lazily on first use; the list popup is destroyed on close while the
	/// filter popup is kept and reused.
	/// </summary>
	private UIStoneFilterPopup mFilterPopup;
	private UIStoneListPopup mListPopup;
    private int mSelectIndex;	// 用於最後選擇的符石
	
	private StoneModel mModel;
	
	public StoneForgeController()
	{
	}

    /// <summary>
    /// mModel must be assigned before ChangeQuality(2) runs, because ChangeQuality writes
    /// mModel.ForgeQuality.
    /// </summary>
    protected override void Start()
    {
		GameObject stones = UnityHelper.GetObject(transform, "Stones");
		mStone1 = UnityHelper.Get<UIStonePart>(stones, "Stone1");
		mStone1.icon.alpha = 0.005f;
		mStone2 = UnityHelper.Get<UIStonePart>(stones, "Stone2");
		mStone2.icon.alpha = 0.005f;
		mStone3 = UnityHelper.Get<UIStonePart>(stones, "Stone3");
		mStone3.icon.alpha = 0.005f;
		
		UIEventListener.Get(mStone1.gameObject).onClick = OnClickStone;
		UIEventListener.Get(mStone2.gameObject).onClick = OnClickStone;
		UIEventListener.Get(mStone3.gameObject).onClick = OnClickStone;
		
		GameObject attributes = UnityHelper.GetObject(transform, "Attributes");
		mStoneAttribute1 = UnityHelper.GetLabel(attributes, "Label1");
		mStoneAttribute2 = UnityHelper.GetLabel(attributes, "Label2");
		mStoneAttribute3 = UnityHelper.GetLabel(attributes, "Label3");
		
		UIButton forge = UnityHelper.GetButton(transform, "Forge");
		UIButton multiForge = UnityHelper.GetButton(transform, "MultiForge");
		UIButton autoPut = UnityHelper.GetButton(transform, "AutoPut");
		UIButton quality = UnityHelper.GetButton(transform, "Quality");
		UIButton description = UnityHelper.GetButton(transform, "Description");
		
		mQualityLabel = UnityHelper.GetLabel(quality, "Label");
		
		EventDelegate.Add(forge.onClick, OnClickForge);
		EventDelegate.Add(multiForge.onClick, OnClickMultiForge);
		EventDelegate.Add(autoPut.onClick, OnClickAutoPut);
		EventDelegate.Add(quality.onClick, OnClickQuality);
		EventDelegate.Add(description.onClick, OnClickDescription);
		
		mModel = ModelManager.GetModel<StoneModel>();
		
		mModel.AddObserver("ForgeSucceed", OnForgeSucceed);
		mModel.AddObserver("MultiForgeSucceed", OnForgeSucceed);

		ChangeQuality(2);

        base.Start();
	}
	
    /// <summary>
    /// Removes exactly the two observers added in Start, so the model holds no callback to this
    /// destroyed object.
    /// </summary>
    private void OnDestroy()
    {
		if (mModel != null)
		{
			mModel.RemoveObserver("ForgeSucceed", OnForgeSucceed);
			mModel.RemoveObserver("MultiForgeSucceed", OnForgeSucceed);
            mModel = null;
		}
    }
	
	/// <summary>
	/// The popup is parented to this object's parent rather than to this object, and onTrigger and
	/// type are reassigned on every show.
	/// </summary>
	private void ShowListPopup(ListCollection data, int select)
	{
		if (mListPopup == null)
		{
			GameObject prefab = AssetManager.LoadAtModule("StoneListPopup", "Stone");
			GameObject go = NGUITools.AddChild(transform.parent.gameObject, prefab);
			mListPopup = go.GetComponent<UIStoneListPopup>();
		}
		
		mListPopup.gameObject.SetActive(true);
		mListPopup.onTrigger = OnTypeEvent;
		mListPopup.type = UIStoneListPopup.Type.Stone2;
		mListPopup.Data = data;
        // Stored for OnTypeEvent, which uses it to pick the slot the chosen stone goes into.
        mSelectIndex = select;
	}
	
	private void CloseListPopup()
	{
		if (mListPopup != null)
		{
			// Destroyed, so ShowListPopup instantiates a fresh popup next time and none pile up.
			UnityEngine.Object.Destroy(mListPopup.gameObject);
			mListPopup = null;
		}
	}

	/// <summary>
	/// Clears every slot and hides every attribute label before storing the new quality, so stones
	/// of the old quality never stay in a slot.
	/// </summary>
	private void ChangeQuality(int quality)
	{
		mStone1.icon.alpha = 0.005f;
		mStone1.value = null;
		
		mStone2.icon.alpha = 0.005f;
		mStone2.value = null;
		
		mStone3.icon.alpha = 0.005f;
		mStone3.value = null;
		
		mStoneAttribute1.gameObject.SetActive(false);
		mStoneAttribute2.gameObject.SetActive(false);
		mStoneAttribute3.gameObject.SetActive(false);

		mQualityLabel.text = GetQualityString(quality) + "▼";
		mQualityLabel.color = ColorConfig.GetColor(quality);

		mModel.ForgeQuality = quality;
	}

	/// <summary>
	/// Any quality outside 1 to 6 yields an empty string, which leaves only the arrow on the
	/// quality button.
	/// </summary>
	private string GetQualityString(int quality)
	{
		switch(quality)
		{
		case 1: return "一星符石";
		case 2: return "二星符石";
		case 3: return "三星符石";
		case 4: return "四星符石";
		case 5: return "五星符石";
		case 6: return "六星符石";
		default: return string.Empty;
		}
	}

	/// <summary>
	/// Picks a base offset by minor type, then shifts it for slots 2 and 3; for example type 2 in
	/// slot 2 gives (20+140, 182-244) = (160, -62). Types outside 1 to 6 start from zero.
	/// </summary>
	private Vector3 GetPosition(int type, int pos)
	{
		Vector3 ret = new Vector3();
		switch(type)
		{
		case 1:
			ret.x = 20f;
			ret.y = 172f;
			break;
		case 2:
			ret.x = 20f;
			ret.y = 182f;
			break;
		case 3:
			ret.x = 20f;
			ret.y = 160f;
			break;
		case 4:
			ret.x = 19f;
			ret.y = 170f;
			break;
		case 5:
			ret.x = 19f;
			ret.y = 160f;
			break;
		case 6:
			ret.x = 19f;
			ret.y = 182f;
			break;
		}
		if (pos == 2)
		{
			ret.x += 140f;
			ret.y -= 244f;
		}
		else if (pos == 3)
		{
			ret.x -= 140f;
			ret.y -= 244f;
		}
		return ret;
	}

	/// <summary>
	/// Handles both single and batch forge results, shows only the first returned stone, then
	/// resets the slots while keeping the current quality.
	/// </summary>
	private void OnForgeSucceed(object data)
	{
		List<StoneValue> list = data as List<StoneValue>;
		if (list.Count > 0)
		{
			StoneRewardPopup.Show(list[0]);
		}

		ChangeQuality(mModel.ForgeQuality);	// 符石吃光了 需恢复初始原	
	}

	/// <summary>
	/// Ignores a pick equal to the current quality, so the slots are not cleared for no change.
	/// </summary>
	private void OnFilterQuality(string type, object data)
	{
		int sq = (int)data;
		if (mModel.ForgeQuality != sq)
		{
			ChangeQuality(sq);
		}
	}
	
	private void OnTypeEvent(string type, object data)
	{
		if (type == "ClosePopup")
		{
            CloseListPopup();
			return;
		}
		
		if (type == "PutOnStone")
		{
			StoneValue stone = data as StoneValue;
			UIStonePart part;
			UILabel attribute;
            // Any index other than 1 or 2 falls through to slot 3.
            if (mSelectIndex == 1)
			{
				part = mStone1;
				attribute = mStoneAttribute1;
			}
            else if (mSelectIndex == 2)
			{
				part = mStone2;
				attribute = mStoneAttribute2;
			}
			else
			{
				part = mStone3;
				attribute = mStoneAttribute3;
			}
            PutStone(stone, part, attribute, mSelectIndex);

            return;
		}
	}

	/// <summary>
	/// Fills the slot, closes the list popup, then writes one line per wash_add entry that has a
	/// numeric table row; entries with no row are skipped.
	/// </summary>
	private void PutStone(StoneValue stone, UIStonePart part, UILabel attribute, int index)
	{
		XmlFushi xml = XmlModel.Get<XmlFushi>(stone.item_id);
		
		part.value = stone;
		part.icon.alpha = 1f;
		part.icon.spriteName = xml.head_icon;
		part.transform.localPosition = GetPosition(xml.minor_type, index);
		
		CloseListPopup();

		string str = string.Empty;
		for (int i = 0; i < stone.wash_add.Length; i++)
		{
			int type = stone.wash_add[i].type;
			// The shown value is value divided by cu, and it is this divided value that is
			// compared with the maximum.
			float value = stone.wash_add[i].value / stone.wash_add[i].cu;

			XmlNumericBaseCell form = XmlModel.Get<XmlNumericBaseCell>(type);
			if (form == null)
			{
				continue;
			}

			// Adds a newline only between entries, so the text has no leading blank line.
			if (str != string.Empty) str += "\n";
			string maxStr = GetMaxString(type, xml.stat_max);
			str += GetColorString(value, maxStr.Replace("%", string.Empty));
			// num_type 2 is shown times 100 and num_type 3 divided by 10, and both get a percent
			// sign; other types show the raw value.
			str += form.display_st + "+" + (form.num_type == 2f ? value * 100f : form.num_type == 3f ? value / 10f : value);
			if (form.num_type == 2f || form.num_type == 3f) str += "%";
			if (maxStr != string.Empty) str += " [00ff00](最大" + maxStr + ")[-]";
		}
		attribute.gameObject.SetActive(true);
		attribute.text = str;
		attribute.MakePixelPerfect();
		UISprite background = attribute.GetComponentInChildren<UISprite>();
		// Sizes the background sprite 20 units larger than the label after MakePixelPerfect has
		// set the label's size.
		background.width = attribute.width + 20;
		background.height = attribute.height + 20;
	}

	/// <summary>
	/// Expects entries like "type,max" joined by '|'; with "5,120|7,30%" and type 7 it returns
	/// "30%". Entries without a comma are skipped, and no match gives an empty string.
	/// </summary>
	private string GetMaxString(int type, string maxArgs)
	{
		string[] list = maxArgs.Split('|');
		for (int i = 0; i < list.Length; i++)
		{
			string[] str = list[i].Split(',');
			if (str.Length < 2)
			{
				continue;
			}
			
			int _type = int.Parse(str[0]);
			if (_type == type)
			{
				return str[1];
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Maps value/max into quarters, giving color levels 2 to 6; for example 90 of 120 gives 0.75,
	/// which is not below 0.75, so it gets level 5. A max that is zero or unparsable gives level 2.
	/// </summary>
	private string GetColorString(float value, string maxStr)
	{
		float max = 0f;
		float.TryParse(maxStr, out max);
		if (max == 0f)
		{
			return ColorConfig.GetColorStr(2);
		}
		
		float p = value / max;
		if (p < 0.25f)
		{
			return ColorConfig.GetColorStr(2);
		}
		if (p < 0.5f)
		{
			return ColorConfig.GetColorStr(3);
		}
		if (p < 0.75f)
		{
			return ColorConfig.GetColorStr(4);
		}
		if (p < 1f)
		{
			return ColorConfig.GetColorStr(5);
		}
		return ColorConfig.GetColorStr(6);
	}

	private void OnClickStone(GameObject go)
	{
		// The slot number comes from the object name, so "Stone2" gives 2.
		int select = int.Parse(go.name.Replace("Stone", string.Empty));
		StoneValue s1 = mStone1.value;
		StoneValue s2 = mStone2.value;
		StoneValue s3 = mStone3.value;

		// The etids of the stones already placed are passed so the list can exclude them.
		List<int> list = new List<int>();
		if (s1 != null) list.Add(s1.etid);
		if (s2 != null) list.Add(s2.etid);
		if (s3 != null) list.Add(s3.etid);

		ListCollection w = mModel.GetSmeltStones(list, mModel.ForgeQuality, 1);
		ShowListPopup(w, select);
	}

	private void OnClickForge()
	{
		if (mStone1.value == null || mStone2.value == null || mStone3.value == null)
		{
			LabelAlert.Show("請填滿3個需要熔鍊的符石", null);
			return;
		}

		// The smelt request is sent only from the effect callback, which reads the slot values at
		// the time the callback runs.
		SnatchTreasureComposeEffectController.Show(3, delegate(object e) {
		mModel.DoSmeltStone(mStone1.value.etid, mStone2.value.etid, mStone3.value.etid);
		},transform);
		GameObject tempgo = SnatchTreasureComposeEffectController.GetInstance(); 
		tempgo.transform.localPosition = new Vector3(0,20,0);
	}

	private void OnClickMultiForge()
	{
		Alert.Show("是否批量熔鍊背包中所有"+GetQualityString(mModel.ForgeQuality) +"？\n最多可熔鍊30個。", string.Empty, 
            3u, null,
			delegate(uint zDetail) 
			{
				// Only a reply code of 1 starts the batch smelt; any other reply does nothing.
				if (zDetail == 1u) 
				{
					mModel.DoMultiSmeltStone(mModel.ForgeQuality);
				} 
			});
	}

	/// <summary>
	/// Uses the slot values captured before any filling, so a slot emptied earlier is filled even
	/// if PutStone changes other slots along the way.
	/// </summary>
	private void OnClickAutoPut()
	{
		StoneValue s1 = mStone1.value;
		StoneValue s2 = mStone2.value;
		StoneValue s3 = mStone3.value;
		
		List<int> list = new List<int>();
		if (s1 != null) list.Add(s1.etid);
		if (s2 != null) list.Add(s2.etid);
		if (s3 != null) list.Add(s3.etid);
		
		ListCollection w = mModel.GetSmeltStones(list, mModel.ForgeQuality, 0);
		if(w.Count == 0)
		{
			LabelAlert.Show("沒有可熔鍊的符石!", null);
		    return;
		}

		if (w.Count > 0 && s1 == null)
		{
			// Takes stones from the end of the list and removes each one once placed, so no stone
			// goes into two slots and the list may run out before all slots are full.
			int lastIndex = w.Count - 1;
			StoneValue sv = w[lastIndex] as StoneValue;
			PutStone(sv, mStone1, mStoneAttribute1, 1);
			w.RemoveAt(lastIndex);
		}
		
		if (w.Count > 0 && s2 == null)
		{
			int lastIndex = w.Count - 1;
			StoneValue sv = w[lastIndex] as StoneValue;
			PutStone(sv, mStone2, mStoneAttribute2, 2);
			w.RemoveAt(lastIndex);
		}
		
		if (w.Count > 0 && s3 == null)
		{
			int lastIndex = w.Count - 1;
			StoneValue sv = w[lastIndex] as StoneValue;
			PutStone(sv, mStone3, mStoneAttribute3, 3);
			w.RemoveAt(lastIndex);
		}
	}
	
	private void OnClickQuality()
	{
		if (mFilterPopup == null)
		{
			GameObject go = AssetManager.LoadAtModule("StoneQuality2Popup", "Stone");
			GameObject child = NGUITools.AddChild(gameObject, go);
			mFilterPopup = child.GetComponent<UIStoneFilterPopup>();
			mFilterPopup.onTrigger = OnFilterQuality;
		}
		// The popup's data is offset by two, so quality 2 is passed as 0.
		mFilterPopup.Data = mModel.ForgeQuality - 2;
		mFilterPopup.gameObject.SetActive(true);

	}
	
	private void OnClickDescription()
	{
		string str = "1.放入3個同品質符石可熔鍊出1個更高品質符石。\n2.符石最高等級為6級，6級符石熔鍊最多獲得6級符石。但6級符石熔鍊後的新符石屬性條數最少為2條，材料符石屬性條數越多熔鍊後更容易獲得更多的屬性條數。";
		ExplainPopup.Show(str);
	}
	
	/// <summary>
	/// Does nothing before Start has fetched the model; after that it empties the slots at the
	/// current quality.
	/// </summary>
	public void CheckDefault()
	{
		if (mModel != null)
		{
			ChangeQuality(mModel.ForgeQuality);
		}
	}
}
