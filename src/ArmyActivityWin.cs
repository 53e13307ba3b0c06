/*
 * Drives a window with a row of clickable activity entries above a refreshable dragon-pearl list.
 * Start registers an observer on ArmyGroupModel and OnDestroy removes it, so the model stops
 * calling into a destroyed window. CommitData rebuilds the activity entries, fills the level and
 * construction labels from mData, and binds the static ArmyGroupModel.dragonList. The refresh
 * button asks the model for a new dragon list, and the observer rebinds the lower list when the
 * model raises it. Activity clicks are forwarded through eventHandler, with a level gate on the
 * pearl entry, and then the window hides itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/**
 * 更多活动
 * */
public class ArmyActivityWin : UIItemRenderer
{

    private UIListLayoutTiled mTopList;
    private UIListLayoutTiled mBomList;

    private UILabel mLvLabel;
    private UILabel mInfoLabel;
    private UIButton mRefreshBtn;

    private ArmyGroupModel mModel;

    /// <summary>
    /// Called with mData by OnClose before hiding; it can only be set through the write-only
    /// CloseHandler property.
    /// </summary>
    private EventHandler mCloseHandler;

    private List<MoreActivityBtnValue> mActivitylist;
    private GrabPearlModel mGrabModel;

    protected override void Start()
    {
        mModel = ModelManager.GetModel<ArmyGroupModel>();
        mModel.AddObserver("Get_dragon_list", OnGetDragonList);

        mTopList = UnityHelper.Get<UIListLayoutTiled>(transform, "Form/TopCanvas/ScrollView/ListContent");
        mTopList.ItemRenderer = AssetManager.LoadAtModule("ArmyActivityBtnItemRenderer", "ArmyGroup");
        mTopList.EventHandler = OnEventHandler;

        mBomList = UnityHelper.Get<UIListLayoutTiled>(transform, "Form/BomCanvas/ScrollView/ListContent");
        mBomList.ItemRenderer = AssetManager.LoadAtModule("PearlNumItemRenderer", "ArmyGroup");

        mLvLabel = UnityHelper.GetLabel(transform, "Form/LvLabel");
        mInfoLabel = UnityHelper.GetLabel(transform, "Form/InfoLabel");

        mRefreshBtn = UnityHelper.GetButton(transform, "Form/BomCanvas/Refresh/RefreshBtn");
        base.Start();
        EventDelegate.Add(mRefreshBtn.onClick, OnRefresh);
    }

    void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("Get_dragon_list", OnGetDragonList);
            mModel = null;
        }
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            InitActivity();
            // InitActivity replaces mActivitylist on each call, so the upper list is rebuilt from
            // scratch on every commit.
            mTopList.DataProvider = new ListCollection(mActivitylist);

            // mData is expected to be a FamilyTeachInfoValue.
            FamilyTeachInfoValue value = mData as FamilyTeachInfoValue;
            ArmyGroupModel model = ModelManager.GetModel<ArmyGroupModel>();
            mLvLabel.text = "[ffc900]Lv." + value.lv;
            // Shows the points still needed for the next level, or MAX when none remain; for
            // example, max 500 and cur 320 gives 180.
            string num = value.max - value.cur == 0 ? "MAX" : (value.max - value.cur).ToString();
            mInfoLabel.text = "[ffc900]總建設度：[-]" + model.MyFamilyData.familyInfo.allscore + "\n" + "[ffc900]升級所需：[-]" + num;
            
            // Binds the static list as it stands now; OnGetDragonList rebinds it after a refresh.
            mBomList.DataProvider = new ListCollection(ArmyGroupModel.dragonList);
        }
    }

    private void OnClose()
    {
        AudioManager.PlayButtonSound();
        if (mCloseHandler != null)
        {
            mCloseHandler(mData);
        }
        gameObject.SetActive(false);
    }

    public EventHandler CloseHandler
    {
        set { mCloseHandler = value; }
    }

    /// <summary>
    /// The guild war entry is added only when fsiege is 1; the turntable and grab-pearl entries are always added. The
    /// same value object is reused after being replaced with a new instance.
    /// </summary>
    private void InitActivity()
    {
        mActivitylist = new List<MoreActivityBtnValue>();
        MoreActivityBtnValue value = new MoreActivityBtnValue();
        if (GlobalModel.GetUser().fsiege == 1)
        {
            value.activityName = "幫派戰";
            value.activityDisableIcon = "group_war_disable";
            value.moduleName = "GroupWar";

            // opens needs at least two entries; when opens[0] is 0, opens[1] becomes the remaining
            // time, and otherwise remainingTime keeps its default.
            if (mModel.armyGroupActivityValue.opens.Length > 1)
            {
                if (int.Parse(mModel.armyGroupActivityValue.opens[0].ToString()) == 0)
                {
                    value.remainingTime = int.Parse(mModel.armyGroupActivityValue.opens[1].ToString());
                }
            }
            // A positive ext_icon[25] marks the guild war entry with status 1.
            if (GlobalModel.GetUser().ext_icon[25] > 0)
            {
                value.status = 1;
            }
            value.activityIcon = "group_war";
            // The ids are fixed: 3 for guild war, 4 for the turntable and 5 for grab pearl.
            value.id = 3;
            mActivitylist.Add(value);
        }
        value = new MoreActivityBtnValue();
        value.activityName = "幫派搖獎";
        value.moduleName = "ArmyGroupTurntable";
        value.activityIcon = "zhuanpan_Icon";
        value.id = 4;
        mActivitylist.Add(value);
        value = new MoreActivityBtnValue();
        value.activityName = "搶龍珠";
        value.moduleName = "GrabPearl";
        value.activityIcon = "grab_pearl";
        value.id = 5;
        mActivitylist.Add(value);
    }

    private void OnEventHandler(string type, object data)
    {
        switch (type)
        {
            case EventName.Click_activity_button:

                MoreActivityBtnValue value = data as MoreActivityBtnValue;
                if (value.moduleName == "GrabPearl")
                {
                    XmlOpenConditions dic = XmlModel.Get<XmlOpenConditions>("GrabPearl");
                    if (dic != null)
                    {
                        // The pearl entry is blocked while the user's level is below open_point,
                        // and point_out is shown instead; with no config entry, there is no gate.
                        if (dic.open_point > GlobalModel.GetUser().level)
                        {
                            LabelAlert.Show(dic.point_out, null);
                            return;
                        }
                    }
                    // The click is passed on with the entry as data, and the window hides only
                    // after forwarding it.
                    eventHandler(EventName.Click_activity_button, data);
                    gameObject.SetActive(false);
                }
                else
                {
                    eventHandler(EventName.Click_activity_button, data);
                    gameObject.SetActive(false);
                }
                break;
        }
    }

    private void OnRefresh()
    {
        // The list is rebound only when the model raises Get_dragon_list, which OnGetDragonList
        // handles.
        mModel.OnGetDragonList();
    }

    private void OnGetDragonList(object data)
    {
        mBomList.DataProvider = new ListCollection(ArmyGroupModel.dragonList);
    }

}
