/*
 * One VIP level row. Given an int level, it sets the label to V followed by the level. It then
 * builds one ASObject for each XmlVipDesc entry with a positive id, holding that entry's type and
 * the level's value from desc_num, and feeds them to a vertical list of
 * VipPrivilegeDescItemRenderer cells.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class VipPrivilegeItemRenderer : UIItemRenderer
{
    UIListLayoutVertical mGrid;
    ListCollection mGame;
    UILabel mLblVipLv;

    protected override void Start()
    {
        mGame = new ListCollection();
        mGrid = UnityHelper.Get<UIListLayoutVertical>(transform, "Pnl/Grid");
        mGrid.ItemRenderer = AssetManager.LoadAtModule("VipPrivilegeDescItemRenderer", "VipPrivilege");
        mLblVipLv = UnityHelper.GetLabel(transform, "VipLv");
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            int vipLv = (int)mData;
            mLblVipLv.text = "V" + vipLv;
            mLblVipLv.MakePixelPerfect();
            //根据VIP数据XML来判定提升特权项
            List<XmlVipDesc> xmlVipDescs = XmlModel.GetAll<XmlVipDesc>();
            mGame.Clear();
            // childrenCount uses the full table count, including entries with id 0 or below that
            // add no cell.
            mGrid.childrenCount = xmlVipDescs.Count;
            for (int i = 0; i < xmlVipDescs.Count; i++)
            {
                if (xmlVipDescs[i].id > 0)
                {
                    ASObject data = new ASObject();
                    string[] desc_num = xmlVipDescs[i].desc_num.Split(new char[] { ',' });
                    for (int j = 0; j < desc_num.Length; j++)
                    {
                        data["type"] = xmlVipDescs[i].type;
                        // desc_num is comma-separated and its first value belongs to level 4, e.g.
                        // level 6 reads index 2; a level below 4, or one past the end of the list,
                        // throws.
                        data["num"] = int.Parse(desc_num[vipLv- 4]);
                    }
                    mGame.Add(data);
                }
            }
            mGrid.DataProvider = mGame;
        }
    }
}
