/*
 * Draws one exchange row: up to three costs from the config, then the reward, laid out in a
 * one-cost or two-cost group. type counts the costs and picks the group and the icon slots. The
 * button forwards "OnGetReward" while ged, the remaining count, is above zero.
 */
using UnityEngine;

public class UIGodWishingExchangeItemRenderer : UIItemRenderer
{
    #region 注册变量声明
    GameObject mGoType1;
    GameObject mGoType2;
    UIGoodsItemRenderer[] mItems;
    UIButton mBtnControl = null;
    UILabel mLblControl = null;
    UILabel mLblTimes = null;
    #endregion


    protected override void Start()
    {
        mGoType1 = UnityHelper.GetObject(this.transform, "Type1");
        mGoType2 = UnityHelper.GetObject(this.transform, "Type2");
        // Slots are taken in the order GetComponentsInChildren returns them. Slots 0 and 1 serve
        // Type1 and slots 2 to 4 serve Type2, so the prefab's child order has to match.
        mItems = this.gameObject.GetComponentsInChildren<UIGoodsItemRenderer>();
        for (int i = 0; i < mItems.Length; i++)
        {
            mItems[i].eventHandler = Handler;
        }

        mBtnControl = UnityHelper.GetButton(this.transform, "Control");
        mLblControl = UnityHelper.GetLabel(mBtnControl, "Label");
        mLblTimes = UnityHelper.GetLabel(this.transform, "Times");
        EventDelegate.Add(mBtnControl.onClick, OnClickControl);
        base.Start();
    }

    protected override void CommitData()
    {
        GodWisherListTwoValue val = mData as GodWisherListTwoValue;
        XmlGodWishReplace xmldata = XmlModel.Get<XmlGodWishReplace>(val.id);

        var cellData = new System.Collections.Generic.List<ResourceValue>();
        int type = 0;

        // Costs are appended in order: need_num as "bid,id,num" when it is not empty, then need_sx
        // and need_xyl as fixed item ids with their counts, and the reward last.
        if(xmldata.need_num != string.Empty)
        {
            ResourceValue resVal = new ResourceValue();
            var strs = xmldata.need_num.Split(',');
            resVal.bid = int.Parse(strs[0]);
            resVal.id = int.Parse(strs[1]);
            resVal.num = int.Parse(strs[2]);
            cellData.Add(resVal);
            type++;
        }

        if(xmldata.need_sx > 0)
        {
            ResourceValue resVal = new ResourceValue();
            resVal.bid = 6;
            resVal.id = 12138;
            resVal.num = xmldata.need_sx;
            cellData.Add(resVal);
            type++;
        }

        if (xmldata.need_xyl > 0)
        {
            ResourceValue resVal = new ResourceValue();
            resVal.bid = 6;
            resVal.id = 12139;
            resVal.num = xmldata.need_xyl;
            cellData.Add(resVal);
            type++;
        }

        ResourceValue resVal2 = new ResourceValue();
        // reward is split by ',' only, so it holds a single "bid,id,num" entry.
        var strs2 = xmldata.reward.Split(',');
        resVal2.bid = int.Parse(strs2[0]);
        resVal2.id = int.Parse(strs2[1]);
        resVal2.num = int.Parse(strs2[2]);
        cellData.Add(resVal2);

        mGoType1.gameObject.SetActive(type == 1);
        mGoType2.gameObject.SetActive(type == 2);
        mLblControl.text = "兌換";
        mBtnControl.isEnabled = val.ged > 0;
        // Example: need_num "3,200,10", need_sx 0 and need_xyl 5 give type 2. cellData then holds
        // the need_num cost, the need_xyl cost and the reward, and slots 2, 3 and 4 show them.
        if (type == 1)
        {
            mItems[0].Data = cellData[0].ToValueByBID();
            mItems[1].Data = cellData[1].ToValueByBID();
        }
        else
        {
            mItems[2].Data = cellData[0].ToValueByBID();
            mItems[3].Data = cellData[1].ToValueByBID();
            mItems[4].Data = cellData[2].ToValueByBID();
        }
        // ged is shown as the count left; the controller lowers it by one after each successful
        // exchange.
        mLblTimes.text = $"剩餘:{val.ged}次";
        base.CommitData();
    }

    void OnClickControl()
    {
        GodWisherListTwoValue val = mData as GodWisherListTwoValue;
        if (eventHandler != null)
        {
            eventHandler("OnGetReward", mData);
        }
    }

    void Handler(string name, object data)
    {
        if (name == UIGoodsItemRenderer.ITEM_CLICK)
        {
            UIGoodsItemRenderer.ShowItem(data);
        }
    }
}
