/*
 * Builds the data and totals of the equipment collection view from the player's collection list,
 * and handles this screen's own buttons before falling back to the base panel. CreateData copies
 * the list and fills each entry's cost, buff text and type. It also adds the values of activated
 * entries into six stat slots, which feed HP to FDF and the label arrays, and it sizes the scroll
 * box for the entry count. Activation replies from EquipBuffModel reach OnActivateEquipResult,
 * which updates the entry and redraws.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Protocols
{
    /// <summary>
    /// Equipment collection panel of the equipment screen: the hero collection panel over the
    /// player's EquipCollect. list_attribute3 is "attrId,value" per level, list_attribute4 the cost
    /// ("?,12093,n|?,99901,silver"); an activated entry (2) adds value × level to the sums,
    /// BUFF_UP opens the level-up popup, and an activation (HeroBuffAlert) marks the entry activated.
    /// </summary>
    public class EquipBuffController : HeroBuffController
    {
        private EquipBuffModel mEquipBuffModel;

        protected override void Start()
        {
            mEquipBuffModel = ModelManager.GetModel<EquipBuffModel>();
            mEquipBuffModel.AddObserver("GetActivationEquipResule", OnActivateEquipResult);
            base.Start();
        }

        void OnDestroy()
        {
            if (mEquipBuffModel != null)
            {
                mEquipBuffModel.RemoveObserver("GetActivationEquipResule", OnActivateEquipResult);
                mEquipBuffModel = null;
            }
        }

        /// <summary>
        /// As the treasure collection does: the local entry is marked activated (2) at level 1 and the
        /// lineup's cached stats are cleared.
        /// </summary>
        private void OnActivateEquipResult(object data)
        {
            // data is the "item_id" that EquipBuffModel takes from the original request.
            CollectInfoVO collect = ModelManager.GetModel<GlobalModel>().GetEquipCollectByID((int)data);
            collect.activate = 2;
            collect.level = 1;
            HeroHelper.InvalidateLineupHeroAttrbuteCache();
            InvalidNow();
        }

        protected override void OnClickActive(string type, object data)
        {
            if (type == HeroBuffItemRenderer.BUFF_UP)
            {
                EquipBuffUpController.Show(data);
                return;
            }
            // An entry without an XmlDropSearch row for its item id does nothing here.
            if (type == "DropSearch")
            {
                XmlDropSearch drop = XmlModel.Get<XmlDropSearch>((data as CollectInfoVO).id);
                if (drop != null)
                {
                    ChartDropSearchController.Show(drop.id);
                }
                return;
            }
            base.OnClickActive(type, data);
        }

        protected override void CreateData()
        {
            GlobalModel model = ModelManager.GetModel<GlobalModel>();
            List<CollectInfoVO> list = new List<CollectInfoVO>(model.EquipCollect);
            // The position in this array is the slot: cell ids 1, 2, 6, 7, 32 and 34 fill HP, AT,
            // DF, MDF, FAT and FDF in that order.
            int[] ids = { 1, 2, 6, 7, 32, 34 };
            int[] sums = new int[6];
            mArrStr = new string[6];
            mArrStrNum = new string[6];
            mSumNum = list.Count;
            mValNum = 0;
            for (int i = 0; i < list.Count; i++)
            {
                CollectInfoVO data = list[i];
                XmlItemArm arm = XmlModel.Get<XmlItemArm>(data.id);
                string[] cost = arm.list_attribute4.Split('|');
                // With the cost "?,12093,3|?,99901,5000", need_num becomes 3 and sliver becomes
                // 5000; a cost with no '|' leaves both as they were.
                if (cost.Length > 1)
                {
                    data.need_num = int.Parse(cost[0].Split(',')[2]);
                    data.sliver = int.Parse(cost[1].Split(',')[2]);
                }
                string[] attr = arm.list_attribute3.Split(',');
                XmlNumericBaseCell cell = XmlModel.Get<XmlNumericBaseCell>(int.Parse(attr[0]));
                // A level below 1 counts as 1, so an entry that is not activated shows its level-1
                // value: attribute "2,15" gives +15 at level 0 and +45 at level 3.
                int level = Mathf.Max(data.level, 1);
                int value = int.Parse(attr[1]) * level;
                data.buff = cell.display + "+" + value;
                data.type = "item";
                // A stat outside the six ids gets slot -1, so it appears in the entry's buff text
                // but in no total or label.
                int slot = System.Array.IndexOf(ids, cell.id);
                if (slot >= 0)
                {
                    // Only slots used by some entry get a label; the others stay null.
                    mArrStr[slot] = cell.display_st + ": ";
                }
                if (data.activate == 2)
                {
                    // mValNum counts every activated entry, whether or not its stat has a slot.
                    mValNum++;
                    if (slot >= 0)
                    {
                        sums[slot] += value;
                    }
                }
            }
            HP = sums[0]; AT = sums[1]; DF = sums[2]; MDF = sums[3]; FAT = sums[4]; FDF = sums[5];
            for (int i = 0; i < 6; i++)
            {
                mArrStrNum[i] = "[00ff00]+" + sums[i];
            }
            // Five entries per row, 220 high each: 11 entries make 3 rows and a height of 660. The
            // box centre moves down by half of that height.
            mBox.size = new Vector2(640, Mathf.CeilToInt(mSumNum / 5f) * 220);
            mBox.center = new Vector2(0, -mBox.size.y / 2);
            mWidget.height = (int)mBox.size.y;
            mData = list;
            DirectValue have = model.GetDirectByID(12093);
            // 12093 is the same item as the first part of each cost; if the player holds none, 0
            // is shown.
            mLblHaveNum.text = "[01fd30]" + (have != null ? have.num : 0);
        }
    }
}
