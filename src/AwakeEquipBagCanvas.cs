/*
 * Bag panel that shows one of two lists, chosen by the bid in its ASObject data: 7 lists heroes
 * eligible for awakening and 15 lists owned awaken equipment. CommitData resets the scroll, sets
 * the title and rebuilds the list with the matching item renderer. List item events are forwarded
 * to the owner through onTrigger. A global-model observer keeps equipment counts in step while the
 * equipment mode is shown.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class AwakeEquipBagCanvas : UIScriptBehaviour
{
    private GlobalModel mGlobalModel;

    private UIPanel mPnlList;
    private UIListContent mList;

    private UIButton mBtnClose;
    private UILabel mTittle;
    private float mPosY;

    protected override void Start()
    {
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mGlobalModel.AddObserver("UpdateAwakeEquip", OnUpdateAwakeEquip);

        mPnlList = UnityHelper.Get<UIPanel>(transform, "ListPanel");


        // The clip height is the screen height minus 275, centred by moving its y up by half the
        // height. With RealHeight 1136, w is 861, y is -430.5 and mPosY is 390.5, which places the
        // list top 40 units below the panel's centre line.
        Vector4 v = mPnlList.baseClipRegion;
        v.w = Config.RealHeight - 275.0f;
        v.y = -v.w / 2;
        mPnlList.baseClipRegion = v;

        mPosY = -v.y - 40.0f;
        mPnlList.transform.localPosition = new Vector3(0.0f, mPosY, 0.0f);

        mList = mPnlList.GetComponentInChildren<UIListContent>();
        mList.eventHandler = OnListTrigger;
        // Each list row is 158 units tall, matching the item renderer prefabs loaded below.
        mList.itemSize = 158;

        Transform border = UnityHelper.Get<Transform>(transform, "Border");
        // The header border sits 145 units below the top edge, so with a RealHeight of 1136 its y
        // is 423.
        border.localPosition = new Vector3(0.0f, Config.RealHeight / 2 - 145, 0.0f);

        mBtnClose = UnityHelper.GetButton(border, "BtnBack");
        EventDelegate.Add(mBtnClose.onClick, OnClickClose);

        mTittle = UnityHelper.GetLabel(border, "Tittle/Label");
        mTittle.text = string.Empty;
        mTittle.MakePixelPerfect();
        base.Start();
    }

    private void OnDestroy()
    {
        if (mGlobalModel != null)
        {
            mGlobalModel.RemoveObserver("UpdateAwakeEquip", OnUpdateAwakeEquip);
            mGlobalModel = null;
        }
    }

    /// <summary>
    /// Acts only in equipment mode and reads bid from mData, so it assumes CommitData has already
    /// received an ASObject. It returns early while no list has been built.
    /// </summary>
    private void OnUpdateAwakeEquip(object data)
    {
        ASObject aSo = (ASObject)mData;
        int bid = (int)aSo["bid"];
        if (bid == 15)
        {
            AwakeBagValue value = (AwakeBagValue)data;

            ListCollection mList_AwakeEquip = mList.DataProvider;

            if (mList_AwakeEquip == null)
            {
                return;
            }

            for (int i = 0; i < mList_AwakeEquip.Count; i++)
            {
                AwakeBagValue bagValue = (AwakeBagValue)mList_AwakeEquip[i];
                if (bagValue.etid == value.etid)
                {
                    // A count of 0 removes the matching entry from the list, and any other count
                    // updates it in place.
                    if (value.num == 0)
                    {
                        mList.DataProvider.Remove(bagValue);
                    }
                    else
                    {
                        bagValue.num = value.num;
                        mList.DataProvider.UpdateItem(bagValue);
                    }
                }
            }
        }
    }

    private void OnClickClose()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Only the hero pick and sell events are passed up to the controller, and any other type from
    /// the list is dropped.
    /// </summary>
    private void OnListTrigger(string type, object data)
    {
        if (type == AwakeEventType.ON_CLICK_AWAKEN_HERO_TO_AWAKE)
        {
            onTrigger(AwakeEventType.ON_CLICK_AWAKEN_HERO_TO_AWAKE, data);
        }

        if (type == AwakeEventType.ON_CLICK_AWAKE_EQUIP_SELL)
        {
            onTrigger(AwakeEventType.ON_CLICK_AWAKE_EQUIP_SELL, data);
        }
    }

    protected override void CommitData()
    {

        if (mData != null)
        {

            // SpringPanel moves the list back to mPosY, its start position, each time new data is
            // committed.
            SpringPanel.Begin(mPnlList.gameObject, new Vector3(0.0f, mPosY, 0.0f), 32.0f);

            ASObject aSo = (ASObject)mData;
            int bid = (int)aSo["bid"];

            if (bid == 7)
            {
                mTittle.text = "選擇英雄";

                OnHero();
            }

            if (bid == 15)
            {
                mTittle.text = "突破背包";

                OnAwakeEquip();
            }

            mTittle.MakePixelPerfect();


        }
    }

    private void SetData(ListCollection dataProvider, GameObject renderer)
    {
        mList.ItemRenderer = renderer;
        mList.DataProvider = dataProvider;
        // The renderer prefab is set before the data provider so the rebuilt rows use the mode's
        // renderer.
        mList.InvalidAnimateNow(1);
    }

    private void OnHero()
    {
        ListCollection HeroInfos = new ListCollection();

        List<HeroValue> dataArr = new List<HeroValue>();
        List<HeroValue> Heros = mGlobalModel.Heroes;

        ASObject aSon = (ASObject)mData;

        // The hero now on the awake canvas comes in under the data key. Its htid is excluded from
        // the list, and 0 is used when no hero is loaded.
        AwakeVO aSo = (AwakeVO)aSon["data"];
        int htid = 0;
        if (aSo != null)
        {
            htid = aSo.heroinfo.htid;
        }

        foreach (HeroValue value in Heros)
        {
            // Eligible heroes need relive_level at least 5, qua at least 5 and hero_level at least
            // 70. They are sorted with HeroComparer before being shown.
            if (value.relive_level >= 5 && value.qua >= 5 && value.hero_level >= 70 && value.htid != htid)
            {
                dataArr.Add(value);
            }
        }

        foreach (var hero in dataArr)
        {
            HeroInfos.Add(hero);
        }

        HeroInfos.Sort(HeroComparer.Instance);

        GameObject GO_HeroItemRenderer = AssetManager.LoadAtModule("AwakeHeroItemRenderer", "Awake");
        SetData(HeroInfos, GO_HeroItemRenderer);
    }

    private void OnAwakeEquip()
    {
        ListCollection EquipInfo = new ListCollection();
        List<AwakeBagValue> Heros = mGlobalModel.AwakeEquips;
        foreach (var AwakeEquip in Heros)
        {
            EquipInfo.Add(AwakeEquip);
        }

        GameObject GO_AwakeEquipItemRenderer = AssetManager.LoadAtModule("AwakeDirectRenderer", "Awake");
        SetData(EquipInfo, GO_AwakeEquipItemRenderer);
    }
}
