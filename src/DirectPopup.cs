using UnityEngine;

/// <summary>
/// Detail popup of an item (a DirectValue, a tactics fragment or a plain resource): the item tile,
/// drawn by the GoodsItemRenderer child, and the item's description for bag items. Confirm or a tap
/// on the backdrop closes it.
/// </summary>
public class DirectPopup : UIAutoCommitBehaviour
{
	private object mData;
	private UIGoodsItemRenderer mGoods;
	private UILabel mInfo;

	protected override void Start()
	{
		mGoods = UnityHelper.Get<UIGoodsItemRenderer>(transform, "Popup/GoodsItemRenderer");
		mInfo = UnityHelper.GetLabel(transform, "Popup/Info");
		EventDelegate.Add(UnityHelper.GetButton(transform, "Popup/Confirm").onClick, Close);
		base.Start();
	}

	protected override void CommitData()
	{
		mGoods.Data = mData;
		DirectValue direct = mData as DirectValue;
		XmlItemDirect xml = direct != null ? XmlModel.Get<XmlItemDirect>(direct.item_id) : null;
		mInfo.text = xml != null ? xml.info : string.Empty;
	}

	private void Close()
	{
		AudioManager.PlayButtonSound();
		PopupManager.RemovePopup(gameObject);
	}

	public static void Show(object data)
	{
		if (data == null)
		{
			return;
		}
		GameObject asset = AssetManager.LoadAtControls("DirectPopup");
		GameObject go = Instantiate(asset) as GameObject;
		DirectPopup popup = go.GetComponent<DirectPopup>();
		popup.mData = data;
		popup.InvalidNow();
		PopupManager.AddPopup(go, true, true, null, true);
	}
}
