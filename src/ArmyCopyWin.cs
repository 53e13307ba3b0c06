/*
 * Shows a family dungeon list with a countdown, plus lazily created fight, reward and damage-rank
 * child windows. Setting Data only stores a GetFamilyBpBossListVO and marks it dirty. The next
 * Update runs CommitData, which fills the level label and countdown, orders the list, and starts a
 * one-second timer. That timer counts the VO's ctime down and asks the model to reload the dungeon
 * data once it reaches zero. Every child window reports back through OnEventHandler, which
 * destroys it on its close event. Reward claims go through the model, and its
 * "GetFamilyFubenRewardSuccess" notification updates the matching row.
 */
using UnityEngine;
using ProtoBuf;
using System;
public class ArmyCopyWin : MonoBehaviour{

    private UILabel mLvLabel;

    private UILabel mTimeLabel;

    private UIButton mHurtRank;
    private UIButton mReward;
    private UIButton mGetReward;

    private ArmyCopyExplainWin mCopyExplainWin;

    private GameObject mCopyFightWin;

    private GameObject rewardPreviewGO;

    private GameObject mRankPreviewGO;

    /// <summary>
    /// Set by the Data setter and cleared by Update. CommitData therefore runs on a frame after
    /// Start has looked up the labels and list, even if Data was assigned before Start.
    /// </summary>
    private bool mInvalidData = false;
    private object mData = null;
    private EventHandler mCloseHandler;

    private UIPanel mPanel;
    protected UIListContent mListContent;
    private ArmyGroupModel mModel;

    private ListCollection mListCollection;
    private int mUpdateTimeConst;
    private string mTeamId;
    private int mCreateTeamId;
    private FamilyFuBenValue mCopy;

    void Start()
    {
        mLvLabel = UnityHelper.GetLabel(transform, "LvLabel");
        mTimeLabel = UnityHelper.GetLabel(transform, "LeftInfoLabel/TimeLabel");
        mCopyExplainWin = UnityHelper.Get<ArmyCopyExplainWin>(transform, "ArmyCopyExplainWin");

        mHurtRank = UnityHelper.GetButton(transform, "HurtRank");
        EventDelegate.Add(mHurtRank.onClick, OnHurtRank);

        mReward = UnityHelper.GetButton(transform, "Reward");
        EventDelegate.Add(mReward.onClick, OnReward);

        mGetReward = UnityHelper.GetButton(transform, "PromptCanvas/GetReward");
        EventDelegate.Add(mGetReward.onClick, OnGetReward);

        mPanel = UnityHelper.Get<UIPanel>(transform, "ScrollView");
        mListContent = UnityHelper.Get<UIListContent>(mPanel, "ListContent");
        mListContent.ItemRenderer = AssetManager.LoadAtModule("ArmyCopyItemRenderer", "ArmyGroup");
        mModel = ModelManager.GetModel<ArmyGroupModel>();
        // This observer is removed again in OnDestroy, so the model keeps no callback into a
        // destroyed window.
        mModel.AddObserver("GetFamilyFubenRewardSuccess", OnGetFamilyFuBenRewardSuccess);

        mListContent.eventHandler = OnEventHandler;

        float height = Config.DesignWidth * Screen.height / Screen.width;
        Vector4 mPanelClipRegion;
        mPanelClipRegion = new Vector4();
        Vector4 clip = mPanel.baseClipRegion;
        mPanelClipRegion.x = clip.x;
        mPanelClipRegion.z = clip.z;
        // The clip height is the design width scaled by the screen's aspect, minus 420. For
        // example, with a design width of 720 on a 1080×1920 screen, height is 1280, w is 860 and
        // y is -430 + 20 = -410.
        mPanelClipRegion.w = height - 420;
        mPanelClipRegion.y = -mPanelClipRegion.w / 2 + 20;
        mPanel.baseClipRegion = mPanelClipRegion;

    }

    void OnDestroy()
    {
        // Removes the countdown in case the window is destroyed while the timer is still
        // registered.
        UpdateManager.GetInstance().RemoveTimerHandler(TimerHander);

        if (mModel != null)
        {
            mModel.RemoveObserver("GetFamilyFubenRewardSuccess", OnGetFamilyFuBenRewardSuccess);
            mModel = null;
        }
    }

    void Update()
    {
        if (mInvalidData)
        {
            mInvalidData = false;
            CommitData();
        }
    }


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
            // CommitData expects mData to be a GetFamilyBpBossListVO, and TimerHander reads the
            // same object.
            GetFamilyBpBossListVO info = mData as GetFamilyBpBossListVO;
            mLvLabel.text = "[ffc300]" + "Lv." + info.teachInfo.lv;

            mTimeLabel.text = TimeHelper.GetStringToChinese(info.ctime);
            mListContent.DataProvider = FormatBpBossListFromCollection(info.fblist);
            GoTimer();
        }
    }

    private void GoTimer(System.Object data = null)
    {
        // Removing the handler first keeps repeated CommitData calls from registering the
        // countdown twice. It is also removed in OnClose and OnDestroy.
        CloseTimer();
        UpdateManager.GetInstance().AddTimerHandler(TimerHander, 1f, -1);
    }

    //Copy close 时间显示
    private void TimerHander()
    {
        GetFamilyBpBossListVO info = mData as GetFamilyBpBossListVO;
        // The post-decrement shows the current value and then lowers ctime on the VO held in mData
        // itself. For example, with ctime 1 the label shows 1, ctime becomes 0, and the model is
        // asked to reload the dungeon list.
        mTimeLabel.text = TimeHelper.GetStringToChinese(info.ctime--);
        if (info.ctime <= 0)
        {
            mModel.DoOpenFamilyFuben();
        }

    }

    private void OnClose()
    {
        AudioManager.PlayButtonSound();
        if (mCloseHandler != null)
        {
             // The close callback receives the same data object that was last given to Data.
             mCloseHandler(mData);
        }
        CloseTimer();
        // Clearing the provider empties the list. The next CommitData rebuilds it from the reused
        // collection.
        mListContent.DataProvider = null;
        gameObject.SetActive(false);
    }

    public void CloseTimer()
    {
        UpdateManager.GetInstance().RemoveTimerHandler(TimerHander);
    }

    public EventHandler CloseHandler
    {
        set
        {
            mCloseHandler = value;
        }
    }

    //加入副本的请求回复
    private void OnJoinFuBenTeam(uint type)
    {
        //成功加入
        if (type == 1)
        {
            mModel.OnTeamJoin(mTeamId, 0);
        }
    }

    //创建副本的请求回复
    private void OnCreateFuBenTeam(uint type)
    {
        //加入成功
        if (type == 1)
        {
            mModel.OnMakeTeam(mCreateTeamId);
        }
    }

    //子窗口事件回调
    private void OnEventHandler(string type, object data)
    {
        // Item renderers and the fight, reward and rank child windows all send their events here
        // by name.
        switch (type)
        {
            //点击小队按钮
            case "Open_copy_team_win":
                AddCopyFightWin(data as FamilyBpBossListVO);
                break;
            //复制战斗关闭
            case "CopyFightClose":
                // After the fight window closes, the dungeon list is requested from the model
                // again so the rows reflect the fight.
                if (mCopyFightWin != null)
                {
                    Destroy(mCopyFightWin);
                    mCopyFightWin = null;
                }

                mModel.DoOpenFamilyFuben();
                break;
            //奖励界面
            case "CopyRewardClose":
                if (rewardPreviewGO != null)
                {
                    Destroy(rewardPreviewGO);
                    rewardPreviewGO = null;
                }
                break;
            //伤害排名界面
            case "CopyRankClose":
                if (mRankPreviewGO != null)
                {
                    Destroy(mRankPreviewGO);
                    mRankPreviewGO = null;
                }
                break;

            case "Open_copy_reward_win":
                FamilyBpBossListVO reward = data as FamilyBpBossListVO;
                // Claims the reward of one dungeon by its fuben_id with 0 as the second argument,
                // while OnGetReward passes 0 and 1.
                mModel.DoGetFamilyFubenReward(reward.fuben_id, 0);
                break;
            //创建组队
            case "Create_copy_team":
                break;
            //加入组队
            case "Join_copy_team":

                break;
            //离开组队
            case "Out_copy_team":

                break;
            //解散组队
            case "Dissolution_copy_team":

                break;
            //小队进入战斗
            case "Copy_team_go_fight":

                break;
            //刷新界面
            case "Refresh_copy_team_win":
                //服务器刷新一次数据
                mModel.DoOpenFamilyFuben();
                break;

            case "Open_copy_explain_win":
                // The explanation window is filled from the XmlBpDungeon entry for the model's
                // openTeamFubenID, not from the clicked row.
                mCopyExplainWin.Data = XmlModel.Get<XmlBpDungeon>(mModel.openTeamFubenID);
                mCopyExplainWin.gameObject.SetActive(true);
                break;
                        
            default:
                break;
        }


    }

    /// <summary>
    /// Rebuilds one reused collection in display order: the first dungeon with opend 1, then the
    /// dungeon whose id equals that one's next_eliteid if it has opend 0, then every dungeon with
    /// opend 2. Any other dungeon with opend 0 is dropped. The second pass reads entry 0, so it
    /// is skipped when the first pass added no dungeon.
    /// </summary>
    private ListCollection FormatBpBossListFromCollection(FamilyBpBossListVO[] list)
    {
        // One collection instance is reused across calls, so the DataProvider from the previous
        // CommitData is cleared and refilled here.
        if (mListCollection == null)
        {
            mListCollection = new ListCollection();
        }

        if (mListCollection.Count > 0)
        {
            mListCollection.Clear();
        }

        int count = list.Length;
        //增加可挑战的副本，mListCollection第一位
        for (int i = 0; i < count; i++)
        {
            if (list[i].opend == 1)
            {
                mListCollection.Add(list[i]);
                break;
            }
        }
        //增加通关副本的下一次该挑战副本，mListCollection第二位
        int nextBpId = 0;
        // Example: for the input [A opend 2, B opend 1, C opend 0, D opend 0], where B's
        // next_eliteid equals D's fuben_id, the result is [B, D, A] and C is dropped.
        for (int i = 0; i < count && mListCollection.Count > 0; i++)
        {
            if (list[i].opend == 0)
            {
                FamilyBpBossListVO mListCollection1 = mListCollection[0] as FamilyBpBossListVO;
                // Entry 0's configuration is looked up again for each opend 0 candidate until one
                // matches.
                XmlBpDungeon cBpDungeon = XmlModel.Get<XmlBpDungeon>(mListCollection1.fuben_id);
                if (list[i].fuben_id == cBpDungeon.next_eliteid)
                {
                    nextBpId = cBpDungeon.next_eliteid;
                    mListCollection.Add(list[i]);
                    break;
                }
            }
        }

        // Dungeons with opend 2 are appended in their input order after the one or two entries
        // added above.
        for (int i = 0; i < count; i++)
        {
            if (list[i].opend == 2)
            {
                mListCollection.Add(list[i]);
            }

        }
        return mListCollection;
    }

    //伤害排名
    private void OnHurtRank()
    {
        AddRankPreview();
    }

    //伤害奖励
    private void OnReward()
    {
        AddRewardPreview();
    }

    //领取奖励
    private void OnGetReward()
    {
         bool rewardVisible = false;
         // Scans the model's current list for any dungeon with rstatus 1. If none is found, it
         // shows an alert and sends no request.
         int count = mModel.FamilyBpBossList.fblist.Length;
         for (int i = 0; i < count; i++)
         {
             if (mModel.FamilyBpBossList.fblist[i].rstatus == 1)
             {
                 rewardVisible = true;
                 break;
             }
         }

         if (!rewardVisible)
         {
             LabelAlert.Show("沒有獎勵可以領取");
             return;
         }

         mModel.DoGetFamilyFubenReward(0,1);
    }

    //领取奖励成功
    private void OnGetFamilyFuBenRewardSuccess(System.Object data)
    {
        // The notification data is unboxed as an int dungeon id. Only the first row with that
        // fuben_id gets rstatus 2 and is redrawn.
        int fubenId = (int)data;
        ListCollection list = mListContent.DataProvider;
        int count = list.Count;
        for (int i = 0; i < count; i++)
        {
            if ((list[i] as FamilyBpBossListVO).fuben_id == fubenId)
            {
                (list[i] as FamilyBpBossListVO).rstatus = 2;
                mListContent.DataProvider.UpdateItem(list[i]);
                break;
            }
        }
    }
        
    /// <summary>
    /// 复制战斗窗口
    /// </summary>
    private void AddCopyFightWin(FamilyBpBossListVO data)
    {
        // The fight window is instantiated once under this transform at a fixed local offset.
        // Later clicks reuse it and only push the new row data.
        if (mCopyFightWin == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("ArmyCopyFightWin", "ArmyGroup");

            mCopyFightWin = Instantiate(prefab) as GameObject;
            mCopyFightWin.transform.parent = transform;
            mCopyFightWin.transform.localPosition = new Vector3(-150f, -313f, 0f);
            mCopyFightWin.transform.localScale = Vector3.one;
        }

        ArmyCopyFightWin fightWin = mCopyFightWin.GetComponent<ArmyCopyFightWin>();
        fightWin.eventHandler = OnEventHandler;
        fightWin.Data = data;
    }

    private void AddRewardPreview()
    {
        AudioManager.GetInstance().PlaySound("normal_button");
        if (rewardPreviewGO == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("ArmyCopyRewardWin", "ArmyGroup");

            rewardPreviewGO = Instantiate(prefab) as GameObject;
            rewardPreviewGO.transform.parent = transform;
            rewardPreviewGO.transform.localScale = Vector3.one;
        }

        // The reward window is filled from the model's FamilyBpRewardList each time it is opened,
        // and reports its close through OnEventHandler.
        ArmyCopyRewardWin rewardPreview = rewardPreviewGO.GetComponent<ArmyCopyRewardWin>();
        rewardPreview.Data = mModel.FamilyBpRewardList;
        rewardPreview.eventHandler = OnEventHandler;
    }

    private void AddRankPreview()
    {
        AudioManager.GetInstance().PlaySound("normal_button");
        if (mRankPreviewGO == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("ArmyCopyDangerPopup", "ArmyGroup");

            mRankPreviewGO = Instantiate(prefab) as GameObject;
            mRankPreviewGO.transform.parent = transform;
            mRankPreviewGO.transform.localScale = Vector3.one;
        }

        // The rank popup gets only the event handler here, no data.
        ArmyCopyDangerPopup rankPopup = mRankPreviewGO.GetComponent<ArmyCopyDangerPopup>();
        rankPopup.eventHandler = OnEventHandler;
    }

}
