/*
 * Drives the palace owner panel. When data is committed, it builds reward items from a config
 * entry, shows the owner's group or an unknown placeholder, and sets the party button from the
 * model's cached party status. The button sends the reward request through GroupWarModel, whose
 * callback shows the rewards; closing only deactivates the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 跨服战城主详情面板
/// </summary>
public class GroupWarPalaceInfo : UIScriptBehaviour
{
    private UIGrid mGrid;                               //物品列表
    private List<UIGoodsItemRenderer> mGoods;           //物品列表
    private UIGroupWarFinalGroupRender mMaster;         //城主
    private UIButton mParty;                            //领取奖励
    private GameObject mRender;                         //奖励模板
    private GroupWarModel mModel;

    protected override void Start()
    {
        mGrid = UnityHelper.Get<UIGrid>(transform, "Reward/ScrollView/Grid");
        mGoods = new List<UIGoodsItemRenderer>();
        mMaster = UnityHelper.Get<UIGroupWarFinalGroupRender>(transform, "Master");
        // Template cloned for each reward slot in CommitData.
        mRender = AssetManager.LoadAtControls("GoodsItemRenderer");
        mParty = UnityHelper.GetButton(transform, "Party");
        UIButton close = UnityHelper.GetButton(transform, "Close");
        EventDelegate.Add(close.onClick, OnClickClose);
        EventDelegate.Add(mParty.onClick, OnClickParty);
        mModel = ModelManager.GetModel<GroupWarModel>();
        base.Start();
    }

    protected override void CommitData()
    {
        // mData may be another type or null; either case falls through to the unknown owner
        // display.
        GroupWarBuildingInfoValue value = mData as GroupWarBuildingInfoValue;
        XmlGvGCity xml = XmlModel.Get<XmlGvGCity>(100009);
        
        if (xml != null)
        {
            // city_reward is read as entries separated by '|', each in the form 'bid:id:num'; for
            // example '1:2:3|4:5:6' gives two items, the first with bid 1, id 2 and num 3.
            string[] temps = xml.city_reward.Split('|');

            // Renderers are only ever added, never removed, so the pool grows to the largest
            // reward count seen and surplus slots are hidden below.
            for (int i = mGoods.Count; i < temps.Length; i++)
            {
                GameObject gameObject = NGUITools.AddChild(mGrid.gameObject, mRender);
                UIGoodsItemRenderer renderer = gameObject.GetComponent<UIGoodsItemRenderer>();
                renderer.eventHandler = OnClickGoods;
                mGoods.Add(renderer);
            }

            // Asks the grid to lay out again after children may have been added.
            mGrid.repositionNow = true;

            for (int i = 0; i < mGoods.Count; i++)
            {
                if (i < temps.Length)
                {
                    string[] reward = temps[i].Split(':');
                    ResourceValue resource = new ResourceValue();
                    resource.bid = int.Parse(reward[0]);
                    resource.id = int.Parse(reward[1]);
                    resource.num = int.Parse(reward[2]);
                    mGoods[i].Data = resource.ToValueByBID();
                    mGoods[i].gameObject.SetActive(true);
                }
                else
                {
                    mGoods[i].gameObject.SetActive(false);
                }
            }
        }

        if (value != null)
        {
            // Only pattern, family_name and platformid are copied, into the group value type that
            // the master renderer displays.
            GroupWarGroupInfoValue info = new GroupWarGroupInfoValue();
            info.pattern = value.pattern;
            info.family_name = value.family_name;
            info.platformid = value.platformid;
            mMaster.SetNormal();
            mMaster.Data = info;
        }
        else
        {
            mMaster.SetUnknown();
        }

        UILabel label = UnityHelper.GetLabel(mParty, "Label");
        // Status 2 shows the claimed text and status 1 enables the button; any other value,
        // including the model's initial -1, leaves the button disabled with the party text.
        label.text = mModel.PartyStatus == 2 ? "已赴宴" : "慶功宴";
        mParty.isEnabled = mModel.PartyStatus == 1;
    }

    //点击物品
    private void OnClickGoods(string type, object data)
    {
        UIGoodsItemRenderer.ShowItem(data);
    }

    //领取城主宴会奖励
    private void OnClickParty()
    {
        mModel.DoGetCelebration();
    }

    //点击关闭
    private void OnClickClose()
    {
        // Hides the panel without destroying it, so the renderer pool is kept for the next time it
        // opens.
        gameObject.SetActive(false);
    }
}
