/*
 * Shows a dress's name, description and a row of action buttons. Show stores the dress, the flags
 * and the handler and calls InvalidNow; CommitData then fills the labels from the XmlDress row and
 * rebuilds the buttons, one PopupBtnItemRenderer per set flag, in the fixed order Replace,
 * Strengthen, Setdown, Back. A click closes the popup and then passes "Dress" plus the button
 * type, with the dress, to the handler. Back only closes it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Detail popup of a dress: name, description and action buttons chosen by bit flags (REPLACE,
/// STRENGTHEN, SETDOWN, BACK). The handler receives "DressReplace", "DressStrengthen" or
/// "DressSetdown" with the dress.
/// </summary>
public class DressPopup : UIAutoCommitBehaviour
{
	/// <summary>
	/// Each flag is its own bit, so flags combine with OR: REPLACE | BACK is 9 and shows the
	/// Replace and Back buttons.
	/// </summary>
	public const uint REPLACE = 1;
	public const uint STRENGTHEN = 2;
	public const uint SETDOWN = 4;
	public const uint BACK = 8;

	private EquipDressValue mData;
	private uint mFlags;
	private TypeEventHandler mHandler;
	private UILabel mName;
	private UILabel mInfo;
	private UIGrid mButtonGrid;
	/// <summary>
	/// These are the buttons made by the last commit. They are destroyed on the next commit so that
	/// repeated commits do not stack buttons.
	/// </summary>
	private List<GameObject> mButtons = new List<GameObject>();

	protected override void Start()
	{
		mName = UnityHelper.GetLabel(transform, "Popup/Name");
		mInfo = UnityHelper.GetLabel(transform, "Popup/Info");
		mButtonGrid = UnityHelper.Get<UIGrid>(transform, "Popup/Buttons");
		base.Start();
	}

	protected override void CommitData()
	{
		XmlDress xml = XmlModel.Get<XmlDress>(mData.item_id);
		// With no XmlDress row, the name and info keep their previous text, but the buttons are
		// still rebuilt.
		if (xml != null)
		{
			mName.color = ColorConfig.GetColor(xml.quality);
			mName.text = xml.name + " Lv." + mData.level;
			mInfo.text = xml.info;
		}
		for (int i = 0; i < mButtons.Count; i++)
		{
			Destroy(mButtons[i]);
		}
		mButtons.Clear();
		AddButton(REPLACE, "Replace");
		AddButton(STRENGTHEN, "Strengthen");
		AddButton(SETDOWN, "Setdown");
		AddButton(BACK, "Back");
		mButtonGrid.repositionNow = true;
	}

	private void AddButton(uint flag, string type)
	{
		// With flags 9, 9 & 2 is 0, so Strengthen is skipped, while 9 & 1 is 1, so Replace is
		// added.
		if ((mFlags & flag) == 0)
		{
			return;
		}
		ASObject data = new ASObject();
		// The type string travels in the button's data and comes back in OnClickButton, where it
		// forms the handler's event name.
		data["type"] = type;
		GameObject go = NGUITools.AddChild(mButtonGrid.gameObject, AssetManager.LoadAtControls("PopupBtnItemRenderer"));
		PopupBtnItemRendererController renderer = go.GetComponent<PopupBtnItemRendererController>();
		renderer.Data = data;
		renderer.eventHandler = OnClickButton;
		mButtons.Add(go);
	}

	private void OnClickButton(string type, object data)
	{
		string value = (string)((ASObject)data)["type"];
		// The handler and the dress are read before the popup is removed, so the call after
		// removal uses those values.
		TypeEventHandler handler = mHandler;
		EquipDressValue dress = mData;
		PopupManager.RemovePopup(gameObject);
		if (value != "Back" && handler != null)
		{
			// For example, "Strengthen" becomes "DressStrengthen".
			handler("Dress" + value, dress);
		}
	}

	public static void Show(EquipDressValue value, uint flags, TypeEventHandler handler)
	{
		// A null dress opens nothing, and no handler is ever called.
		if (value == null)
		{
			return;
		}
		GameObject asset = AssetManager.LoadAtControls("DressPopup");
		GameObject go = Instantiate(asset) as GameObject;
		DressPopup popup = go.GetComponent<DressPopup>();
		popup.mData = value;
		popup.mFlags = flags;
		popup.mHandler = handler;
		popup.InvalidNow();
		PopupManager.AddPopup(go, true, true, null, true);
	}
}
