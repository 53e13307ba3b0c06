/*
 * A single shared popup that chooses how many refine levels to add to one equipment, and works out
 * which of four materials, and how many of each, would pay for them. mNum holds the number of
 * extra levels, kept between 0 and 50 minus the current refine. Each button changes mNum and calls
 * InitMaterialByLevel, which recomputes the needed experience, fills each material's need
 * greedily, and lowers the target level while the owned materials fall short. Confirm sends the
 * needs as id:count|id:count to the handler given to Show and then closes the popup.
 */
using UnityEngine;
using System;

public class EquipSuccinctQuickPopup : UIAutoCommitBehaviour
{
    private UIGoodsItemRenderer mItem;
    private UILabel mLblName;
    private UILabel mLblLevel;
    private UILabel mLblExp;
    private UILabel mLblNum;

    private UIGrid mGridMaterial;
    private UIEquipSuccinctQuickMaterialItemRenderer[] mMaterials;

    private EquipValue mData;
    private TypeEventHandler mHandler;

    private GlobalModel mGlobalModel;
    /// <summary>
    /// Target number of extra levels. It starts at 1 and, on the shared instance, keeps its last
    /// value between Show calls.
    /// </summary>
    private int mNum = 1;

    /// <summary>
    /// Shared instance; Show creates and registers it only when this is null.
    /// </summary>
    private static EquipSuccinctQuickPopup mInstance = null;

    protected override void Start()
    {
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mItem = UnityHelper.Get<UIGoodsItemRenderer>(transform, "Item/GoodsItemRenderer");
        mLblName = UnityHelper.GetLabel(transform, "Item/Name");
        mLblLevel = UnityHelper.GetLabel(transform, "Item/Level");
        mLblExp = UnityHelper.GetLabel(transform, "Item/Exp");
        mLblNum = UnityHelper.GetLabel(transform, "Center/Input/Label");
        mGridMaterial = UnityHelper.Get<UIGrid>(transform, "Bottom/GridMaterial");
        mMaterials = mGridMaterial.GetComponentsInChildren<UIEquipSuccinctQuickMaterialItemRenderer>();
        // Seeds the same four material ids as the refine panel, with owned counts and zero need.
        // This assumes the grid already holds at least four item renderers.
        for (int i = 0; i < 4; i++)
        {
            EquipSuccinctQuickMaterialItemValue value = new EquipSuccinctQuickMaterialItemValue();
            value.item_id = 12061 + i;
            value.num = mGlobalModel.GetDirectByID(value.item_id) == null ? 0 : mGlobalModel.GetDirectByID(value.item_id).num;
            value.need = 0;
            mMaterials[i].Data = value;
        }
        EventDelegate.Add(UnityHelper.GetButton(transform, "Center/AddBtn").onClick, OnClickAddOne);
        EventDelegate.Add(UnityHelper.GetButton(transform, "Center/AddTenBtn").onClick, OnClickAddTen);
        EventDelegate.Add(UnityHelper.GetButton(transform, "Center/MinusBtn").onClick, OnClickReduceOne);
        EventDelegate.Add(UnityHelper.GetButton(transform, "Center/MinusTenBtn").onClick, OnClickReduceTen);
        EventDelegate.Add(UnityHelper.GetButton(transform, "Background/Close").onClick, OnClickClose);
        EventDelegate.Add(UnityHelper.GetButton(transform, "Bottom/Confirm").onClick, OnClickConfirm);
        EventDelegate.Add(UnityHelper.GetButton(transform, "Bottom/Cancel").onClick, OnClickClose);
        base.Start();
    }

    private void OnClickClose()
    {
        PopupManager.RemovePopup(gameObject, true);
    }

    private void OnClickConfirm()
    {
        // Without a handler, the confirm click does nothing and the popup stays open.
        if (mHandler != null)
        {
            string tempResult = string.Empty;
            for (int i = 0; i < mMaterials.Length; i++)
            {
                var item = mMaterials[i].Data as EquipSuccinctQuickMaterialItemValue;
                if (item.need > 0)
                {
                    // Only materials with a positive need are listed; when none have one, the
                    // result is an empty string.
                    tempResult += tempResult == string.Empty ? string.Concat(item.item_id, ":", item.need) : string.Concat("|", item.item_id, ":", item.need);
                }
            }
            mHandler("OnClickConfirm", tempResult);
            OnClickClose();
        }
    }

    private void OnClickAddOne()
    {
        mNum++;
        // Level 50 is the upper bound that every increase respects.
        if (mData.refine + mNum > 50)
        {
            mNum--;
        }
        else
        {
            InitMaterialByLevel(mData.refine + mNum);
        }
    }

    private void OnClickAddTen()
    {
        mNum += 10;
        if (mData.refine + mNum > 50)
        {
            mNum = 50 - mData.refine;
        }
        InitMaterialByLevel(mData.refine + mNum);
    }

    private void OnClickReduceOne()
    {
        mNum--;
        // This is true only when mNum went negative. mNum is restored to 0 and only the level and
        // count labels are refreshed, leaving the material needs as they were.
        if (mData.refine + mNum < mData.refine)
        {
            mNum++;
            mLblLevel.text = string.Concat("精煉等級: ", mData.refine, "->", mData.refine + mNum > mData.refine ? ColorConfig.GreenString + (mData.refine + mNum) : ColorConfig.WhiteString + (mData.refine + mNum));
            mLblNum.text = (mData.refine + mNum - mData.refine).ToString();
            mNum = int.Parse(mLblNum.text);
        }
        else
        {
            InitMaterialByLevel(mData.refine + mNum);
        }
    }

    private void OnClickReduceTen()
    {
        mNum -= 10;
        // Going below the current level clamps the count to zero extra levels.
        if (mData.refine + mNum < mData.refine)
        {
            mNum = 0;
        }
        InitMaterialByLevel(mData.refine + mNum);
    }

    protected override void CommitData()
    {
        mLblNum.text = mNum.ToString();
        mItem.Data = mData;
        XmlItemArm arm = XmlModel.Get<XmlItemArm>(mData.item_id);
        mLblName.text = ColorConfig.QulityStr[arm.quality] + arm.name;
        // Renders the target level from the stored count, clamped at 50.
        InitMaterialByLevel(Mathf.Min(mData.refine + int.Parse(mLblNum.text), 50));
        base.CommitData();
    }

    public static void Show(EquipValue data, TypeEventHandler handler = null)
    {
        if (mInstance == null)
        {
            GameObject instance = AssetManager.LoadAtModule("EquipSuccinctQuickPopup", "Equip");
            GameObject copy = GameObject.Instantiate(instance) as GameObject;
            PopupManager.AddPopup(copy, true, true, null);
            mInstance = copy.GetComponent<EquipSuccinctQuickPopup>();
        }

        // Data and handler are replaced on every call, even when the instance already exists.
        mInstance.mData = data;
        mInstance.mHandler = handler;
        mInstance.InvalidNow();
    }

    private void InitMaterialByLevel(int level)
    {
        mLblLevel.text = string.Concat("精煉等級: ", mData.refine, "->", level > mData.refine ? ColorConfig.GreenString + level : ColorConfig.WhiteString + level);
        int needExp = 0;

        XmlItemArm xmlArm = XmlModel.Get<XmlItemArm>(mData.item_id);
        string[] refineCost = xmlArm.refine_cost.Split('|');

        // Sums the cost of each level from the current refine up to the target, then subtracts the
        // experience already gained. With costs 100|200|300, refine 1, refine_exp 50 and target 3,
        // this gives 200 + 300 - 50 = 450. A target at or below the current refine needs nothing.
        for (int i = mData.refine; i < level; i++)
        {
            needExp += int.Parse(refineCost[i]);
        }

        if (level > mData.refine)
        {
            needExp = needExp - mData.refine_exp;
        }
        else
        {
            needExp = 0;
        }
        mLblExp.text = "所需經驗: " + needExp;

        // mNum is re-derived from the level actually used, so a lowered target also updates the
        // count.
        mLblNum.text = (level - mData.refine).ToString();
        mNum = int.Parse(mLblNum.text);

        for (int i = 0; i < mMaterials.Length; i++)
        {
            var item = mMaterials[i].Data as EquipSuccinctQuickMaterialItemValue;
            XmlArmRefineStone xmlStone = XmlModel.Get<XmlArmRefineStone>(item.item_id);
            // Greedy in array order: a material that can cover the remaining need supplies
            // ceil(need / exp) units, otherwise all owned units are used. With 450 needed, 5 owned
            // stones of exp 40 give 200 and leave 250; a next stone of exp 100 then takes 3.
            int tempNeed = (item.num * xmlStone.exp >= needExp ? Mathf.CeilToInt(needExp / (float)xmlStone.exp) : item.num);
            item.need = tempNeed;
            mMaterials[i].Data = item;
            needExp = needExp - (tempNeed * xmlStone.exp);
        }

        // If the materials still fall short, the target is lowered one level and recomputed. The
        // recursion stops at the current refine, where nothing is needed, and the alert appears
        // once for each level dropped.
        if (needExp > 0)
        {
            InitMaterialByLevel(level - 1);
            LabelAlert.Show("材料不足");
        }
    }
}
