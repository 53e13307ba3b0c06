using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Offers to open crystal packs just won: the packs (DirectValue) are shown under the title;
/// "Open" closes the popup and hands the list to the handler as "OPEN", "Close" only closes.
/// </summary>
public class TreasureStoneRewardPopup : UIAutoCommitBehaviour
{
    private ArrayList mList;
    private string mTitle;
    private TypeEventHandler mHandler;

    protected override void Start()
    {
        EventDelegate.Add(UnityHelper.GetButton(transform, "Popup/Open").onClick, OnOpen);
        EventDelegate.Add(UnityHelper.GetButton(transform, "Popup/Close").onClick, Close);
        base.Start();
    }

    protected override void CommitData()
    {
        UnityHelper.GetLabel(transform, "Popup/Title").text = mTitle;
        UIGrid grid = UnityHelper.Get<UIGrid>(transform, "Popup/Grid");
        GameObject asset = AssetManager.LoadAtControls("GoodsItemRenderer");
        for (int i = 0; i < mList.Count; i++)
        {
            NGUITools.AddChild(grid.gameObject, asset).GetComponent<UIGoodsItemRenderer>().Data = mList[i];
        }
        grid.repositionNow = true;
    }

    private void OnOpen()
    {
        AudioManager.PlayButtonSound();
        Close();
        if (mHandler != null)
        {
            mHandler("OPEN", mList);
        }
    }

    private void Close()
    {
        PopupManager.RemovePopup(gameObject);
    }

    /// <summary>
    /// The won resources are turned into bag values (packs come back as DirectValue).
    /// </summary>
    public static void Show(List<ResourceValue> rewards, TypeEventHandler handler, string title)
    {
        ArrayList list = new ArrayList();
        for (int i = 0; i < rewards.Count; i++)
        {
            list.Add(rewards[i].ToValue());
        }
        GameObject asset = AssetManager.LoadAtModule("TreasureStoneRewardPopup", "TreasureStone");
        GameObject go = Instantiate(asset) as GameObject;
        TreasureStoneRewardPopup popup = go.GetComponent<TreasureStoneRewardPopup>();
        popup.mList = list;
        popup.mTitle = title;
        popup.mHandler = handler;
        popup.InvalidNow();
        PopupManager.AddPopup(go, true, true);
    }
}
