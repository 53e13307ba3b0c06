/*
 * Runs the family screens: it connects the panels' event and close callbacks to two dispatchers,
 * subscribes to ArmyGroupModel and GlobalModel notifications, and switches the visible panel as
 * replies arrive. Control usually goes from a panel event into OnEventHandler, which either asks
 * the model for data or opens a popup. The model's later notification reaches a handler that calls
 * CloseAllFamilyWin and then shows one panel through armyNavigations. Building clicks store a
 * FamilyTeachInfoValue in mSelectTeachInfo, and the matching reply handler copies it onto its
 * data, so the click has to come before the reply.
 */
using System;
using System.Collections;
using Phantom;
using UnityEngine;
public class ArmyGroupController : MonoBehaviour
{
    public ArmyGroupListWin armyGroupListWin;
    public ArmyGroupMainWin armyGroupMainWin;
    public ArmyNavigations armyNavigations;
    public ArmyHallWin armyHallWin;
    public ArmyShopWin armyShopWin;
    public ArmyYasukuniWin armyYasukuniWin;
    public ArmyMemberWin armyMemberWin;
    public ArmyDynamicWin armyDynamicWin;
    public ArmyCopyWin armyCopyWin;
    public ArmyActivityWin armyActivityWin;
    public ArmyWarehouse armyWarehouse;
    public ArmyPatternDesignWin armyPatternDesignWin;
    private ArmyGroupModel mModel;
    private GlobalModel mGlobalModel;
    /// <summary>
    /// Module created by name through armyNavigations.OnShow (GroupWar or an activity module);
    /// CloseAllFamilyWin destroys it and clears the field.
    /// </summary>
    private GameObject mActModule;
    /// <summary>
    /// Member picked for ZhuangRang or TiChu, kept from the moment the confirm alert is shown until
    /// its callback (OnZhuangRang or OnTichu) sends the request.
    /// </summary>
    private int mSelectUserId;
    /// <summary>
    /// Snapshot of the user's family id and place; OnUpdateUser compares against it to ignore user
    /// updates that change neither value.
    /// </summary>
    private int mOldFamilyId;
    private int mOldFamilyPlace;
    #region 按钮名称和类型对应
    /// <summary>
    /// Parallel to mStrType: the same index gives a button label and the command code that
    /// OnEventHandler dispatches, e.g. index 2 is "JieSan"; the Manage case and OpenMilitaryAffairs
    /// hard-code these indices, so both arrays must keep the same order.
    /// </summary>
    protected string[] mManageNames = { "幫派宣言", "成員稽核", "解散幫派", "切磋", "加好友", "任命副社長", "撤銷副社長", "轉讓社長", "踢出幫派", "私聊", "退出幫派", "幫派倉庫" };
    protected string[] mStrType = { "XuanYan", "ShenHe", "JieSan", "QieCuo", "JiaHaoYou", "RenMing", "CheXiao", "ZhuangRang", "TiChu", "SiLiao", "TuiChu", "Cangku" };
    #endregion
    private void Start()
    {
        armyNavigations.eventHandler = new TypeEventHandler(OnEventHandler);
        armyGroupMainWin.eventHandler = new TypeEventHandler(OnEventHandler);
        armyShopWin.eventHandler = new TypeEventHandler(OnEventHandler);
        armyYasukuniWin.eventHandler = new TypeEventHandler(OnEventHandler);
        armyMemberWin.eventHandler = new TypeEventHandler(OnEventHandler);
        armyActivityWin.eventHandler = new TypeEventHandler(OnEventHandler);
        armyWarehouse.eventHandler = new TypeEventHandler(OnEventHandler);
        // The subscriptions below must match the RemoveObserver calls in OnDestroy, one for one.
        mModel = ModelManager.GetModel<ArmyGroupModel>();
        mModel.AddObserver("Get_family_list_succ", new NotificationObserver(OnFamilyList));
        mModel.AddObserver("Open_family_main", new NotificationObserver(OnOpenFamilyMain));
        mModel.AddObserver("Open_family_hall", new NotificationObserver(OnOpenFamilyHall));
        mModel.AddObserver("Open_store_fine_succ", new NotificationObserver(OnOpenStoreFine));
        mModel.AddObserver("Open_store_common_succ", new NotificationObserver(OnOpenStoreCommon));
        mModel.AddObserver("Change_leader_succ", new NotificationObserver(OnChangeLeader));
        mModel.AddObserver("Open_dynamic_succ", new NotificationObserver(OnDynamic));
        mModel.AddObserver("Get_fuben_succ", new NotificationObserver(OnOpenFuben));
        mModel.AddObserver("Temple_succ", new NotificationObserver(OnTempleSucc));
        mModel.AddObserver("Update_flag", new NotificationObserver(OnUpdateFlag));
        mModel.AddObserver("Get_dragon_list", new NotificationObserver(OnGetDragonList));
        mModel.AddObserver("Get_store_house", new NotificationObserver(OnGetStoreHouse));
        mModel.AddObserver("Init_Army_Pattern_success", new NotificationObserver(OnInitArmyPatternSuccess));
        mModel.AddObserver("OpenFamilyFubenSuccess", new NotificationObserver(OnOpenFamilyFubenSuccess));
        mModel.AddObserver("Check_Fuben_Fuben_Num", new NotificationObserver(OnCheckFubenFightNum));

        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mGlobalModel.AddObserver("UpdateUserAfter", new NotificationObserver(OnUpdateUser));
        // Every close button routes to WinUniversalCloseHandler, which brings the user back to the
        // main family window.
        armyGroupListWin.CloseHandler = new EventHandler(WinUniversalCloseHandler);
        armyHallWin.CloseHandler = new EventHandler(WinUniversalCloseHandler);
        armyShopWin.CloseHandler = new EventHandler(WinUniversalCloseHandler);
        armyYasukuniWin.CloseHandler = new EventHandler(WinUniversalCloseHandler);
        armyMemberWin.CloseHandler = new EventHandler(WinUniversalCloseHandler);
        armyDynamicWin.CloseHandler = new EventHandler(WinUniversalCloseHandler);
        armyCopyWin.CloseHandler = new EventHandler(WinUniversalCloseHandler);
        armyActivityWin.CloseHandler = new EventHandler(WinUniversalCloseHandler);
        mModel.CreateFamilyList();
        // The first request depends on membership: with family_id 0, page 1 of the family list is
        // requested (answered in OnFamilyList); otherwise the own family is opened (answered in
        // OnOpenFamilyMain), and a user with family_place 1 also asks for the apply list.
        if (GlobalModel.GetUser().family_id == 0)
        {
            mModel.page = 1;
            mModel.OnGetFamilyList(mModel.page);
        }
        else
        {
            if (GlobalModel.GetUser().family_place == 1)
            {
                mModel.OnGetApplyList();
            }
            mModel.OnOpenSelfFamily();
        }
        // Taken after the first requests, so the first OnUpdateUser that follows only reacts if
        // the id or place actually changes.
        mOldFamilyId = GlobalModel.GetUser().family_id;
        mOldFamilyPlace = GlobalModel.GetUser().family_place;
        // Raises the Pattern navigation flag with state 1; the "Pattern" event later clears
        // buildFamily and sends state 0.
        if (mModel.buildFamily)
        {
			ArmyNavigationUpdateFlagValue value = new ArmyNavigationUpdateFlagValue();
            value.type = "Pattern";
            value.state = 1;
            mModel.UpdateFlag(value);
        }
        // Hides the hand-up icon while this controller is alive; OnDestroy sends true to restore
        // it.
        mGlobalModel.NotifyAnObserver("SHOW_HAND_UP_ICON", false);
    }
    private void Update()
    {
    }
    /// <summary>
    /// 幫派列表
    /// </summary>
    /// <param name="data"></param>
    private void OnFamilyList(object data)
    {
        FamilyValue value = data as FamilyValue;
        // Hides every panel and any activity module first, so the list window is the only one
        // visible.
        CloseAllFamilyWin();
        armyNavigations.OnShow(armyGroupListWin);
        armyGroupListWin.Data = value;
    }
    /// <summary>
    /// 幫派中心
    /// </summary>
    /// <param name="data"></param>
    private void OnOpenFamilyMain(object data)
    {
        // While the hall is on screen the main window stays hidden, and only its data is refreshed
        // underneath.
        if (!armyHallWin.gameObject.activeSelf)
        {
            CloseAllFamilyWin();
            armyNavigations.OnShow(armyGroupMainWin);
        }
        armyGroupMainWin.Data = mModel.MyFamilyData;
        // OpenStart runs 0.1 seconds later and handles any pending ShowType request.
        UpdateManager.GetInstance().DelayCall(OpenStart, 0.1f);
    }
    private void OpenStart()
    {
        // Value 1 to 5 opens building 200000 plus ShowType, e.g. 3 gives OpenBuildID(200003); 6
        // creates the GroupWar module; 0 or any other value does nothing. The reset afterwards
        // makes a request fire only once.
        switch (ArmyGroupModel.ShowType)
        {
            case 0:
                break;
            case 1:
                armyGroupMainWin.OpenBuildID(200001);
                break;
            case 2:
                armyGroupMainWin.OpenBuildID(200002);
                break;
            case 3:
                armyGroupMainWin.OpenBuildID(200003);
                break;
            case 4:
                armyGroupMainWin.OpenBuildID(200004);
                break;
            case 5:
                armyGroupMainWin.OpenBuildID(200005);
                break;
            case 6:
                mActModule = armyNavigations.OnShow("GroupWar", transform);
                break;
        }
        ArmyGroupModel.ShowType = 0;
    }
    /// <summary>
    /// 幫會大廳
    /// </summary>
    /// <param name="data"></param>
    private void OnOpenFamilyHall(object data)
    {
        FamilyHallValue value = data as FamilyHallValue;
        // Copies the reply's status into slot 24 of the user's ext_icon before the panel is
        // updated.
        GlobalModel.GetUser().ext_icon[24] = value.status;
        // On first open this refreshes the main window's 200001 button and switches to the hall;
        // if the hall is already visible, only its data is replaced.
        if (!armyHallWin.gameObject.activeSelf)
        {
            armyGroupMainWin.UpDataBtn("200001");
            CloseAllFamilyWin();
            armyNavigations.OnShow(armyHallWin);
        }
        (data as FamilyHallValue).teachInfo = mSelectTeachInfo;
        armyHallWin.Data = data;
    }
    /// <summary>
    /// 幫派通用關閉回呼
    /// </summary>
    /// <param name="data"></param>
    private void WinUniversalCloseHandler(object data)
    {
        // Shared by every close button and by the "Return" event; it re-requests the own family so
        // the main window gets fresh data.
        CloseAllFamilyWin();
        armyNavigations.OnShow(armyGroupMainWin);
		mModel.OnOpenSelfFamily();
    }
    /// <summary>
    /// 幫派商會稀有
    /// </summary>
    /// <param name="data"></param>
    private void OnOpenStoreFine(object data)
    {
        (data as FamilyShopValue).teachInfo = mSelectTeachInfo;
        // Both store replies fill the same shop window, carrying the teach info saved when
        // "200004" was clicked.
        armyShopWin.Data = data;
    }
    /// <summary>
    /// 幫派商會通用
    /// </summary>
    /// <param name="data"></param>
    private void OnOpenStoreCommon(object data)
    {
        (data as FamilyShopValue).teachInfo = mSelectTeachInfo;
        armyShopWin.Data = data;
    }
    /// <summary>
    /// 任命社長
    /// </summary>
    /// <param name="data"></param>
    private void OnChangeLeader(object data)
    {
        CloseAllFamilyWin();
        // The second argument 1 is the same one the "Member" event passes, so both paths open the
        // member window in the same mode.
        armyNavigations.OnShow(armyMemberWin,1);
    }
    private void OnDestroy()
    {
        // Mirrors the subscriptions in Start; clearing mModel stops a second call from removing
        // them again.
        if (mModel != null)
        {
            mModel.RemoveObserver("Get_family_list_succ", new NotificationObserver(OnFamilyList));
            mModel.RemoveObserver("Open_family_main", new NotificationObserver(OnOpenFamilyMain));
            mModel.RemoveObserver("Open_family_hall", new NotificationObserver(OnOpenFamilyHall));
            mModel.RemoveObserver("Open_store_fine_succ", new NotificationObserver(OnOpenStoreFine));
            mModel.RemoveObserver("Open_store_common_succ", new NotificationObserver(OnOpenStoreCommon));
            mModel.RemoveObserver("Change_leader_succ", new NotificationObserver(OnChangeLeader));
            mModel.RemoveObserver("Open_dynamic_succ", new NotificationObserver(OnDynamic));
            mModel.RemoveObserver("Get_fuben_succ", new NotificationObserver(OnOpenFuben));
            mModel.RemoveObserver("Update_flag", new NotificationObserver(OnUpdateFlag));
            mModel.RemoveObserver("Temple_succ", new NotificationObserver(OnTempleSucc));
            mModel.RemoveObserver("Get_dragon_list", new NotificationObserver(OnGetDragonList));
            mModel.RemoveObserver("Get_store_house", new NotificationObserver(OnGetStoreHouse));
            mModel.RemoveObserver("Init_Army_Pattern_success", new NotificationObserver(OnInitArmyPatternSuccess));
            mModel.RemoveObserver("OpenFamilyFubenSuccess", new NotificationObserver(OnOpenFamilyFubenSuccess));
            mModel.RemoveObserver("Check_Fuben_Fuben_Num", new NotificationObserver(OnCheckFubenFightNum));
            mModel = null;
        }
        if (mGlobalModel != null)
        {
            mGlobalModel.RemoveObserver("UpdateUserAfter", new NotificationObserver(OnUpdateUser));
            mGlobalModel.NotifyAnObserver("SHOW_HAND_UP_ICON", true);
        }
    }
    #region 事件
    /// <summary>
    /// Set by the building events 200001, 200003, 200004 and 200005 and read by the later reply
    /// handlers; 200002 leaves it unchanged.
    /// </summary>
    protected FamilyTeachInfoValue mSelectTeachInfo;
    /// <summary>
    /// One dispatcher for panel events and for the buttons of ManagementPopup and
    /// MilitaryAffairsPopup, which get this same method back as their callback.
    /// </summary>
    private void OnEventHandler(string type, object data)
    {
        switch (type)
        {
            case "Manage":
                {
                    int[] index;
                    // Family place 1 gets entries 0, 1, 2 (XuanYan, ShenHe, JieSan), place 2 gets
                    // 0 and 1; any other place only sees the alert and no popup opens.
                    if (GlobalModel.GetUser().family_place == 1)
                    {
                        index = new int[] { 0, 1, 2 };
                    }
                    else if (GlobalModel.GetUser().family_place == 2)
                    {
                        index = new int[] { 0, 1 };
                    }
                    else
                    {
                        LabelAlert.Show("只有社長或副社長可以使用管理功能");
                        return;
                    }
                    ArrayList list = new ArrayList();
                    for (int i = 0; i < index.Length; i++)
                    {
                        ManageButtonValue bv = new ManageButtonValue();
                        bv.ctype = mStrType[index[i]];
                        bv.name = mManageNames[index[i]];
                        list.Add(bv);
                    }
                    ManagementPopup.Show(list, OnEventHandler);
                    break;
                }
            case "Member":
                {
                    CloseAllFamilyWin();
                    armyNavigations.OnShow(armyMemberWin,1);
                    break;
                }
            case "Pattern":
                {
                    // Opening the pattern window requests its data (answered in
                    // OnInitArmyPatternSuccess) and clears the build flag that Start may have
                    // raised.
                    CloseAllFamilyWin();
                    armyNavigations.OnShow(armyPatternDesignWin);
                    mModel.DoGetArmyPatternInit();
                    mModel.buildFamily = false;
					ArmyNavigationUpdateFlagValue value = new ArmyNavigationUpdateFlagValue();
                    value.type = "Pattern";
                    value.state = 0;
                    mModel.UpdateFlag(value);
                    break;
                }
            case "Chat":
                ChatModel chatModel = ModelManager.GetModel<ChatModel>();
                // Sets the default channel before opening Chat, so the chat module opens on the
                // family channel.
                chatModel.DefaultChannel = (int)ChatMsgType.FamilyChannel;
                ModuleManager.Show("Chat", ModuleManager.Parent);
                break;
            case "Dynamic":
                mModel.OnLookHistory();
                break;
            case "Return":
                // From a sub-panel this returns to the main family window; from the main window it
                // leaves for the "Main" module.
                if (!armyGroupMainWin.gameObject.activeSelf)
                {
                    WinUniversalCloseHandler(null);
                }
                else
                {
                    ModuleManager.Show("Main");
                }
                break;
            case "200001":
                // The hall request is answered by OnOpenFamilyHall, which attaches this teach
                // info.
                mSelectTeachInfo = data as FamilyTeachInfoValue;
                mModel.OnOpenFamilyHall();
                break;
            case "200002":
                // The temple window opens at once with the event data, without a model request.
                CloseAllFamilyWin();
                armyNavigations.OnShow(armyYasukuniWin);
                armyYasukuniWin.Data = data;
                break;
            case "200003":
                mSelectTeachInfo = data as FamilyTeachInfoValue;
                // Answered by OnOpenFamilyFubenSuccess, which puts this teach info on the boss
                // list.
                mModel.DoOpenFamilyFuben();
                break;
            case "200004":
                mSelectTeachInfo = data as FamilyTeachInfoValue;
                // The shop opens empty; its content comes from the Open_store_fine or
                // Open_store_common replies.
                CloseAllFamilyWin();
                armyNavigations.OnShow(armyShopWin);
                break;
            case "200005":
                mSelectTeachInfo = data as FamilyTeachInfoValue;
                // The dragon list reply goes to OnGetDragonList, which decides which activity view
                // to show.
                mModel.OnGetDragonList();
                armyActivityWin.Data = data;
                break;
            case "XuanYan":
				// Type 2 sends the edited text to OnUpdateFamilyDesc through onModFamilyDesc.
				ModifyManifestoPopup.Show(new ModifyMainifestoValue() { text = mModel.MyFamilyData.familyInfo.desc, title = "幫派宣言", type = 2 }, onModFamilyDesc);
                break;
            case "TuBiao":
                break;
            case "ShenHe":
                CloseAllFamilyWin();
                armyNavigations.OnShow(armyMemberWin,2);
                break;
            case "JieSan":
                // JieSan and TuiChu share OnGetOutFamily, which sends the request only after
                // confirmation.
                Alert.Show("是否要解散幫派", string.Empty, 15u, null, OnGetOutFamily);
                break;
            case "TuiChu":
                Alert.Show("是否要退出幫派\n退出幫派後24小時內不能再加入其它幫派", string.Empty, 15u, null, OnGetOutFamily);
                break;
            case "QieCuo":
                break;
            case "JiaHaoYou":
                // The member actions expect a FamilyMemberInfoValue, the object that
                // OpenMilitaryAffairs passes to MilitaryAffairsPopup.
                FamilyMemberInfoValue memberData = data as FamilyMemberInfoValue;
                ASObject message = new ASObject();
                message["suser_id"] = memberData.user_id;
                message["content"] = "我對你一見如故，請加我好友吧！";
                FriendModel model = ModelManager.GetModel<FriendModel>();
                model.DoSendFriendMail(message);
                break;
            case "RenMing":
                memberData = data as FamilyMemberInfoValue;
                message = new ASObject();
                // RenMing and CheXiao send the same request and differ only in "type": 1 here, 0
                // for CheXiao.
                message["type"] = 1;
                message["user_id"] = memberData.user_id;
                mModel.OnChangeFamilyPlace(message);
                break;
            case "CheXiao":
                memberData = data as FamilyMemberInfoValue;
                message = new ASObject();
                message["type"] = 0;
                message["user_id"] = memberData.user_id;
                mModel.OnChangeFamilyPlace(message);
                break;
            case "ZhuangRang":
                memberData = data as FamilyMemberInfoValue;
                // The id is kept until the alert answers, because the callback only receives the
                // button value.
                mSelectUserId = memberData.user_id;
                Alert.Show("你確定要把社長的職位轉讓給該成員嗎？", string.Empty, 15u, null, OnZhuangRang);
                break;
            case "TiChu":
                memberData = data as FamilyMemberInfoValue;
                mSelectUserId = memberData.user_id;
                Alert.Show("確定要把該成員踢出幫派嗎？", string.Empty, 15u, null, OnTichu);
                break;
            case "SiLiao":
                memberData = data as FamilyMemberInfoValue;
                chatModel = ModelManager.GetModel<ChatModel>();
                chatModel.DefaultChannel = (int)ChatMsgType.PrivateMsg;
                chatModel.TargetName = memberData.nickname;
                ModuleManager.Show("Chat", ModuleManager.Parent);
                break;
            case "Cangku":
                mModel.OnGetStoreHouse();
                break;
            case "Open_store_fine":
                mModel.OnFamilyStoreFine();
                break;
            case "Open_store_common":
                mModel.OnFamilyStoreCommon();
                break;
            case "Call_on_temple":
                // The data must be a boxed int, or the unboxing cast throws.
                mModel.OnCallOnTemple((int)data);
                break;
            case "Update_inner_desc":
                onModFamilyDesc(data);
                break;
            case "Click_military_affairs":
                OpenMilitaryAffairs(data);
                break;
            case "Open_family_list":
                mModel.GetFamilyList();
                break;
            case "Click_activity_button":
                MoreActivityBtnValue btnValue = data as MoreActivityBtnValue;
                CloseAllFamilyWin();
                // The module is kept in mActModule so the next CloseAllFamilyWin destroys it.
                mActModule = armyNavigations.OnShow(btnValue.moduleName, transform);
                break;
        }
    }
	/// <summary>
	/// Type 1 updates the inner description and type 2 the public one; any other type is ignored.
	/// Reached from the manifesto popup and from the Update_inner_desc event.
	/// </summary>
	private void onModFamilyDesc(object data)
    {
		ModifyMainifestoValue mValue= data as ModifyMainifestoValue;
		switch (mValue.type)
        {
            case 1:
				mModel.OnUpdateInnerDesc(mValue.text);
                break;
            case 2:
				mModel.OnUpdateFamilyDesc(mValue.text);
                break;
        }
    }
    #endregion
    /// <summary>
    /// Hides every family panel and removes the dynamic module, so each handler can show exactly
    /// one view afterward.
    /// </summary>
    protected void CloseAllFamilyWin()
    {
        // The icon notification is sent only when the list window was actually open.
        if (armyGroupListWin.gameObject.activeSelf)
        {
            mGlobalModel.NotifyAnObserver("SHOW_HAND_UP_ICON", false);
        }
        armyGroupListWin.gameObject.SetActive(false);
        if (armyGroupListWin.creatFamilyWin.gameObject.activeSelf)
        {
            armyGroupListWin.creatFamilyWin.gameObject.SetActive(false);
        }
        armyGroupMainWin.gameObject.SetActive(false);
        armyHallWin.gameObject.SetActive(false);
        armyShopWin.gameObject.SetActive(false);
        // Timers on the shop and copy windows are stopped explicitly, because hiding the objects
        // alone does not do it here.
        armyShopWin.CloseTimer();
        armyYasukuniWin.gameObject.SetActive(false);
        armyMemberWin.gameObject.SetActive(false);
        armyDynamicWin.gameObject.SetActive(false);
        armyCopyWin.gameObject.SetActive(false);
        armyActivityWin.gameObject.SetActive(false);
        armyWarehouse.gameObject.SetActive(false);
        // Resets the pattern window's toggle state before it is hidden.
        armyPatternDesignWin.resetToggle();
        armyPatternDesignWin.gameObject.SetActive(false);
        armyCopyWin.CloseTimer();
        if (mActModule != null)
        {
            Destroy(mActModule);
            mActModule = null;
        }
    }
    /// <summary>
    /// 解散幫派
    /// </summary>
    /// <param name="type"></param>
    private void OnGetOutFamily(uint type)
    {
        // isKick is set to 2 before leaving, so when OnUpdateUser later sees family_id 0 it resets
        // isKick to 0 and does not show the kicked message.
        if (type == 1u)
        {
            mModel.isKick = 2;
            mModel.OnGetOutFamily();
        }
    }
    /// <summary>
    /// 踢出幫派
    /// </summary>
    /// <param name="type"></param>
    private void OnTichu(uint type)
    {
        if (type == 1u)
        {
            mModel.OnForceOutFamily(mSelectUserId);
        }
    }
    /// <summary>
    /// 轉讓幫主
    /// </summary>
    /// <param name="type"></param>
    private void OnZhuangRang(uint type)
    {
        if (type == 1u)
        {
            mModel.OnChangeLeader(mSelectUserId);
        }
    }
    /// <summary>
    /// 軍務管理
    /// </summary>
    /// <param name="data"></param>
    private void OpenMilitaryAffairs(object data)
    {
        FamilyMemberInfoValue value = data as FamilyMemberInfoValue;
        ArrayList list = new ArrayList();
        // For the user's own row: place 1 gets only JieSan (index 2), any other place gets only
        // TuiChu (index 10).
        if (value.user_id == GlobalModel.GetUser().id)
        {
            int[] index;
            if (GlobalModel.GetUser().family_place == 1)
            {
                index = new int[] { 2 };
            }
            else
            {
                index = new int[] { 10 };
            }
            for (int i = 0; i < index.Length; i++)
            {
                ManageButtonValue bv = new ManageButtonValue();
                bv.ctype = mStrType[index[i]];
                bv.name = mManageNames[index[i]];
                list.Add(bv);
            }
            MilitaryAffairsPopup.Show(list, value, OnEventHandler);
        }
        else if (value.user_id != GlobalModel.GetUser().id)
        {
            int[] index;
            // Example: a viewer at place 1 opening a member at place 2 gets indices 4, 6, 7, 8, 9,
            // which are JiaHaoYou, CheXiao, ZhuangRang, TiChu and SiLiao; any other member place
            // swaps 6 for RenMing (5).
            if (GlobalModel.GetUser().family_place == 1)
            {
                if (value.family_place == 2)
                {
                    index = new int[] { 4, 6, 7, 8, 9 };
                }
                else
                {
                    index = new int[] { 4, 5, 7, 8, 9 };
                }
            }
            else
            {
                // Viewers at any other place can only add the member as a friend or chat
                // privately.
                index = new int[] { 4, 9 };
            }
            for (int i = 0; i < index.Length; i++)
            {
                ManageButtonValue bv = new ManageButtonValue();
                bv.ctype = mStrType[index[i]];
                bv.name = mManageNames[index[i]];
                list.Add(bv);
            }
            MilitaryAffairsPopup.Show(list, value, OnEventHandler);
        }
    }
    /// <summary>
    /// 幫派動態打開
    /// </summary>
    /// <param name="data"></param>
    private void OnDynamic(object data)
    {
        CloseAllFamilyWin();
        // Data is assigned before the window is shown, while in OnGetStoreHouse the order is the
        // same.
        armyDynamicWin.Data = data;
        armyNavigations.OnShow(armyDynamicWin);
    }
    /// <summary>
    /// 打开副本
    /// </summary>
    /// <param name="data"></param>
    private void OnOpenFuben(object data)
    {
        CloseAllFamilyWin();
        (data as FamilyFuBenValue).teachInfo = mSelectTeachInfo;
        armyCopyWin.Data = data;
        armyNavigations.OnShow(armyCopyWin);
    }
    /// <summary>
    /// 打开远征副本列表
    /// </summary>
    /// <param name="data"></param>
    private void OnOpenFamilyFubenSuccess(object data)
    {
        CloseAllFamilyWin();
        (data as GetFamilyBpBossListVO).teachInfo = mSelectTeachInfo;
        armyCopyWin.Data = data;
        armyNavigations.OnShow(armyCopyWin);
    }
    /// <summary>
    /// 参拜成功
    /// </summary>
    /// <param name="data"></param>
    private void OnTempleSucc(object data)
    {
        // Refreshes the 200002 button and ends the temple window's action; once ext_icon slot 17
        // reaches zero or below, the ArmyGroup flag in CityModel is turned off.
        armyGroupMainWin.UpDataBtn("200002");
        armyYasukuniWin.OverTemple();
        if (GlobalModel.GetUser().ext_icon[17] <= 0)
        {
            //靖国神社礼拜的次数已用完
            CityModel model = ModelManager.GetModel<CityModel>();
            model.UpdateFlag("ArmyGroup", false, 0);
        }
    }
    /// <summary>
    /// 更新用戶幫派資訊
    /// </summary>
    /// <param name="data"></param>
    private void OnUpdateUser(object data)
    {
        // User updates that leave both family id and place unchanged are ignored.
        if (mOldFamilyId == mGlobalModel.User.family_id && mOldFamilyPlace == mGlobalModel.User.family_place)
        {
            return;
        }
        mOldFamilyId = GlobalModel.GetUser().family_id;
        mOldFamilyPlace = GlobalModel.GetUser().family_place;

        // Place 0 with a family reopens the own family; family_id 0 returns to the family list;
        // any positive place re-shows whichever panels are active, so the navigation reflects the
        // new place.
        if (mGlobalModel.User.family_place == 0 && mGlobalModel.User.family_id != 0)
        {
            mOldFamilyId = mGlobalModel.User.family_id;
            mModel.OnOpenSelfFamily();
        }
        else if (mGlobalModel.User.family_id == 0)
        {
            mOldFamilyId = mGlobalModel.User.family_id;
            // isKick 0 means the user did not start the exit, so the kicked message is shown;
            // otherwise the marker set in OnGetOutFamily is cleared.
            if (mModel.isKick == 0)
            {
                LabelAlert.Show("你被踢出了幫派");
            } else
            {
                mModel.isKick = 0;
            }
            mModel.CreateFamilyList();
            mModel.OnGetFamilyList(mModel.page);
        }
        else if (mGlobalModel.User.family_place > 0 && mGlobalModel.User.family_id != 0)
        {
            if (armyGroupMainWin.gameObject.activeSelf)
            {
                armyNavigations.OnShow(armyGroupMainWin);
                mModel.OnOpenSelfFamily();
            }
            if (armyHallWin.gameObject.activeSelf)
            {
                armyNavigations.OnShow(armyHallWin);
            }
            if (armyShopWin.gameObject.activeSelf)
            {
                armyNavigations.OnShow(armyShopWin);
            }
            if (armyYasukuniWin.gameObject.activeSelf)
            {
                armyNavigations.OnShow(armyYasukuniWin);
            }
            if (armyMemberWin.gameObject.activeSelf)
            {
                armyNavigations.OnShow(armyMemberWin,1);
            }
            if (armyDynamicWin.gameObject.activeSelf)
            {
                armyNavigations.OnShow(armyDynamicWin);
            }
            if (armyCopyWin.gameObject.activeSelf)
            {
                armyNavigations.OnShow(armyCopyWin);
            }
            if (armyActivityWin.gameObject.activeSelf)
            {
                armyNavigations.OnShow(armyActivityWin);
            }
        }
    }
    /// <summary>
    /// 导航赋值(帮派标记)
    /// </summary>
    /// <param name="data"></param>
    private void OnUpdateFlag(object data)
    {
        // A direct cast: data that is not an ArmyNavigationUpdateFlagValue throws here. The same
        // state goes to the navigation and the member window's tab.
        ArmyNavigationUpdateFlagValue value = (ArmyNavigationUpdateFlagValue)data;
        armyNavigations.OnUpdateFlag(value);
        armyMemberWin.ShowTabFlag(value.state);
    }
    /// <summary>
    /// 幫派沛龍信息
    /// </summary>
    /// <param name="data"></param>
    private void OnGetDragonList(object data)
    {
        CloseAllFamilyWin();
        // A pending activity_type opens that module by name and is then cleared, so later dragon
        // list replies fall back to armyActivityWin.
        if (ArmyGroupModel.activity_type != string.Empty && ArmyGroupModel.activity_type != null)
        {
            mActModule = armyNavigations.OnShow(ArmyGroupModel.activity_type, transform);
            ArmyGroupModel.activity_type = string.Empty;
        }
        else
        {
            armyNavigations.OnShow(armyActivityWin);
        }
    }
    /// <summary>
    /// 幫派倉庫
    /// </summary>
    /// <param name="data"></param>
    private void OnGetStoreHouse(object data)
    {
        CloseAllFamilyWin();
        armyWarehouse.Data = data;
        armyNavigations.OnShow(armyWarehouse);
    }
    /// <summary>
    /// 军阵默认排序
    /// </summary>
    /// <param name="data"></param>
    private void OnInitArmyPatternSuccess(object data)
    {
        // Data is assigned only when the model has built the first collection.
        if (mModel != null && mModel.armyPatternPartTypeListCollection1 != null)
        {
			    armyPatternDesignWin.Data = mModel.armyPatternPartTypeListCollection1;
        }
    }
    /// <summary>
    /// 副本挑战次数清零
    /// </summary>
    /// <param name="data"></param>
    private void OnCheckFubenFightNum(object data)
    {
        // Only zero or negative counts are written to ext_icon slot 1 and refresh the 200003
        // button; positive values are ignored.
        int user_clear_fightnum = (int)data;
        if (user_clear_fightnum <= 0)
        {
            GlobalModel.GetUser().ext_icon[1] = user_clear_fightnum;
            armyGroupMainWin.UpDataBtn("200003");
        }
    }
}
