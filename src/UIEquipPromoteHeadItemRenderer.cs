/*
 * Shows one entry of the equipment-promotion picker by hosting a GoodsItemRenderer prefab instance
 * as a child and feeding it the wrapped item. Start builds the child and hides its name label.
 * CommitData unwraps an EquipPromoteItemValue, shows level and refine for equipment or treasure,
 * and toggles the selection sprite from isSelected.
 */
using UnityEngine;

/// <summary>
/// 装备进阶英雄头像渲染器
/// </summary>
public class UIEquipPromoteHeadItemRenderer : UIItemRenderer
{
    private UIGoodsItemRenderer mItem;
    private UISprite mSprIsSelected;
    private GameObject mGoLevel;
    private UILabel mLblLevel;
    private UILabel mLblRefine;

    protected override void Start()
    {
        #region
        mSprIsSelected = UnityHelper.GetSprite(transform, "IsSelected");

        GameObject item = AssetManager.LoadAtControls("GoodsItemRenderer") as GameObject;
        GameObject newItem = Object.Instantiate(item) as GameObject;
        newItem.transform.parent = transform;
        newItem.transform.localPosition = Vector3.zero;
        newItem.transform.localScale = Vector3.one;
        mItem = newItem.GetComponent<UIGoodsItemRenderer>();
        // Copies the handler held at Start, so a handler assigned to this renderer later does not
        // reach the child.
        mItem.eventHandler = eventHandler;

        UILabel lblName = UnityHelper.GetLabel(mItem, "Name");
        lblName.gameObject.SetActive(false);

        mGoLevel = UnityHelper.GetObject(transform, "Level");
        mLblLevel = UnityHelper.GetLabel(mGoLevel, "Label");
        mLblRefine = UnityHelper.GetLabel(transform, "Refine");
        #endregion

        base.Start();
    }

    protected override void CommitData()
    {
        // Anything that is not an EquipPromoteItemValue goes straight to the child, with the
        // selection mark hidden.
        if (mData is EquipPromoteItemValue)
        {
            mItem.Data = (mData as EquipPromoteItemValue).equip;
            if (mItem.Data is EquipValue)
            {
                EquipValue value = mItem.Data as EquipValue;
                mGoLevel.gameObject.SetActive(true);
                // The refine label appears only when refine is above zero, although its text is
                // always set.
                mLblRefine.gameObject.SetActive(value.refine > 0);
                mLblLevel.text = value.level.ToString();
                mLblRefine.text = "+" + value.refine.ToString();
            }
            else if (mItem.Data is TreasureValue)
            {
                TreasureValue value = mItem.Data as TreasureValue;
                mGoLevel.gameObject.SetActive(true);
                mLblRefine.gameObject.SetActive(value.refine > 0);
                mLblLevel.text = value.level.ToString();
                mLblRefine.text = "+" + value.refine.ToString();
            }
            else
            {
                // For items that are neither equipment nor treasure, level and refine are hidden.
                mGoLevel.gameObject.SetActive(false);
                mLblRefine.gameObject.SetActive(false);
            }
            mSprIsSelected.gameObject.SetActive((mData as EquipPromoteItemValue).isSelected);
        }
        else
        {
            mItem.Data = mData;
            mSprIsSelected.gameObject.SetActive(false);
        }
        base.CommitData();
    }    
}
