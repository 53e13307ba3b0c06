/*
 * Single shared popup that shows one formation's details. Show creates it from the module prefab
 * on first use and sets Data. CommitData fills the icon, name, type, description, sources and
 * attribute list from the XmlFormation entry for the value's fid, then springs the attribute panel
 * out and back. The close button destroys the object, while Hide also clears the static instance.
 */
using System;
using UnityEngine;

public class TacticsPopup : UIScriptBehaviour
{
	private UILabel mName;
	private UILabel mType;
	private UILabel mDescription;
	private UILabel mGetting;
	private UILabel mAttribute;
	private UITacticsIconRender mIconRender;
	private UIPanel mPanel;

	protected override void Start ()
	{
		GameObject info = UnityHelper.GetObject (transform, "Info");
		mName = UnityHelper.GetLabel (info, "Name");
		mType = UnityHelper.GetLabel (info, "Type");
		mDescription = UnityHelper.GetLabel (info, "Description");
		mAttribute = UnityHelper.GetLabel (info, "Attribute/Label");
		mGetting = UnityHelper.GetLabel (info, "Getting");
		mIconRender = UnityHelper.Get<UITacticsIconRender> (info, "IconRender");
		mPanel = UnityHelper.Get<UIPanel> (info, "Attribute");
		UIButton btn = UnityHelper.GetButton (transform, "Close");
		EventDelegate.Add (btn.onClick, OnClickClose);
		base.Start ();
	}

	protected override void CommitData ()
	{
		TacticsValue value = mData as TacticsValue;
		if (value != null) {
			XmlFormation xml = XmlModel.Get<XmlFormation> (value.fid);
			if (xml == null) {
				return;
			}
			mIconRender.Data = value;
			mName.text = xml.name;
			mName.color = ColorConfig.GetColor (xml.quality);
			mType.text = xml.formation_type;
			mDescription.text = xml.desc;
			// re_desc holds '|'-separated sources, shown one per line.
			mGetting.text = xml.re_desc.Replace ("|", "\n");

			// Places the type label 5 units to the right of the name's end and 5 units lower; a
			// name at x 10 with width 80 puts the type at x 95.
			Vector3 pos = mName.transform.localPosition;
			pos.x = pos.x + mName.width + 5;
			pos.y -= 5;
			mType.transform.localPosition = pos;

			string attrStr = string.Empty;
			// formation_att is a comma list of level:id pairs; entries that are malformed or
			// missing from XmlFormationAdd are skipped. Entries at or below the current level are
			// yellow and marked unlocked, the rest grey with their unlock level. For example,
			// "5:id" at level 3 reads "(5級解鎖) " followed by the info.
			string[] descs = xml.formation_att.Split (',');
			for (int i = 0; i < descs.Length; i++) {
				string[] temp = descs [i].Split (':');
				if (temp.Length < 2) {
					continue;
				}
				XmlFormationAdd add = XmlModel.Get<XmlFormationAdd> (temp [1]);
				if (add == null) {
					continue;
				}
				if (attrStr != string.Empty) {
					attrStr = attrStr + "\n";
				}
				string prefix = "[aaaaaa]";
				if (value.level >= int.Parse (temp [0])) {
					prefix = "[ffff00]";
				}
				attrStr = attrStr + ColorConfig.FormatText ((value.level >= int.Parse (temp [0]) ? "(已解鎖)" : "(" + temp [0] + "級解鎖) ") + add.info, prefix);
			}
			mAttribute.text = attrStr;
			TweenOut ();
		}
	}

	private void TweenOut ()
	{
		// Resets the panel to y -90 with zero clip offset and springs it down to -190. TweenIn
		// then springs it back to -90.
		var destination = new Vector3 (0, -190, 0);
		mPanel.transform.localPosition = new Vector3 (0, -90, 0);
		mPanel.clipOffset = Vector2.zero;
		var sp = SpringPanel.Begin (mPanel.gameObject, destination, 30);
		sp.onFinished = TweenIn;
	}

	private void TweenIn ()
	{
		SpringPanel.Begin (mPanel.gameObject, new Vector3 (0, -90, 0), 30);
	}

	private static TacticsPopup mInstance = null;

	public static void Show (TacticsValue value)
	{
		// An open instance is reused, so a second Show only replaces Data.
		if (mInstance == null) {
			GameObject prefab = AssetManager.LoadAtModule("TacticsPopup","Tactics");
			GameObject go = Instantiate (prefab) as GameObject;
			PopupManager.AddPopup (go);
			mInstance = go.GetComponent<TacticsPopup> ();
		}
		mInstance.Data = value;
	}

	private void OnClickClose ()
	{
		Destroy (gameObject);
	}

	public static void Hide ()
	{
		// Clears the static reference after closing, so the next Show builds a new popup.
		if (mInstance != null) {
			mInstance.OnClickClose ();
			mInstance = null;
		}
	}

}
