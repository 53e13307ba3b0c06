/*
 * Wraps the socket messages of command group 43. Each Do method pushes a request with a subcommand
 * from 1 to 15, and the callback registered for that subcommand in the constructor checks the
 * action result, converts the response with ObjectHelper and notifies observers with a
 * WarFamilyEventType. Most callbacks deliver the converted object, two deliver the original
 * request and two deliver null. Battle info, win-award info, the dojo of the last opened battle
 * info and the end time from the info response are cached for views.
 */
using UnityEngine;
using System.Collections.Generic;

public class WarFamilyModel : Model
{
    /// <summary>
    /// Shared socket singleton: requests leave through PushMessage and responses return to the
    /// callbacks registered with it.
    /// </summary>
    private SocketManager mSocketManager;
    //开启战斗界面返回信息
    private WarHeroInfoValue mWarHeroInfo = null;
    //打开胜场奖励界面信息
    private WarWinAwardInfoValue mWarWinAwardInfo = null;
    //挑战道场id
    private int mWarJodo;

    /// <summary>
    /// --胜利场数领取奖励
    /// </summary>
    private List<XmlAllTeamFighWinGift> mXmls;

    /// <summary>
    /// Taken from "mtime" in the subcommand 1 response and exposed through EndTime.
    /// </summary>
    private int mEndTime;
    #region
    public WarFamilyModel()
    {
        mSocketManager = SocketManager.GetInstance();
        // Each subcommand of group 43 maps to one callback below; a Do method and its callback
        // must use the same subcommand number.
        mSocketManager.RegisterCallback(43, 1, OpenWarfamilyInfoCallback, true);
        mSocketManager.RegisterCallback(43, 2, SetWarFamilyFireCallback, true);
        mSocketManager.RegisterCallback(43, 3, OpenWarFamilyBattleInfoCallback, true);
        mSocketManager.RegisterCallback(43, 4, RefreshWarFamilyBattleInfoCallback, true);
        mSocketManager.RegisterCallback(43, 5, GoldWarFamilyBattleNumCallback, true);
        mSocketManager.RegisterCallback(43, 6, BattleWarFamilyArmyCallback, true);
        mSocketManager.RegisterCallback(43, 7, BattleWarFamilyAutoCallback, true);
        mSocketManager.RegisterCallback(43, 8, OpenWarFamilyWinAwardCallback, true);
        mSocketManager.RegisterCallback(43, 9, GiveWarFamilyWinAwardCallback, true);
        mSocketManager.RegisterCallback(43, 10, GetWarFamilyBattleRecordCallback, true);
        mSocketManager.RegisterCallback(43, 11, GetWarFamilyRankDojoallback, true);
        mSocketManager.RegisterCallback(43, 12, GetWarFamilyRankPeopleCallback, true);
        mSocketManager.RegisterCallback(43, 13, GetWarFamilyRankFamilyCallback, true);
        mSocketManager.RegisterCallback(43, 14, GetWarFamilyBattleUserSooreCallback, true);
        mSocketManager.RegisterCallback(43, 15, GetWarFamilyUseRankrSooreCallback, true);

    
        // The win-reward table is read once here; only the AllTeamFightWinGiftXmls setter replaces
        // it later.
        mXmls = XmlModel.GetAll<XmlAllTeamFighWinGift>();
    }

    /// <summary>
    /// 胜利场数，xml
    /// </summary>
    public List<XmlAllTeamFighWinGift> AllTeamFightWinGiftXmls
    {
        get { return mXmls; }
        set { mXmls = value; }
    }

    /// <summary>
    /// 获取幫派大战基本信息
    /// </summary>
    public void DoOpenWarFamilyInfo(int dojo)
    {
        ASObject data = new ASObject();
        data["dojo"] = dojo;
        mSocketManager.PushMessage(43, 1, data);
    }

    private void OpenWarfamilyInfoCallback(ASObject response, ASObject reques)
    {
        if (ActionResult.Check(response["actionResult"]))
        {
            // Only the converted info list reaches observers, not the whole response.
            List<WarFamilyListValue> temp = ObjectHelper.Get<List<WarFamilyListValue>>(response["info"]);
            // Unboxing with (int) requires "mtime" to hold an int; a long or double stored there
            // would throw InvalidCastException.
            mEndTime = (int)response["mtime"];

            NotifyAnObserver(WarFamilyEventType.OPEN_WAR_FAMILY_INFO, temp);
        }
    }

    /// <summary>
    /// 进入集火
    /// </summary>
    public void DoSetWarFamilyFire(int dojo)
    {
        ASObject data = new ASObject();
        data["dojo"] = dojo;
        mSocketManager.PushMessage(43, 2, data);
    }

    private void SetWarFamilyFireCallback(ASObject response, ASObject reques)
    {
        // This callback checks the whole response rather than its "actionResult" entry, and passes
        // the request on so observers see the dojo they asked for.
        if (ActionResult.Check(response))
        {
            NotifyAnObserver(WarFamilyEventType.SET_WAR_FAMILY_FIRE, reques);
        }
    }

    /// <summary>
    /// 获取挑战页面信息
    /// </summary>
    public void DoOpenWarFamilyBattleInfo(int dojo)
    {
        ASObject data = new ASObject();
        data["dojo"] = dojo;
        mSocketManager.PushMessage(43, 3, data);
    }

    private void OpenWarFamilyBattleInfoCallback(ASObject response, ASObject reques)
    {
        if (ActionResult.Check(response["actionResult"]))
        {
            mWarHeroInfo = ObjectHelper.Get<WarHeroInfoValue>(response);
            // The dojo comes from the request, so WarJodo follows the last successful open; the
            // refresh callback replaces the hero info but leaves WarJodo unchanged.
            mWarJodo = (int)reques["dojo"];
            NotifyAnObserver(WarFamilyEventType.OPEN_WAR_FAMILY_BATTLE_INFO, mWarHeroInfo);
        }
    }

    /// <summary>
    /// 刷新对手列表
    /// </summary>
    public void DoRefreshWarFamilyBattleInfo(int dojo)
    {
        ASObject data = new ASObject();
        data["dojo"] = dojo;
        mSocketManager.PushMessage(43, 4, data);
    }

    private void RefreshWarFamilyBattleInfoCallback(ASObject response, ASObject reques)
    {
        if (ActionResult.Check(response["actionResult"]))
        {
            mWarHeroInfo = ObjectHelper.Get<WarHeroInfoValue>(response);
            NotifyAnObserver(WarFamilyEventType.REFRESH_WAR_FAMILY_BATTLE_INFO, mWarHeroInfo);
        }
    }

    /// <summary>
    /// 增加挑战次数
    /// </summary>
    public void DoGoldWarFamilyBattleNum()
    {
        mSocketManager.PushMessage(43, 5, null);
    }

    private void GoldWarFamilyBattleNumCallback(ASObject response, ASObject reques)
    {
        if (ActionResult.Check(response))
        {
            // Observers get null and must update their own counters, as the select controller
            // does.
            NotifyAnObserver(WarFamilyEventType.GOLD_WAR_FAMILY_BATTLE_NUM, null);
        }
    }

    /// <summary>
    /// 单人战斗
    /// </summary>
    public void DoBattleWarFamilyArmy(int dojo, int id)
    {
        ASObject data = new ASObject();
        data["dojo"] = dojo;
        data["id"] = id;
        mSocketManager.PushMessage(43, 6, data);
    }

    private void BattleWarFamilyArmyCallback(ASObject response, ASObject reques)
    {
        if (ActionResult.Check(response["actionResult"]))
        {
            // The converted WarBattleValue carries the battle_key that views pass to ReportModel.
            WarBattleValue temp = ObjectHelper.Get<WarBattleValue>(response);
            NotifyAnObserver(WarFamilyEventType.BATTLE_WAR_FAMILY_ARMY, temp);
        }
    }

    /// <summary>
    /// 讨伐敌寇
    /// </summary>
    public void DoBattleWarFamilyAuto(int dojo)
    {
        ASObject data = new ASObject();
        data["dojo"] = dojo;
        mSocketManager.PushMessage(43, 7, data);
    }

    private void BattleWarFamilyAutoCallback(ASObject response, ASObject reques)
    {
        if (ActionResult.Check(response))
        {
            NotifyAnObserver(WarFamilyEventType.BATTLE_WAR_FAMILY_AUTO, null);
        }
    }

    /// <summary>
    /// 打开胜利场数奖励信息
    /// </summary>
    public void DoOpenWarFamilyWinAward()
    {
        mSocketManager.PushMessage(43, 8, null);
    }

    private void OpenWarFamilyWinAwardCallback(ASObject response,ASObject reques)
    {
        if (ActionResult.Check(response["actionResult"]))
        {
            mWarWinAwardInfo = ObjectHelper.Get<WarWinAwardInfoValue>(response);
            // The red-dot check runs before observers receive the info, so both work from the same
            // cached mWarWinAwardInfo.
            CheckWarFamilyWinAwardRedDot();
            NotifyAnObserver(WarFamilyEventType.OPEN_WARD_FAMILY_WIN_AWARD, mWarWinAwardInfo);
        }
    }
    /// <summary>
    /// 检查胜利红点
    /// </summary>
    public void CheckWarFamilyWinAwardRedDot()
    {
        // Builds a status for each table row: 1 when wimNum has reached the row id, then 2 when
        // that id appears in awardId. The result is true if any row stays at 1. With wimNum 5, row
        // ids 3, 5 and 10, and awardId [3], the statuses are 2, 1 and 0, so the red dot is on.
        // mWarWinAwardInfo and its awardId must be set before this is called.
        bool result = false;
        for (int i = 0; i < mXmls.Count; i++)
        {
            WarFamilyWinRewardItemValue temp = new WarFamilyWinRewardItemValue();
            temp.info = mXmls[i];
            temp.status = mWarWinAwardInfo.wimNum >= mXmls[i].id ? 1 : 0;
            temp.winNum = mWarWinAwardInfo.wimNum;
            if (mWarWinAwardInfo.awardId.Count > 0)
            {
                for (int j = 0; j < mWarWinAwardInfo.awardId.Count; j ++)
                {
                    if (mWarWinAwardInfo.awardId[j] == temp.info.id)
                    {
                        temp.status = 2;
                    }
                }
            }
            if (temp.status == 1)
            {
                result = true; 
            }
        }
        NotifyAnObserver(WarFamilyEventType.CHECK_WAR_FAMILY_WIN_AWARD_RED_DOT, result);
    }

    /// <summary>
    /// 领取胜利场数奖励
    /// </summary>
    public void DoGiveWarFamilyWinAward(int awardIid)
    {
        ASObject data = new ASObject();
        data["awardId"] = awardIid;
        mSocketManager.PushMessage(43, 9, data);
    }

    private void GiveWarFamilyWinAwardCallback(ASObject response, ASObject reques)
    {
        if (ActionResult.Check(response))
        {
            // The request is passed on so observers know which awardId was claimed.
            NotifyAnObserver(WarFamilyEventType.GIVE_WARD_FAMILY_WIN_AWARD, reques);
        }
    }

    /// <summary>
    /// 获取战报
    /// </summary>
    public void DoGetWarFamilyBattleRecord()
    {
        mSocketManager.PushMessage(43, 10, null);
    }

    private void GetWarFamilyBattleRecordCallback(ASObject response, ASObject reques)
    {
        if (ActionResult.Check(response["actionResult"]))
        {
            WarBattleRecordInfoValue temp = ObjectHelper.Get<WarBattleRecordInfoValue>(response);
            NotifyAnObserver(WarFamilyEventType.GET_WAR_FAMILY_BATTLE_RECORD, temp);
        }
    }

    /// <summary>
    /// 获取军团道场排行
    /// </summary>
    public void DoGetWarFamilyRankDojo()
    {
        mSocketManager.PushMessage(43, 11, null);
    }

    private void GetWarFamilyRankDojoallback(ASObject response, ASObject reques)
    {
        if (ActionResult.Check(response["actionResult"]))
        {
            WarFamilyAllValue temp = ObjectHelper.Get<WarFamilyAllValue>(response);
            NotifyAnObserver(WarFamilyEventType.GET_WAR_FAMILY_RANK_DOJO, temp);
        }
    }

    /// <summary>
    /// 获取个人获得道场排行
    /// </summary>
    public void DoGetWarFamilyRankPeople()
    {
        mSocketManager.PushMessage(43, 12, null);
    }

    private void GetWarFamilyRankPeopleCallback(ASObject response, ASObject reques)
    {
        if (ActionResult.Check(response["actionResult"]))
        {
            // Personal and family rankings both arrive as WarPeopleValue.
            WarPeopleValue temp = ObjectHelper.Get<WarPeopleValue>(response);
            NotifyAnObserver(WarFamilyEventType.GET_WAR_FAMILY_RANK_PEOPLE, temp);
        }
    }

    /// <summary>
    /// 获取军团获得道场排行
    /// </summary>
    public void DoGetWarFamilyRankFamily()
    {
        mSocketManager.PushMessage(43, 13, null);
    }

    private void GetWarFamilyRankFamilyCallback(ASObject response, ASObject reques)
    {
        if (ActionResult.Check(response["actionResult"]))
        {
            WarPeopleValue temp = ObjectHelper.Get<WarPeopleValue>(response);
            NotifyAnObserver(WarFamilyEventType.GET_WAR_FAMILY_RANK_FAMILY, temp);
        }
    }
    /// <summary>
    /// 取得战报个人消息
    /// </summary>
    public void DoGetWarFamilyBattleUserScore(int todojo,string toaccountid)
    {
        // The "to" fields name the dojo and account being looked up.
        ASObject data = new ASObject();
        data["todojo"] = todojo;
        data["toaccountid"] = toaccountid;
        mSocketManager.PushMessage(43, 14, data);
    }

    private void GetWarFamilyBattleUserSooreCallback(ASObject response, ASObject reques)
    {
        if (ActionResult.Check(response["actionResult"]))
        {
            WarFamilyCheckUserDetailValue temp = ObjectHelper.Get<WarFamilyCheckUserDetailValue>(response);
            NotifyAnObserver(WarFamilyEventType.GET_WAR_FAMILY_BATTLE_USRE_SCORE, temp);
        }
    }

    /// <summary>
    /// 获取排行榜个人信息
    /// </summary>
    public void DoGetWarFamilyUserRankScore(int tofamilyId, int toserverid, string toaccountid)
    {
        ASObject data = new ASObject();
        data["tofamilyId"] = tofamilyId;
        data["toserverid"] = toserverid;
        data["toaccountid"] = toaccountid;
        mSocketManager.PushMessage(43, 15, data);
    }

    private void GetWarFamilyUseRankrSooreCallback(ASObject response, ASObject reques)
    {
        if (ActionResult.Check(response))
        {
            // Subcommand 15 delivers only the ActionResult read from the response.
            ActionResult temp = ObjectHelper.Get<ActionResult>(response);
            NotifyAnObserver(WarFamilyEventType.GET_WAR_FAMILY_USRE_RANK_SCORE, temp);
        }
    }
    #endregion

    public WarHeroInfoValue WarHeroInfo
    {
        get
        {
            return mWarHeroInfo;
        }
        set
        {
            mWarHeroInfo = value;
        }
    }

    /// <summary>
    /// Set on each successful battle info open; the setter lets other code choose the dojo used by
    /// later requests.
    /// </summary>
    public int WarJodo
    {
        get { return mWarJodo; }
        set { mWarJodo = value; }
    }

    public WarWinAwardInfoValue WarWinAwardInfo
    {
        get { return mWarWinAwardInfo; }
        set { mWarWinAwardInfo = value; }
    }

    public int EndTime
    {
        get { return mEndTime; }
        set { mEndTime = value; }
    }
}
