using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Chest that lets the player pick one reward (item minor_type 7). Data is the DirectValue; the
/// choices are the item's use_box, "bid,id,num" groups joined by '|', shown as GoodsItemRenderers.
/// A tap selects one; Confirm opens the chest with the chosen index as inkey.
/// </summary>
public class BagSelectRewardWindowController : UIScriptBehaviour
{
    private UIGrid mGrid;
    private GameObject mSelect;
    private List<GameObject> mItems = new List<GameObject>();
    private int mIndex = -1;

    protected override void Start()
    {
        mGrid = UnityHelper.Get<UIGrid>(transform, "Window/Grid");
        mSelect = UnityHelper.GetObject(transform, "Window/Select");
        EventDelegate.Add(UnityHelper.GetButton(transform, "Window/Confirm").onClick, OnConfirm);
        EventDelegate.Add(UnityHelper.GetButton(transform, "Window/Close").onClick, Close);
        base.Start();
    }

    protected override void CommitData()
    {
        DirectValue value = mData as DirectValue;
        XmlItemDirect xml = value != null ? XmlModel.Get<XmlItemDirect>(value.item_id) : null;
        for (int i = 0; i < mItems.Count; i++)
        {
            Destroy(mItems[i]);
        }
        mItems.Clear();
        mIndex = -1;
        mSelect.SetActive(false);
        if (xml == null || string.IsNullOrEmpty(xml.use_box))
        {
            return;
        }
        GameObject asset = AssetManager.LoadAtControls("GoodsItemRenderer");
        string[] groups = xml.use_box.Split('|');
        for (int i = 0; i < groups.Length; i++)
        {
            string[] fields = groups[i].Split(',');
            ResourceValue reward = new ResourceValue();
            reward.bid = int.Parse(fields[0]);
            reward.id = int.Parse(fields[1]);
            reward.num = int.Parse(fields[2]);
            GameObject go = NGUITools.AddChild(mGrid.gameObject, asset);
            UIGoodsItemRenderer renderer = go.GetComponent<UIGoodsItemRenderer>();
            renderer.Data = reward.ToValueByBID();
            int index = i;
            renderer.eventHandler = delegate(string type, object data) { OnSelect(index); };
            mItems.Add(go);
        }
        mGrid.repositionNow = true;
    }

    private void OnSelect(int index)
    {
        mIndex = index;
        mSelect.SetActive(true);
        mSelect.transform.parent = mItems[index].transform;
        mSelect.transform.localPosition = Vector3.zero;
    }

    private void OnConfirm()
    {
        AudioManager.PlayButtonSound();
        if (mIndex < 0)
        {
            LabelAlert.Show("請選擇一個獎勵");
            return;
        }
        // The chosen reward goes to the server as its index in use_box.
        ModelManager.GetModel<BagModel>().DoUseDirect((mData as DirectValue).etid, 1, mIndex);
        Close();
    }

    private void Close()
    {
        mSelect.transform.parent = transform;
        gameObject.SetActive(false);
    }
}
