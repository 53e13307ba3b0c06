using UnityEngine;

/// <summary>
/// Detail of a crystal: the crystal tile (GoodsItemRenderer child) and its description. Opened from
/// a filled slot (readOnly false) it also offers "Replace", which raises "SHOW_LIST_POPUP" with the
/// crystal so another one can be chosen; opened from a bag tile it only shows.
/// </summary>
public class TreasureStonePopup : UIAutoCommitBehaviour
{
    private TreasureStoneValue mData;
    private bool mReadOnly;
    private TypeEventHandler mHandler;

    protected override void Start()
    {
        UIButton replace = UnityHelper.GetButton(transform, "Popup/Replace");
        replace.gameObject.SetActive(!mReadOnly);
        EventDelegate.Add(replace.onClick, OnReplace);
        EventDelegate.Add(UnityHelper.GetButton(transform, "Popup/Close").onClick, Close);
        base.Start();
    }

    protected override void CommitData()
    {
        UnityHelper.Get<UIGoodsItemRenderer>(transform, "Popup/GoodsItemRenderer").Data = mData;
        XmlItemDirect xml = XmlModel.Get<XmlItemDirect>(mData.item_id);
        UnityHelper.GetLabel(transform, "Popup/Info").text = xml != null ? xml.info : string.Empty;
    }

    private void OnReplace()
    {
        AudioManager.PlayButtonSound();
        TypeEventHandler handler = mHandler;
        Close();
        if (handler != null)
        {
            handler("SHOW_LIST_POPUP", mData);
        }
    }

    private void Close()
    {
        PopupManager.RemovePopup(gameObject);
    }

    public static void Show(TreasureStoneValue value, bool readOnly, TypeEventHandler handler = null)
    {
        GameObject asset = AssetManager.LoadAtModule("TreasureStonePopup", "TreasureStone");
        GameObject go = Instantiate(asset) as GameObject;
        TreasureStonePopup popup = go.GetComponent<TreasureStonePopup>();
        popup.mData = value;
        popup.mReadOnly = readOnly;
        popup.mHandler = handler;
        popup.InvalidNow();
        PopupManager.AddPopup(go, true, true, null, true);
    }
}
