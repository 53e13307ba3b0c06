/*
 * Client state and server messaging for a two-player treasure map team. The constructor registers
 * socket callbacks for pairs of message codes; each public Do* method pushes a request on one of
 * those pairs. The matching callback checks the action result, then either updates state and
 * notifies observers under a TreasureMapEventType name or shows the server's message. SetData
 * turns a team reply into left and right user slots plus team and fuben ids, which views read
 * through the properties. Invited user ids are kept so that a later friend list marks those
 * friends; Clear resets the team state.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Event names passed to NotifyAnObserver and used as row event types; the views subscribe with
/// literal strings that equal these values.
/// </summary>
public class TreasureMapEventType 
{
    public const string CLICK_INVITE_FRIEND    = "ClickInviteFriend";
    public const string CLICK_REFRESH_FRIEND                = "ClickRefreshFriend";
    public const string GET_FRIEND_SUCCEED    = "GetFriendSucceed";
    public const string DELETE_SUCCEED        = "DeleteSucceed";
    public const string UPDATE_SUCCEED        = "UpdateSucceed";
    public const string JOIN_SUCCEED        = "JoinSucceed";
    public const string QUIT_SUCCEED        = "QuitSucceed";
    public const string START_SUCCEED        = "StartSucceed";
    public const string INVITE_SUCCEED        = "InviteSucceed";

}

public class TreasureMapModel : Model
{
    private SocketManager                mSocketManager;
    
    private TreasureMapUserValue        mLeftUser;
    private TreasureMapUserValue        mRightUser;
    private string                        mTeamID;
    private int                                mFubenID;
    private bool                        mIsCaptain;
    /// <summary>
    /// Set when a join with invite_id 0 succeeds. The next successful check reply then opens the
    /// TreasureMap module instead of sending UPDATE_SUCCEED, and resets the flag.
    /// </summary>
    private bool                        mIsJoin;
    
    private List<MyFriendValue>            mFriends;
    /// <summary>
    /// Ids invited so far. AddInvitedUser does not check for duplicates, and RemoveInvitedUser
    /// drops only the first match.
    /// </summary>
    private List<int>                    mInvitedUsers;

    
    public TreasureMapModel()
    {
        mSocketManager = SocketManager.GetInstance();
        // Each request has a reply pair, e.g. DoCheck pushes 38,2, which is answered in
        // CheckCallback. RefreshCallback and FightCallback have no matching Do* method in this
        // class.
        mSocketManager.RegisterCallback(13,11, GetFriendCallback);
        mSocketManager.RegisterCallback(38, 2, CheckCallback);
        mSocketManager.RegisterCallback(38, 3, InviteCallback);
        mSocketManager.RegisterCallback(38, 4, JoinCallback);
        mSocketManager.RegisterCallback(38, 5, KickCallback);
        mSocketManager.RegisterCallback(38, 6, QuitCallback);
        mSocketManager.RegisterCallback(38, 8, DeleteCallback);
        mSocketManager.RegisterCallback(38, 9, StartCallback);
        mSocketManager.RegisterCallback (100, 121, RefreshCallback);
        mSocketManager.RegisterCallback (100, 122, FightCallback);
        mInvitedUsers = new List<int>();
    }
    
    private void GetFriendCallback(ASObject response, ASObject request)
    {
        // The result is read before the check so that its msg is available for the failure alert.
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        
        if (ActionResult.Check(response["actionResult"])) 
        {
            mFriends = ObjectHelper.Get<List<MyFriendValue>> (response ["listvo"]);
            
            for(int i=0; i<mFriends.Count; ++i)
            {
                // Friends invited earlier get status -1 so their rows start with Invite disabled.
                if (IsInvitedUser (mFriends [i].user_id)) {
                    mFriends [i].status = -1;
                }
            }
            NotifyAnObserver (TreasureMapEventType.GET_FRIEND_SUCCEED, mFriends);
        } 
        else 
        {
            LabelAlert.Show (result.msg);
        }
    }

    private void CheckCallback(ASObject response, ASObject request)
    {
        if(ActionResult.Check(response ["actionResult"]))
        {
            SetData (response);
            // After SetData, if both slots are empty the team is gone: an alert is shown and
            // QUIT_SUCCEED hides the team screen. A failed check shows nothing.
            if(mLeftUser == null && mRightUser == null)
            {
                LabelAlert.Show ("隊伍已經解散");
                NotifyAnObserver (TreasureMapEventType.QUIT_SUCCEED, null);
            } else
            {
                if(mIsJoin)
                {
                    mIsJoin = false;
                    ModuleManager.Show ("TreasureMap");
                } else
                {
                    NotifyAnObserver (TreasureMapEventType.UPDATE_SUCCEED, null);
                }
            }
        }
    }
    
    private void InviteCallback(ASObject response, ASObject request)
    {   
        // Unlike GetFriendCallback, this callback and the others below check the response object
        // itself, not its actionResult field.
        ActionResult result = ObjectHelper.Get<ActionResult>(response);
        if (ActionResult.Check(response))
        {
            // The invited id is read back from the request DoInvite sent. It is recorded so later
            // friend lists mark it, and it is then passed to INVITE_SUCCEED observers.
            int userid = (int)request["invite_id"];
            
            AddInvitedUser(userid);
            
            LabelAlert.Show ("傳送邀請成功");
            NotifyAnObserver(TreasureMapEventType.INVITE_SUCCEED, userid);
        } 
        else 
        {
            LabelAlert.Show(result.msg);
        }
    }
    
    private void JoinCallback(ASObject response, ASObject request)
    {   
        ActionResult result = ObjectHelper.Get<ActionResult>(response);
        if (ActionResult.Check(response))
        {   
            // JOIN_SUCCEED is sent with the request before invite_id is examined. A zero
            // invite_id, which is DoJoin's default, sets mIsJoin and checks the team for the
            // requested fuben; any other value clears mIsJoin without a check.
            NotifyAnObserver(TreasureMapEventType.JOIN_SUCCEED, request);
            int tempInt = (int)request["invite_id"];
            if(tempInt == 0)
            {
                mIsJoin = true;
                DoCheck((int)request["fuben_id"]);
            }else 
            {
                mIsJoin = false;
            }
            
        } 
        else 
        {
            LabelAlert.Show(result.msg);
        }
    }
    
    private void KickCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response);
        if (ActionResult.Check(response))
        {

            // After a kick, the team is re-checked with the stored fuben id. SetData then empties
            // the right slot and drops the kicked id from the invited list.
            DoCheck (mFubenID);
        }
        else 
        {
            LabelAlert.Show(result.msg);
        }
    }
    
    private void QuitCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response);
        if (ActionResult.Check(response))
        {
            LabelAlert.Show ("你已成功離開隊伍");
            NotifyAnObserver(TreasureMapEventType.QUIT_SUCCEED, null);
        }else 
        {
            LabelAlert.Show(result.msg);
        }
    }
    
    private void DeleteCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response);
        if (ActionResult.Check(response))
        {   
            NotifyAnObserver(TreasureMapEventType.DELETE_SUCCEED, null);
        } else
        {
            LabelAlert.Show(result.msg);
        }
    }
    
    private void StartCallback(ASObject response, ASObject request)
    {   
        ActionResult result = ObjectHelper.Get<ActionResult>(response);
        // A successful start does nothing here; START_SUCCEED is sent from FightCallback.
        if (!ActionResult.Check(response))
        {
            LabelAlert.Show(result.msg);
        }
    }
    private void RefreshCallback(ASObject response, ASObject request)
    {   
        // The payload is ignored; any refresh push re-requests the team state for the stored fuben
        // id.
        DoCheck(mFubenID);
    }
    private void FightCallback(ASObject response, ASObject request){
        // No action result is checked here. The battle key goes to BattleTeamModel, then
        // START_SUCCEED hides the team screen.
        string value = response ["battle_key"].ToString ();
        BattleTeamModel btm = ModelManager.GetModel<BattleTeamModel> ();
        btm.StartReportBattle (value);
        NotifyAnObserver (TreasureMapEventType.START_SUCCEED, null);
    }
    public void DoGetFriend()
    {
        mSocketManager.PushMessage(13,11, null);
    }
    
    public void DoCheck(int fubenID)
    {
        ASObject request = new ASObject();
        request ["fuben_id"] = fubenID;
        mSocketManager.PushMessage(38, 2, request);
    }
    
    public void DoInvite(int userid)
    {
        ASObject request = new ASObject();
        request["invite_id"] = userid;
        mSocketManager.PushMessage(38, 3, request);
    }
    
    public void DoJoin(int fubenID, string teamID, int inviteId = 0)
    {
        ASObject request = new ASObject();
        request ["fuben_id"] = fubenID;
        request ["team_id"] = teamID;
        request["invite_id"] = inviteId;
        mSocketManager.PushMessage(38, 4, request);
    }
    
    public void DoKick(int userid)
    {
        ASObject request = new ASObject();
        request["kick_uid"] = userid;
        mSocketManager.PushMessage(38, 5, request);
    }
    
    public void DoQuit()
    {
        mSocketManager.PushMessage(38, 6, null);
    }
    
    public void DoDelete()
    {
        mSocketManager.PushMessage(38, 8, null);
    }
    
    public void DoStart(int fubenID)
    {
        // Client-side guard: a start request is only sent while both slots are filled; otherwise
        // an alert is shown.
        if(mLeftUser == null || mRightUser == null)
        {
            LabelAlert.Show("未達到開戰最低人數");
            return;
        }
        
        ASObject request = new ASObject();
        request ["fuben_id"] = fubenID;
        mSocketManager.PushMessage(38, 9, request);   
    }
    
    /// <summary>
    /// The captain closes by deleting the team, and any other member by quitting it.
    /// </summary>
    public void DoClose()
    {
        if(mIsCaptain)
        {
            DoDelete();
        } else
        {
            DoQuit();
        }
    }
    
    public void SetData(ASObject data)
    {   
        // Index 0 fills the left slot and index 1 the right slot; extra entries are ignored. For
        // example, a one-entry team sets the left user and clears the right, and if the right slot
        // held userid 42 before, 42 is removed from the invited list so it can be marked fresh
        // again.
        List<TreasureMapUserValue> team = ObjectHelper.Get<List<TreasureMapUserValue>>(data["small_team"]);
        if(team.Count > 0)
        {
            mLeftUser = team[0];
        } else
        {
            mLeftUser = null;
        }

        if(team.Count > 1)
        {
            mRightUser = team[1];
        } else
        {
            if(mRightUser != null)
            {
                RemoveInvitedUser(mRightUser.userid);
            }
            mRightUser = null;
        }

        mTeamID = data["team_id"].ToString();
        // The cast throws unless fuben_id arrives as a boxed int.
        mFubenID = (int)data["fuben_id"];
    }
    
    public void AddInvitedUser(int userid)
    {
        mInvitedUsers.Add(userid);
    }
    
    public void RemoveInvitedUser(int userid)
    {
        for(int i=0; i<mInvitedUsers.Count; ++i)
        {
            if(mInvitedUsers[i] == userid)
            {
                mInvitedUsers.RemoveAt(i);
                return;
            }
        }
    }
    
    public bool IsInvitedUser(int userid)
    {
        for(int i=0; i<mInvitedUsers.Count; ++i)
        {
            if(mInvitedUsers[i] == userid)
            {
                return true;
            }
        }
        
        return false;
    }
    
    /// <summary>
    /// The cached friend list and the socket callbacks are left untouched, so the model keeps
    /// receiving replies after Clear.
    /// </summary>
    public void Clear()
    {
        mLeftUser = null;
        mRightUser = null;
        mTeamID = string.Empty;
        mFubenID = 0;
        mIsCaptain = false;
        mIsJoin = false;
        mInvitedUsers.Clear();
    }
    
    public TreasureMapUserValue LeftUserValue { get { return mLeftUser; }}
    public TreasureMapUserValue RightUserValue { get { return mRightUser; }}
    public string TeamID { get { return mTeamID; }}
    public int FubenID { get { return mFubenID; }}
    
    /// <summary>
    /// Only this setter changes the flag to true; Clear resets it to false.
    /// </summary>
    public bool IsCaptain
    {
        get
        {
            return mIsCaptain;
        }
        set
        {
            mIsCaptain = value;
        }
    }

    
}

/// <summary>
/// One team member as sent in small_team. TreasureMapUser draws hero_id, fname, nickname and
/// battle_num, while kick and invite bookkeeping use userid.
/// </summary>
public class TreasureMapUserValue
{
    public string    nickname;
    public int     pri;
    public int     id;
    public int     userid;
    public int     hero_id;
    public int     level;
    public int     battle_num;
    
    public int        fid;
    public string    fname;
    
}
