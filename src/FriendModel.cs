using System.Collections.Generic;

/// <summary>
/// Friends (module "Friend"). 13,11 is the friend list (also used by the treasure map), the rest
/// of block 13 is this model's: 13,1 recommended players, 13,2 friend request, 13,3 send stamina,
/// 13,4 received stamina, 13,5 take one, 13,6 delete, 13,7 search, 13,8 take all, 13,9 give all.
/// Every list reaches the screen through "Check_online_user_succ".
/// </summary>
public class FriendModel : Model
{
    /// <summary>
    /// Friend rows per page; a full list ends with a "more" row (user_id -1) that asks for the
    /// next page.
    /// </summary>
    private const int PAGE_SIZE = 10;

    /// <summary>
    /// Tab asked for by the jump that opens the module.
    /// </summary>
    public static int ShowType;

    /// <summary>
    /// The page the next friend-list request asks for; true invalidate makes its reply extend the
    /// list instead of replacing it.
    /// </summary>
    public int page = 1;
    public bool invalidate;
    /// <summary>
    /// Last page merged into the list, so a repeated reply is not added twice.
    /// </summary>
    public int addToFriendListPage;

    private SocketManager mSocketManager;
    private ListCollection mMyFriends = new ListCollection();
    private MyFriendValue mMoreRow;
    private ListCollection mEnduraces = new ListCollection();
    private int mEnduraceProc;

    public FriendModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(13, 11, OnGetFriend, true);
        mSocketManager.RegisterCallback(13, 1, OnGetUserList, true);
        mSocketManager.RegisterCallback(13, 7, OnGetUserList, true);
        mSocketManager.RegisterCallback(13, 2, OnSendFriendMail, true);
        mSocketManager.RegisterCallback(13, 3, OnSendEndurace, true);
        mSocketManager.RegisterCallback(13, 4, OnOpenFriendEndu, true);
        mSocketManager.RegisterCallback(13, 5, OnGetFriendEndu, true);
        mSocketManager.RegisterCallback(13, 6, OnDelFriend, true);
        mSocketManager.RegisterCallback(13, 8, OnGetReturnFriend, true);
        mSocketManager.RegisterCallback(13, 9, OnGetOneKeyGive, true);
        mMoreRow = new MyFriendValue();
        mMoreRow.user_id = -1;
    }

    private void OnGetFriend(ASObject response, ASObject request)
    {
        // The treasure map asks for the same list without a page; its reply is not ours.
        if (request == null || !request.ContainsKey("page_id"))
        {
            return;
        }
        bool more = invalidate;
        invalidate = false;
        if (!ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            return;
        }
        int pageId = (int)request["page_id"];
        List<MyFriendValue> list = ObjectHelper.Get<List<MyFriendValue>>(response["listvo"]);
        if (more)
        {
            if (list.Count == 0)
            {
                LabelAlert.Show("沒有更多好友");
                page--;
                return;
            }
            if (pageId <= addToFriendListPage)
            {
                return;
            }
        }
        else
        {
            mMyFriends = new ListCollection();
        }
        mMyFriends.Remove(mMoreRow);
        for (int i = 0; i < list.Count; i++)
        {
            mMyFriends.Add(list[i]);
        }
        addToFriendListPage = pageId;
        if (list.Count >= PAGE_SIZE)
        {
            mMyFriends.Add(mMoreRow);
        }
        NotifyAnObserver(FriendEventType.SET_FRIEND_LIST, mMyFriends);
    }

    private void OnGetUserList(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            List<FriendsValue> list = ObjectHelper.Get<List<FriendsValue>>(response["listvo"]);
            NotifyAnObserver(FriendEventType.SET_FRIEND_LIST, new ListCollection(list));
        }
    }

    private void OnSendFriendMail(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            LabelAlert.Show("好友申請已發送");
        }
    }

    private void OnSendEndurace(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            LabelAlert.Show("贈送成功");
            NotifyAnObserver(FriendEventType.SEND_ENDURACE_SUCC, request["user_id"]);
        }
    }

    private void OnOpenFriendEndu(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            mEnduraces = new ListCollection(ObjectHelper.Get<List<FriendEnduraceValue>>(response["listvo"]));
            mEnduraceProc = (int)response["proc"];
            NotifyEnduraces();
        }
    }

    private void OnGetFriendEndu(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            int tid = (int)request["tid"];
            for (int i = 0; i < mEnduraces.Count; i++)
            {
                if ((mEnduraces[i] as FriendEnduraceValue).tid == tid)
                {
                    mEnduraces.RemoveAt(i);
                    break;
                }
            }
            if (mEnduraceProc > 0)
            {
                mEnduraceProc--;
            }
            LabelAlert.Show("領取成功");
            NotifyEnduraces();
        }
    }

    private void OnGetReturnFriend(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            LabelAlert.Show("領取成功");
            // What is left (the day's limit may stop short of all) comes from the server.
            DoOpenFriendEndu();
        }
    }

    private void OnDelFriend(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            // The screen removes the row from the list it shows, which is this model's list.
            NotifyAnObserver(FriendEventType.REMOVE_FRIEND_SUCC, request["user_id"]);
        }
    }

    private void OnGetOneKeyGive(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            // status 1 = stamina can still be sent today.
            for (int i = 0; i < mMyFriends.Count; i++)
            {
                MyFriendValue friend = mMyFriends[i] as MyFriendValue;
                if (friend.status == 1)
                {
                    friend.status = 0;
                    mMyFriends.UpdateItem(friend);
                }
            }
            LabelAlert.Show("贈送成功");
        }
    }

    private void NotifyEnduraces()
    {
        ASObject data = new ASObject();
        data["list"] = mEnduraces;
        data["proc"] = mEnduraceProc;
        NotifyAnObserver(FriendEventType.SET_FRIEND_LIST, data);
    }

    /// <summary>
    /// Starts the friend list over from page 1.
    /// </summary>
    public void CreatFriendList()
    {
        mMyFriends = new ListCollection();
        page = 1;
        invalidate = false;
        addToFriendListPage = 0;
    }

    /// <summary>
    /// The friend with this user id, or null when he is not in the loaded list.
    /// </summary>
    public MyFriendValue GetMyFriends(int userId)
    {
        for (int i = 0; i < mMyFriends.Count; i++)
        {
            MyFriendValue friend = mMyFriends[i] as MyFriendValue;
            if (friend != mMoreRow && friend.user_id == userId)
            {
                return friend;
            }
        }
        return null;
    }

    /// <summary>
    /// obj holds "page_id".
    /// </summary>
    public void DoGetFriend(ASObject obj)
    {
        mSocketManager.PushMessage(13, 11, obj);
    }

    public void DoCheckOnlineUser()
    {
        mSocketManager.PushMessage(13, 1);
    }

    /// <summary>
    /// Friend request: obj holds "suser_id" and "content".
    /// </summary>
    public void DoSendFriendMail(ASObject obj)
    {
        mSocketManager.PushMessage(13, 2, obj);
    }

    /// <summary>
    /// obj holds "user_id", the friend who gets the stamina.
    /// </summary>
    public void DoSendEndurace(ASObject obj)
    {
        mSocketManager.PushMessage(13, 3, obj);
    }

    public void DoOpenFriendEndu()
    {
        mSocketManager.PushMessage(13, 4);
    }

    public void DoGetFriendEndu(int tid)
    {
        ASObject request = new ASObject();
        request["tid"] = tid;
        mSocketManager.PushMessage(13, 5, request);
    }

    public void DoDelFriend(int userId)
    {
        ASObject request = new ASObject();
        request["user_id"] = userId;
        mSocketManager.PushMessage(13, 6, request);
    }

    /// <summary>
    /// obj holds "user_name".
    /// </summary>
    public void DoSearchUser(ASObject obj)
    {
        mSocketManager.PushMessage(13, 7, obj);
    }

    public void DoGetReturnFriend()
    {
        mSocketManager.PushMessage(13, 8);
    }

    public void DoGetOneKeyGive()
    {
        mSocketManager.PushMessage(13, 9);
    }
}
