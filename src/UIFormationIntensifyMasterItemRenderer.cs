/*
 * Draws one equipment or treasure row, with name, progress bar and an embedded goods icon, for the
 * intensify-master view. Start builds the child references and instantiates a goods item renderer
 * under this object. CommitData then sends EquipValue and TreasureValue data to separate methods.
 * openType chooses which counter fills the bar: level for strength, refine for refine. Both
 * counters are divided by maxLevel.
 */
using UnityEngine;
using System;

public class UIFormationIntensifyMasterItemRenderer : UIItemRenderer
{
    #region mono

    private UILabel mName;
    private UILabel mProgressLabel;
    private UIProgressBar mProgressBar;
    private UIGoodsItemRenderer mItemRenderer;

    /// <summary>
    /// This is the denominator for every progress value. It must be positive, because a zero makes
    /// the float division produce Infinity or NaN instead of throwing.
    /// </summary>
    public int maxLevel;
    /// <summary>
    /// This is read once in Start, so it must be assigned before Start runs. Reassigning it later
    /// does not reach the listener.
    /// </summary>
    public UIEventListener.VoidDelegate onClickLevel;

    public IntensifyMasterType openType;  

    protected override void Start()
    {
        mName = UnityHelper.Get<UILabel>(transform, "Name");
        mProgressLabel = UnityHelper.GetLabel(transform, "Progress/Label");
        mProgressBar = UnityHelper.Get<UIProgressBar>(transform, "Progress/ProgressBar");
        GameObject bagObj = AssetManager.LoadAtModule("GoodsItemRenderer", "Controls");
        GameObject obj = Instantiate(bagObj) as GameObject;
        obj.transform.parent = transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = Vector3.zero;
        // The goods renderer is used only as the icon. Its name label is hidden because mName
        // shows the name, and its collider is disabled so clicks reach this row's own listener.
        mItemRenderer = obj.GetComponent<UIGoodsItemRenderer>();
        mItemRenderer.eventHandler = OnClickItem;

        UILabel mlb_Name = UnityHelper.GetLabel(obj, "Name");
        mlb_Name.gameObject.SetActive(false);

        BoxCollider mCollider = obj.GetComponent<BoxCollider>();
        mCollider.enabled = false;

        UIEventListener.Get(gameObject).onClick = onClickLevel;
        base.Start();
    }

    private void OnClickItem(string type, object data)
    {
        if (type == "clickGoodsItem" && data != null)
        {
        }
    }
    #endregion

    protected override void CommitData()
    {
        // Data that is neither EquipValue nor TreasureValue is ignored and leaves the row
        // unchanged.
        if (mData != null)
        {
            if (mData is EquipValue)
            {
                CommitEquip();
            }
            else if (mData is TreasureValue)
            {
                CommitTreasure();
            }
        }
    }

    private void CommitEquip()
    {
        EquipValue value = (EquipValue)mData;

        if (value != null)
        {
            // The icon receives the data before the config lookup. If the item id has no config,
            // only the icon is updated, and the name and progress keep their previous values.
            mItemRenderer.Data = value;
            XmlItemArm item = XmlModel.Get<XmlItemArm>(value.item_id);
            if (null == item)
            {
                return;
            }

            mName.text = ColorConfig.QulityStr[item.quality] + item.name;

            if (openType == IntensifyMasterType.EquipStrength)
            {
                // The float casts avoid integer division. For example, level 30 with maxLevel 60
                // gives 0.5 and the label "30/60". If openType matches neither equipment type, the
                // bar is left untouched.
                mProgressBar.value = (float)value.level / (float)maxLevel;
                mProgressLabel.text = value.level + "/" + maxLevel;
            }

            if (openType == IntensifyMasterType.EquipRefine )
            {
                mProgressBar.value = (float)value.refine / (float)maxLevel;
                mProgressLabel.text = value.refine + "/" + maxLevel;
            }
        }
    }

    private void CommitTreasure()
    {
        TreasureValue value = (TreasureValue)mData;

        if (value != null)
        {
            mItemRenderer.Data = value;
            XmlItemTreasure item = XmlModel.Get<XmlItemTreasure>(value.item_id);
            if (null == item)
            {
                return;
            }

            mName.text = ColorConfig.QulityStr[item.quality] + item.name;

            // Only the two treasure types update progress. Equipment open types leave the bar as
            // it was for treasure data.
            if (openType == IntensifyMasterType.TreasureStrength)
            {
                mProgressBar.value = (float)value.level / (float)maxLevel;
                mProgressLabel.text = value.level + "/" + maxLevel;
            }
            else if (openType == IntensifyMasterType.TreasureRefine)
            {
                mProgressBar.value = (float)value.refine / (float)maxLevel;
                mProgressLabel.text = value.refine + "/" + maxLevel;
            }
        }
    }
}
