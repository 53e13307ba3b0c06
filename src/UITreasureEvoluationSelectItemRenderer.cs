/*
 * Draws one treasure entry with a checkbox in the selection popup. CommitData shows the treasure
 * through a goods renderer and sets the checkbox from the value's isSelected. A checkbox change
 * writes the new state back into that value and raises SELECT_REWARD, which the popup uses to
 * untick the other entries.
 */
using UnityEngine;

/// <summary>
/// 升级汇节点选择橙色宝物渲染
/// </summary>
public class UITreasureEvoluationSelectItemRenderer : UIItemRenderer
{
    UIGoodsItemRenderer mGoodsItemRenderer;
    UIToggle mCheckBox;
    UILabel mName;

    public bool isSelected;

    protected override void Start()
    {
        GameObject go = AssetManager.LoadAtModule("GoodsItemRenderer", "Controls");
        GameObject viewGo = Instantiate(go) as GameObject;
        viewGo.transform.parent = transform;
        viewGo.transform.localScale = Vector3.one;
        viewGo.transform.localPosition = Vector3.zero;
        mGoodsItemRenderer = viewGo.GetComponent<UIGoodsItemRenderer>();

        mName = UnityHelper.GetLabel(viewGo, "Name");
        // The goods renderer's name label is hidden in this row.
        mName.gameObject.SetActive(false);

        mCheckBox = UnityHelper.Get<UIToggle>(transform, "CheckBox");
        EventDelegate.Add(mCheckBox.onChange, OnChange);
        base.Start();
    }

    void OnChange()
    {
        TreasureEvoluationSelectItemValue vo = (TreasureEvoluationSelectItemValue)mData;
        if (vo != null)
        {
            // The toggle state is written into the shared value before the event, so the popup
            // reads the new isSelected when it handles SELECT_REWARD.
            vo.isSelected = mCheckBox.value;
        }
        if (eventHandler != null)
        {
            eventHandler(TreasureEvoluationEventType.SELECT_REWARD, mData);
        }
    }

    void OnClickItem(string type, object data)
    {
        if (type == "clickGoodsItem" && data != null)
        {
            UIGoodsItemRenderer.ShowItem(data);
        }
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            TreasureEvoluationSelectItemValue vo = (TreasureEvoluationSelectItemValue)mData;
            mGoodsItemRenderer.Data = vo.treasureValue;
            mGoodsItemRenderer.eventHandler = OnClickItem;
            mCheckBox.value = vo.isSelected;
        }
    }
}
