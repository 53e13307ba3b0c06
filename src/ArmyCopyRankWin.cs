/*
 * Shows a guild dungeon's team list and drives the team controls around it: creating, joining,
 * leaving or dissolving a team, refreshing, chat, invites and an auto-start toggle. Widgets are
 * found by child path in Start, and the Data and List setters only set dirty flags that Update
 * commits on a later frame, data first, then list. The list's first element decides the mode.
 * Big-team entries show the team browser, while small-team entries show the current team with
 * leader or member controls, with the first entry compared against the current user. Most actions
 * go upward as named events through eventHandler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//副本排行窗口
public class ArmyCopyRankWin : MonoBehaviour
{
    private UIButton mCloseBtn;
    private UIButton mRewardBtn;
    private UIButton mCreateRankBtn;
    private UIButton mChatBtn;
    private UIButton mInviteBtn;
    private UIButton mLeaveBtn;
    private UILabel mLeaveLabel;
    private UIButton mRefreshBtn;
    private UISprite mHeroIcon;
    private UILabel mName;
    private UILabel mEnemyNum;
    private UIPanel mPanel;
    private UIButton mExplainBtn;
    protected UIToggle mAutoCheck;
    int mAutoValue= 0;
    private UILabel mSilverNum;
    private UIButton mBtnInviteHelper;
    /// <summary>
    /// Every widget reference is looked up here, so nothing may touch them before Start; the
    /// setters can be called earlier because committing waits for Update.
    /// </summary>
    void Start()
    {
        mCloseBtn = UnityHelper.GetButton(transform, "CloseBtn");
        mRewardBtn = UnityHelper.GetButton(transform, "RewardBtn");
        mExplainBtn = UnityHelper.GetButton(transform, "ExplainBtn");
        mCreateRankBtn = UnityHelper.GetButton(transform, "Btns/CreateRankBtn");
        mAutoCheck = UnityHelper.Get<UIToggle>(transform, "Btns/AutoCheck");
        mChatBtn = UnityHelper.GetButton(transform, "Btns/ChatBtn");
        mInviteBtn = UnityHelper.GetButton(transform, "Btns/InviteBtn");
        mLeaveBtn = UnityHelper.GetButton(transform, "Btns/LeaveBtn");
        mLeaveLabel = UnityHelper.GetLabel(mLeaveBtn, "Label");
        mRefreshBtn = UnityHelper.GetButton(transform, "Btns/RefreshBtn");
        mHeroIcon = UnityHelper.GetSprite(transform, "HeroImage/HeroIcon");
        mHeroIcon.transform.localPosition = new Vector3(-15, -30);
        mName = UnityHelper.GetLabel(transform, "Name/Label");
        mEnemyNum = UnityHelper.GetLabel(transform, "EnemyNum");
        mPanel = UnityHelper.Get<UIPanel>(transform, "ScrollView");
        mSilverNum = UnityHelper.GetLabel(transform, "Silver/SilverNum");
        // The list starts with the big-team renderer and no data until CommitList runs.
        mListContent = UnityHelper.Get<UIListContent>(mPanel, "ListContent");
        mListContent.ItemRenderer = AssetManager.LoadAtModule("ArmyCopyBigTeamItemRenderer","ArmyGroup");
        mListContent.DataProvider = null;
        mListContent.eventHandler = OnEventHandler;
        mBtnInviteHelper = UnityHelper.GetButton(transform,"InviteHelper");
        EventDelegate.Add(mCloseBtn.onClick, OnClose);
        EventDelegate.Add(mRewardBtn.onClick, OnReward);
        EventDelegate.Add(mExplainBtn.onClick, OnExplain);
        EventDelegate.Add(mCreateRankBtn.onClick, OnCreateRank);
        EventDelegate.Add(mChatBtn.onClick, OnChat);
        EventDelegate.Add(mInviteBtn.onClick, OnInvit);
        EventDelegate.Add(mLeaveBtn.onClick, OnLeave);
        EventDelegate.Add(mRefreshBtn.onClick, OnRefresh);
        EventDelegate.Add(mAutoCheck.onChange,OnAutoCheckChange);
        EventDelegate.Add(mBtnInviteHelper.onClick, OnClickInviteHelper);
    }

    /// <summary>
    /// Unity does not call Update before Start, so deferred commits always see the widgets found
    /// there; several assignments within one frame produce one commit per flag.
    /// </summary>
    void Update()
    {
        if (mInvalidData)
        {
            mInvalidData = false;
            CommitData();
        }
        if (mInvalidList)
        {
            mInvalidList = false;
            CommitList();
        }
    }
    private bool mInvalidData;
    private object mData;
    /// <summary>
    /// Write-only. The object is later cast to FamilyFubenListValue wherever it is used, so any
    /// other type becomes null there.
    /// </summary>
    public object Data
    {
        set
        {
            mData = value;
            mInvalidData = true;
        }
    }

    private void CommitData()
    {
        if (mData != null)
        {
            FamilyFubenListValue valueVO = mData as FamilyFubenListValue;
            XmlBpDungeon xmlVo = XmlModel.Get<XmlBpDungeon>(valueVO.fuid);
            mHeroIcon.spriteName = xmlVo.head_icon;
            mName.text = xmlVo.name;
            // NGUI colour tags wrap the enemy count.
            mEnemyNum.text = "[42FF00]敵人部隊數: " + xmlVo.army_num_simple + "[-]";
            mSilverNum.text = xmlVo.coins.ToString();
        }
    }
	bool mInvalidList;
    private ListCollection mList;
    public ListCollection List
    {
        set
        {
            mList = value;
            mInvalidList = true;
        }
    }

    /// <summary>
    /// Chooses among three control layouts from mList. An empty list resets to the browsing layout
    /// and returns before the renderer is swapped.
    /// </summary>
    private void CommitList()
    {
        if (mList != null)
        {
            if(mList.Count == 0)
            {
                mListContent.DataProvider = mList;
                mLeaveBtn.gameObject.SetActive(false);
                mAutoCheck.gameObject.SetActive(false);
                mCreateRankBtn.gameObject.SetActive(true);
                mRefreshBtn.gameObject.SetActive(true);
                mCreateRankBtn.isEnabled = true;
                mBtnInviteHelper.gameObject.SetActive(false);
                return;
            }
            // Big-team entries give the browsing layout with create and refresh available; the
            // invite-helper button keeps whatever state it had.
            if (mList[0] is FamilyBigTeamValue)
            {
                mListContent.ItemRenderer = AssetManager.LoadAtModule("ArmyCopyBigTeamItemRenderer", "ArmyGroup");
                mLeaveBtn.gameObject.SetActive(false);
                mCreateRankBtn.gameObject.SetActive(true);
                mRefreshBtn.gameObject.SetActive(true);
                mCreateRankBtn.gameObject.SetActive(true);
                mAutoCheck.gameObject.SetActive(false);
                mCreateRankBtn.isEnabled = true;
            }
            else if (mList[0] is FamilySmallTeamValue)
            {
                FamilySmallTeamValue teamValue = mList[0] as FamilySmallTeamValue;
                mRefreshBtn.gameObject.SetActive(false);
                if (teamValue.userid == GlobalModel.GetUser().id)
                {
                    mAutoCheck.gameObject.SetActive(true);
                    mLeaveLabel.text = "解散隊伍";
                    mCreateRankBtn.isEnabled = true;
                    mInviteBtn.isEnabled = true;
                    mBtnInviteHelper.gameObject.SetActive(true);
                }
                else
                {
                    mAutoCheck.gameObject.SetActive(false);
                    mLeaveLabel.text = "離開隊伍";
                    mCreateRankBtn.isEnabled = false;
                    mInviteBtn.isEnabled = false;
                    mBtnInviteHelper.gameObject.SetActive(false);
                }
                mListContent.ItemRenderer = AssetManager.LoadAtModule("ArmyCopySmallTeamItemRenderer", "ArmyGroup");
                mLeaveBtn.gameObject.SetActive(true);
                mCreateRankBtn.gameObject.SetActive(false);

                // For each entry with pri 1, fills cur_num with the list size and max_num with the
                // dungeon's team_num. If the auto toggle is on, the first entry's nickname matches
                // the current user's and the team is full, the go-fight event fires once; with
                // team_num 3, three entries start the fight and two do not.
                for (int i = 0; i < mList.Count; i++)
                {
                    FamilySmallTeamValue teamValue1 = mList[i]as FamilySmallTeamValue;
                    if (teamValue1.pri == 1)
                    {
                        FamilyFubenListValue valueVO = mData as FamilyFubenListValue;
                        XmlBpDungeon xmlVo = XmlModel.Get<XmlBpDungeon>(valueVO.fuid);
                        teamValue1.cur_num = mList.Count;
                        teamValue1.max_num = xmlVo.team_num;
                        
                        if (mAutoCheck.value && (mList[0]as FamilySmallTeamValue).nickname == GlobalModel.GetUser().nickname && teamValue1.cur_num >= teamValue1.max_num)
                        {
                            eventHandler("Copy_team_go_fight", null);
                            break;
                        }
                    }
                }
               
            }
            // Assigned last, after the renderer for this list type has been chosen.
            mListContent.DataProvider = mList;
        }
    }
	
	protected UIListContent mListContent;
    private EventHandler mCloseHandler;
    public EventHandler CloseHandler
    {
        set{
            mCloseHandler = value;
        }
    }
  
    public TypeEventHandler eventHandler;
    /// <summary>
    /// Hands mData to the close handler, hides the window, calls DoOpenFamilyFuben on
    /// ArmyGroupModel and turns auto-start off, so a later list commit cannot fire the go-fight
    /// event. For a small-team list, closing also dissolves the team when the user is the first
    /// entry, or leaves it otherwise.
    /// </summary>
    private void OnClose()
    {
        AudioManager.PlayButtonSound();
        if(mCloseHandler!=null)
        {
            mCloseHandler.Invoke(mData);
        }
        this.gameObject.SetActive(false);
        ArmyGroupModel model = ModelManager.GetModel<ArmyGroupModel>();
        model.DoOpenFamilyFuben();
        mAutoCheck.value = false;
        if (mList != null && mList.Count != 0 && mList[0] is FamilySmallTeamValue)
        {
            FamilySmallTeamValue teamValue1 = mList[0] as FamilySmallTeamValue;
            if (teamValue1.userid == GlobalModel.GetUser().id)
            {
                eventHandler("Dissolution_copy_team", null);
            }
            else {
                eventHandler("Out_copy_team", null);
            }
        }
        
    }
    //挑战奖励窗口
    private void OnReward()
    {
        AudioManager.PlayButtonSound();
        eventHandler.Invoke("Open_copy_reward_win", mData);
    }
    //排行规则
    private void OnExplain()
    {
        AudioManager.PlayButtonSound();
        eventHandler.Invoke("Open_copy_explain_win", mData);
    }

    /// <summary>
    /// Sends the dungeon's fuid with the create request, so Data must be a FamilyFubenListValue.
    /// </summary>
    private void OnCreateRank()
    {
        AudioManager.PlayButtonSound();
        FamilyFubenListValue valueVO = mData as FamilyFubenListValue;
        eventHandler.Invoke("Create_copy_team",valueVO.fuid);

    }
    //聊天
    private void OnChat()
    {
        AudioManager.PlayButtonSound();
        ChatModel model = ModelManager.GetModel<ChatModel>();
        // Channel 2 is set on the chat model before the Chat module opens.
        model.DefaultChannel = 2;
        ModuleManager.Show("Chat", ModuleManager.Parent);

    }
    //邀请
    private void OnInvit()
    {
        AudioManager.PlayButtonSound();
    }

    /// <summary>
    /// Leaving dissolves the team for the user who is the first entry and leaves it for anyone
    /// else, matching OnClose. It reads mList[0] as a small-team entry, and CommitList shows this
    /// button only for small-team lists.
    /// </summary>
    private void OnLeave()
    {
        mAutoCheck.value = false;
        AudioManager.PlayButtonSound();
        FamilySmallTeamValue teamValue1 = mList[0] as FamilySmallTeamValue;
        if(teamValue1.userid == GlobalModel.GetUser().id)
        {
            eventHandler.Invoke("Dissolution_copy_team", null);
        }
        else
        {
            eventHandler.Invoke("Out_copy_team", null);
        }
    }

    private void OnRefresh()
    {
        AudioManager.PlayButtonSound();
        eventHandler.Invoke("Refresh_copy_team_win", null);
    }

    /// <summary>
    /// Forwards only the join and go-fight events from list items, unchanged; any other type is
    /// dropped.
    /// </summary>
    private void OnEventHandler(string type,object data)
    {
        switch(type)
        {
            case "Join_copy_team":  
                eventHandler("Join_copy_team", data);
                break;
            case "Copy_team_go_fight":  
                eventHandler("Copy_team_go_fight", data);
                break;
        }
    }

    /// <summary>
    /// Runs on every toggle change, and switching off does nothing. Switching on repeats
    /// CommitList's full-team check at once, without the nickname test, so turning it on with a
    /// full team starts the fight immediately.
    /// </summary>
    private void OnAutoCheckChange()
    {
        
        if (mAutoCheck.value == false)
        {
            return;
        }
        if (mList[0] is FamilySmallTeamValue)
        {

            for (int i = 0; i < mList.Count; i++)
            {
                FamilySmallTeamValue teamValue1 = mList[i] as FamilySmallTeamValue;
                if (teamValue1.pri == 1)
                {
                    FamilyFubenListValue valueVO = mData as FamilyFubenListValue;
                    XmlBpDungeon xmlVo = XmlModel.Get<XmlBpDungeon>(valueVO.fuid);
                    teamValue1.cur_num = mList.Count;
                    teamValue1.max_num = xmlVo.team_num;

                    if (mAutoCheck.value && teamValue1.cur_num >= teamValue1.max_num)
                    {
                        eventHandler.Invoke("Copy_team_go_fight", null);
                        break;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Opens the invite popup with the dungeon's fuid as text, passing this window's transform.
    /// </summary>
    private void OnClickInviteHelper(){
        ArmyGroupCopyInvitePopup.Show((mData as FamilyFubenListValue).fuid.ToString(),this.gameObject.transform);
    }
}
