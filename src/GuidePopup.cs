/*
 * Shows one open-condition record with an icon, a description and a Goto button. Setting Data
 * activates the object, stores the record and calls InvalidNow; CommitData then fills the widgets
 * from that record.
 */
using UnityEngine;

public class GuidePopup : UIAutoCommitBehaviour
{
	private UISprite mIcon;
	private UILabel mDescription;
	private UIButton mGoto;
	private GameObject mCircle;

	private XmlOpenConditions mData;
	public VoidEventHandler onClose;

	protected override void Start()
	{
		mIcon = UnityHelper.GetSprite(transform, "Icon");
		mDescription = UnityHelper.GetLabel(transform, "Description");
		mGoto = UnityHelper.GetButton(transform, "Goto");
		mCircle = UnityHelper.GetObject(mIcon, "Sprite");

		EventDelegate.Add(mGoto.onClick, onGoto);
		base.Start();
	}

	protected override void CommitData()
	{
		if (mData != null) {
			mIcon.spriteName = mData.id;
			mIcon.MakePixelPerfect();
			// Literal backslash-n pairs in the description become line breaks, and the text is
			// prefixed with an NGUI yellow colour tag.
			mDescription.text = "[ffff00]" + mData.point_out_desc.Replace("\\n", "\n");
			mCircle.SetActive(mData.id.IndexOf("ActivityDungeon") == -1);
		}
	}

	private void onGoto()
	{
		if (mData != null) {
			// OnClose runs first, so the onClose handler fires before the module switch.
			OnClose();
			ModuleManager.Hide();
			ModuleManager.Show("Main");

			// Children of City's parent that have an XmlGuideClean entry are kept and are
			// deactivated only when type is 2. Children without an entry are destroyed.
			foreach (Transform child in ModuleManager.City.transform.parent) {
				XmlGuideClean clean = XmlModel.Get<XmlGuideClean>(child.gameObject.name);
				if (clean != null) {
					if (clean.type == 2) {
						child.gameObject.SetActive(false);
					}
				} else {
					Destroy(child.gameObject);
				}
			}
		}
	}

	private void OnClose()
	{
		if (onClose != null) {
			onClose();
		}
		gameObject.SetActive(false);
	}

	public XmlOpenConditions Data
	{
		set {
			gameObject.SetActive(true);
			mData = value;
			InvalidNow();
		}
	}
}
