/*
 * Keeps the client state for the cross-server war and exchanges messages with the server through
 * SocketManager. Each public Do method pushes a request under command group 40, and the matching
 * callback registered in the constructor parses the reply and notifies observers by event name.
 * Battle-report lists for the preliminary and the three final rounds all use one accumulator
 * (mRecords, mIsEnd, mRecordPage), so ResetRecord has to run before a new list is opened. Several
 * callbacks also cache values that views read back through the properties: day statuses,
 * countdown, sign status, party status and chat cost.
 */
using System.Collections.Generic;

/// <summary>
/// 跨服战数据处理
/// </summary>
public class GroupWarModel : Model
{
    public static int OPEN_TYPE = 0;

    /// <summary>
    /// Replaced as a whole by each successful SignListCallback and passed to observers.
    /// </summary>
    private List<GroupWarSignValue> mSignList;              //报名列表
    private List<GroupWarPlayerRankValue> mPlayerRanks;     //个人排行
    private List<GroupWarFamilyRankValue> mFamilyRanks;     //强力军团排行
    /// <summary>
    /// Accumulates report pages across the chained paging requests of PreliminaryCallback,
    /// Final1Callback, Final2Callback and Final3Callback; only ResetRecord empties it.
    /// </summary>
    private ListCollection mRecords;                        //战报记录
    /// <summary>
    /// Set once the last page or an empty page arrives; while it is true, the Do methods for paged
    /// report types return without sending until ResetRecord clears it.
    /// </summary>
    private bool mIsEnd;                                    //结束记录
    /// <summary>
    /// Page number of the most recently received report page; starts at 1 and returns to 1 in
    /// ResetRecord.
    /// </summary>
    private int mRecordPage = 1;                            //战报记录当前页
    /// <summary>
    /// Stays -1 until a Final2 reply of type 0 or 3 supplies signf.
    /// </summary>
    private int mFinalSignStatus = -1;                      //决赛报名状态
    /// <summary>
    /// Stays -1 until Final3Callback reads canget; GroupWarPalaceInfo enables its party button only
    /// at 1 and shows the claimed text at 2.
    /// </summary>
    private int mPartyStatus = -1;                          //城主宴状态
    private bool mIsStart;                                  //跨服战是否开始
    private bool mPreliminaryFinish;                        //初提前结束
    /// <summary>
    /// Overwritten by every reply that carries ctime: preliminary type 1, Final1 with an ak_unique,
    /// Final2 type 1 and Final3 fight rounds; views can also set it through CountTime.
    /// </summary>
    private int mCountTime;                                 //战斗倒计时
    /// <summary>
    /// Set only by the round 0 reply of Final3.
    /// </summary>
    private int mFinalTime;                                 //决赛当前时间戳
    /// <summary>
    /// No callback here reads or writes it; views store the selected day through the Day property.
    /// </summary>
    private int mDay = -1;                                  //预选赛按天查看
    /// <summary>
    /// Used until OpenChatCallback replaces it with the gold value from the reply.
    /// </summary>
    private int mChatCost = 5;                              //聊天价格
    /// <summary>
    /// Per-day statuses from InitCallback, indexed by day minus one in GetDayStatus.
    /// </summary>
    private int[] mDayStatus;                               //对阵状态

    private SocketManager mSocket;

    public GroupWarModel()
    {
        // The shared instance is used both to register callbacks and to push requests, including
        // the follow-up page requests sent from inside callbacks.
        mSocket = SocketManager.GetInstance();
        // Each reply to command (40, n) is routed to the callback named on the same line;
        // callbacks receive the request object that was sent, which the paging code reuses to ask
        // for the next page.
        mSocket.RegisterCallback(40, 1, InitCallback);
        mSocket.RegisterCallback(40, 2, SignListCallback);
        mSocket.RegisterCallback(40, 3, SignCallback);
        mSocket.RegisterCallback(40, 4, RefreshCallback);
        mSocket.RegisterCallback(40, 5, AdditionCallback);
        mSocket.RegisterCallback(40, 6, PlayerRankCallback);
        mSocket.RegisterCallback(40, 7, FamilyRankCallback);
        mSocket.RegisterCallback(40, 8, PreliminaryCallback);
        mSocket.RegisterCallback(40, 9, Final1Callback);
        mSocket.RegisterCallback(40, 10, Final2Callback);
        mSocket.RegisterCallback(40, 11, Final2SignCallback);
        mSocket.RegisterCallback(40, 12, Final3Callback);
        mSocket.RegisterCallback(40, 13, CelebrationCallback);
        mSocket.RegisterCallback(40, 14, CelebrationRewardCallback);
        mSocket.RegisterCallback(40, 17, StoreInitCallback);
        mSocket.RegisterCallback(40, 18, StoreBuyCallback);
        mSocket.RegisterCallback(40, 19, StoreRefreshCallback);
        mSocket.RegisterCallback(40, 21, DetailCallback);
        mSocket.RegisterCallback(40, 22, OpenChatCallback);
        mSocket.RegisterCallback(40, 23, SendChatCallback);
        // Chat updates arrive under group 130 as server pushes rather than as replies to a Do
        // call.
        mSocket.RegisterCallback(130, 3, UpdateChatCallback);

        // Created once and reused; ResetRecord clears it instead of replacing it, so observers
        // holding this reference keep seeing later pages.
        mRecords = new ListCollection();
    }

    #region CallBack
    //初始化
    private void InitCallback(ASObject response, ASObject request)
    {
        // The reply's listvo is converted to GroupWarValue only when the result check passes;
        // otherwise nothing is cached or notified.
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            GroupWarValue initValue = ObjectHelper.Get<GroupWarValue>(response["listvo"]);
            // The war counts as started only when showinfo.flag is exactly 1.
            mIsStart = (initValue.showinfo.flag == 1);
            // Kept for GetDayStatus.
            mDayStatus = initValue.round;

            NotifyAnObserver("InitSucceed", initValue);
        }
    }

    //报名列表返回
    private void SignListCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            mSignList = ObjectHelper.Get<List<GroupWarSignValue>>(response["listvo"]);
            NotifyAnObserver("GetSignListSucceed", mSignList);
        }
    }

    //报名
    private void SignCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response))
        {
            NotifyAnObserver("SignSucceed", null);
        }
    }

    //刷新
    private void RefreshCallback(ASObject response, ASObject request)
    {
        // The message is shown whatever the result code is, and no observer is notified.
        ActionResult result = ObjectHelper.Get<ActionResult>(response);
        LabelAlert.Show(result.msg);
    }

    //加成属性
    private void AdditionCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            GroupWarAdditionValue value = new GroupWarAdditionValue();
            // The attribute list and order_num sit side by side in the reply, so they are merged
            // into one GroupWarAdditionValue for observers.
            value.listvo = ObjectHelper.Get<List<GroupWarAttributeValue>>(response["listvo"]);
            value.order_num = (int)response["order_num"];

            NotifyAnObserver("GetAdditionSucceed", value);
        }
    }

    //玩家排行
    private void PlayerRankCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            mPlayerRanks = ObjectHelper.Get<List<GroupWarPlayerRankValue>>(response["listvo"]);
            NotifyAnObserver("GetPlayerRankSucceed", mPlayerRanks);
        }
    }

    //军团排行
    private void FamilyRankCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            mFamilyRanks = ObjectHelper.Get<List<GroupWarFamilyRankValue>>(response["listvo"]);
            NotifyAnObserver("GetFamilyRankSucceed", mFamilyRanks);
        }
    }

    //预选赛战报
    private void PreliminaryCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            // The reply is interpreted by the type that was sent in the request, not by anything
            // in the response.
            int type = (int)request["type"];

            // Type 1 returns the current fight list together with the finish flag and the
            // countdown, without paging.
            if (type == 1)
            {
                List<GroupWarReportValue> three = ObjectHelper.Get<List<GroupWarReportValue>>(response["listvo"]);
                // A finish value of 1 marks the preliminary as over early; any other value clears
                // the flag.
                mPreliminaryFinish = ((int)response["finish"] == 1);
                mCountTime = (int)response["ctime"];
                NotifyAnObserver("GetPreliminaryThreeSucceed", three);
            }
            else if (type > 1)
            {
                // A single Do call with page 1 drives itself up to page 3. With pagecount 5, pages
                // 1 and 2 each append and request the next page, and page 3 appends and notifies
                // once with all three pages; with pagecount 2, page 2 sets mIsEnd and notifies at
                // once.
                int page = (int)request["page"];
                int pagecount = (int)response["pagecount"];
                List<GroupWarReportValue> records = ObjectHelper.Get<List<GroupWarReportValue>>(response["listvo"]);

                // The list ends on the reported last page or on an empty page; an empty page
                // appends nothing.
                if (pagecount == page || records.Count == 0)
                {
                    mIsEnd = true;
                }

                if (records.Count > 0)
                {
                    // Appends at the end, so earlier pages keep their order.
                    mRecords.Insert(mRecords.Count, records);
                }

                // Observers get the accumulated collection when the list ended before page 3 or
                // when page 3 is reached; pages after 3 are appended without this notification.
                if ((mIsEnd && page < 3) || page == 3)
                {
                    NotifyAnObserver("GetRecordSucceed", mRecords);
                }

                // Automatic follow-up stops at page 3; the same request object is sent again with
                // its page raised by one.
                if (!mIsEnd && page < 3)
                {
                    request["page"] = page + 1;
                    mSocket.PushMessage(40, 8, request);
                }

                // Assigned after the follow-up is sent, so it holds the page just received, not
                // the one just requested.
                mRecordPage = page;
            }
        }
    }

    //决赛第1轮返回
    private void Final1Callback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            // cityid 0 selects the owner list or the paged reports; any other cityid asks for one
            // city's groups and fight.
            int cityid = (int)request["cityid"];

            if (cityid == 0)
            {
                int round = (int)request["round"];

                // Round 0 returns city owners; rounds 1, 8, 16 and 32 are paged report lists
                // handled as in PreliminaryCallback.
                if (round == 0)
                {
                    List<GroupWarBuildingInfoValue> citys = ObjectHelper.Get<List<GroupWarBuildingInfoValue>>(response["citylist"]);
                    NotifyAnObserver("GetCityMasterSucceed", citys);
                }
                else if (round == 1 || round == 8 || round == 16 || round == 32)
                {
                    int page = (int)request["page"];
                    int pagecount = (int)response["pagecount"];
                    List<GroupWarReportValue> records = ObjectHelper.Get<List<GroupWarReportValue>>(response["listvo"]);

                    if (pagecount == page || records.Count == 0)
                    {
                        mIsEnd = true;
                    }

                    if (records.Count > 0)
                    {
                        mRecords.Insert(mRecords.Count, records);
                    }

                    if ((mIsEnd && page < 3) || page == 3)
                    {
                        NotifyAnObserver("GetRecordSucceed", mRecords);
                    }

                    if (!mIsEnd && page < 3)
                    {
                        request["page"] = page + 1;
                        // Follow-up pages for this flow go back through command 9.
                        mSocket.PushMessage(40, 9, request);
                    }

                    mRecordPage = page;
                }
            }
            else
            {
                string ak_unique = (string)request["ak_unique"];
                // battlelist is a list of lists; only its first inner list reaches observers, and
                // nothing is sent when it is empty.
                List<List<GroupWarGroupInfoValue>> infos = ObjectHelper.Get<List<List<GroupWarGroupInfoValue>>>(response["battlelist"]);

                if (infos.Count > 0)
                {
                    NotifyAnObserver("GetCityInfoSucceed", infos[0]);
                }

                // The fight list and countdown are read only when the request's ak_unique differs
                // from the empty string.
                if (ak_unique != string.Empty)
                {
                    List<GroupWarReportValue> three = ObjectHelper.Get<List<GroupWarReportValue>>(response["listvo"]);
                    mCountTime = (int)response["ctime"];
                    NotifyAnObserver("GetCityFightSucceed", three);
                }
            }
        }
    }

    //决赛第2轮返回
    private void Final2Callback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            // Type 0 reads the city list and sign data, 1 the current fight, 2, 4, 5 and 6 paged
            // reports, 3 the sign status; any other type does nothing.
            int type = (int)request["type"];

            if (type == 0)
            {
                int cityid = (int)request["cityid"];
                List<GroupWarBuildingInfoValue> citys = ObjectHelper.Get<List<GroupWarBuildingInfoValue>>(response["citylist"]);
                GroupWarSigndataValue sign = ObjectHelper.Get<GroupWarSigndataValue>(response["signdata"]);
                // Sign status is refreshed on every type 0 reply, whether or not a single city was
                // asked for.
                mFinalSignStatus = sign.signf;

                if (cityid == 0)
                {
                    NotifyAnObserver("GetStrongholdMasterSucceed", citys);
                }
                else
                {
                    GroupWarStrongholdMasterValue master = new GroupWarStrongholdMasterValue();

                    // Linear search for the building whose cityid matches the request; if none
                    // matches, building_info keeps its default.
                    for (int i = 0; i < citys.Count; i++)
                    {
                        if (citys[i].cityid == cityid)
                        {
                            master.building_info = citys[i];
                            break;
                        }
                    }

                    // herovo is attached even when no building matched.
                    master.five_hero = ObjectHelper.Get<List<GroupWarStrongholdHeroValue>>(response["herovo"]);
                    NotifyAnObserver("GetStrongholdInfoSucceed", master);
                }
            }
            else if (type == 1)
            {
                List<GroupWarReportValue> three = ObjectHelper.Get<List<GroupWarReportValue>>(response["listvo"]);
                mCountTime = (int)response["ctime"];
                NotifyAnObserver("GetStrongholdFightSucceed", three);
            }
            else if (type == 2 || type == 4 || type == 5 || type == 6)
            {
                int page = (int)request["page"];
                int pagecount = (int)response["pagecount"];
                List<GroupWarReportValue> records = ObjectHelper.Get<List<GroupWarReportValue>>(response["listvo"]);

                if (pagecount == page || records.Count == 0)
                {
                    mIsEnd = true;
                }

                if (records.Count > 0)
                {
                    mRecords.Insert(mRecords.Count, records);
                }

                if ((mIsEnd && page < 3) || page == 3)
                {
                    NotifyAnObserver("GetRecordSucceed", mRecords);
                }

                if (!mIsEnd && page < 3)
                {
                    request["page"] = page + 1;
                    // Follow-up pages for this flow go back through command 10.
                    mSocket.PushMessage(40, 10, request);
                }

                mRecordPage = page;
            }else if (type == 3)
            {
                // Type 3 only refreshes the sign status and passes it on.
                GroupWarSigndataValue sign = ObjectHelper.Get<GroupWarSigndataValue>(response["signdata"]);
                mFinalSignStatus = sign.signf;
                NotifyAnObserver("GetStrongholdSignSucceed", sign);
            }
        }
    }

    //决赛第2轮报名返回
    private void Final2SignCallback(ASObject response, ASObject request)
    {
        // The server message is always shown; observers hear of success only when result is 1.
        ActionResult result = ObjectHelper.Get<ActionResult>(response);
        LabelAlert.Show(result.msg);

        if (result.result == 1)
        {
            NotifyAnObserver("StrongholdSignSucceed", null);
        }
    }

    //决赛第3轮返回
    private void Final3Callback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            // canget is cached on every successful reply whatever the round, and
            // GroupWarPalaceInfo reads it through PartyStatus.
            mPartyStatus = (int)response["canget"];
            int round = (int)request["round"];

            // Round 0 reads city owners, the palace battle list and downtime, then sends two
            // separate notifications, owners first.
            if (round == 0)
            {
                List<GroupWarBuildingInfoValue> citys = ObjectHelper.Get<List<GroupWarBuildingInfoValue>>(response["citylist"]);
                List<GroupWarGroupInfoValue> infos = ObjectHelper.Get<List<GroupWarGroupInfoValue>>(response["battlelist"]);
                mFinalTime = (int)response["downtime"];

                NotifyAnObserver("GetPalaceMasterSucceed", citys);
                NotifyAnObserver("GetPalaceInfoSucceed", infos);
            }
            else if (round == 1 || round == 8 || round == 16 || round == 32)
            {
                int page = (int)request["page"];
                int pagecount = (int)response["pagecount"];
                List<GroupWarReportValue> records = ObjectHelper.Get<List<GroupWarReportValue>>(response["listvo"]);

                if (pagecount == page || records.Count == 0)
                {
                    mIsEnd = true;
                }

                if (records.Count > 0)
                {
                    mRecords.Insert(mRecords.Count, records);
                }

                if ((mIsEnd && page < 3) || page == 3)
                {
                    NotifyAnObserver("GetRecordSucceed", mRecords);
                }

                if (!mIsEnd && page < 3)
                {
                    request["page"] = page + 1;
                    // Paged rounds follow the same flow as PreliminaryCallback and request further
                    // pages through command 12.
                    mSocket.PushMessage(40, 12, request);
                }

                mRecordPage = page;
            }
            else
            {
                // Every other round is treated as a fight list with a countdown.
                List<GroupWarReportValue> three = ObjectHelper.Get<List<GroupWarReportValue>>(response["listvo"]);
                mCountTime = (int)response["ctime"];
                NotifyAnObserver("GetPalaceFightSucceed", three);
            }
        }
    }

    //城主宴会
    private void CelebrationCallback(ASObject response, ASObject requset)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            GroupWarPartyValue value = ObjectHelper.Get<GroupWarPartyValue>(response["listvo"]);
            NotifyAnObserver("GetPalacePartySucceed", value);
        }
    }

    //城主宴会领取奖励
    private void CelebrationRewardCallback(ASObject response, ASObject requset)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            List<ResourceValue> rewards = ObjectHelper.Get<List<ResourceValue>>(response["listvo"]);
            // Rewards are shown directly in a popup rather than passed to observers.
            RewardPopup.Show(rewards, null, "赴宴獎勵", 95);
        }
    }

    //商店列表
    private void StoreInitCallback(ASObject response, ASObject request)
    {
        // The whole reply is converted, so its embedded actionResult is checked by hand: result 1
        // notifies, anything else shows the message.
        GroupWarStoreValue value = ObjectHelper.Get<GroupWarStoreValue>(response);

        if (value.actionResult.result == 1)
        {
            NotifyAnObserver("GetStoreSucceed", value);
        }
        else
        {
            LabelAlert.Show(value.actionResult.msg);
        }
    }

    //商店购买返回
    private void StoreBuyCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response))
        {
            // The bought item's sid comes from the original request, because the reply is only
            // checked and not read.
            int sid = (int)request["sid"];

            LabelAlert.Show("兌換成功!");
            NotifyAnObserver("BuyStoreSucceed", sid);
        }
    }

    //商店刷新返回
    private void StoreRefreshCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            LabelAlert.Show("重新整理成功!");
            // A successful refresh sends a new store list request, so observers get the refreshed
            // list through StoreInitCallback.
            DoStoreInit();
        }
    }

    //查看战报详情返回
    private void DetailCallback(ASObject response, ASObject request)
    {
        // Follows the same whole-reply pattern as StoreInitCallback.
        GroupWarMessageValue value = ObjectHelper.Get<GroupWarMessageValue>(response);

        if (value.actionResult.result == 1)
        {
            NotifyAnObserver("GetMessageSucceed", value);
        }
        else
        {
            LabelAlert.Show(value.actionResult.msg);
        }
    }

    //解锁聊天返回
    private void OpenChatCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
            List<GroupWarChatMessageValue> messages = ObjectHelper.Get<List<GroupWarChatMessageValue>>(response["listvo"]);
            // Reversed in place before notifying, so observers receive the listvo order turned
            // around.
            messages.Reverse();
            // The gold value in the action result becomes the cost exposed through ChatCost.
            mChatCost = result.gold;

            NotifyAnObserver("GetChatListSucceed", messages);
        }
    }

    //发送聊天返回
    private void SendChatCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
        }
    }

    //推送聊天
    private void UpdateChatCallback(ASObject response, ASObject request)
    {
        // Pushes are ignored unless some view is observing the chat list.
        if (HasObserver("GetChatListSucceed"))
        {
            string type = (string)response["type"];
            int value = (int)response["value"];

            // Only a cf push with value 1 triggers a reload; the reply to DoOpenChat then reaches
            // observers through OpenChatCallback.
            if (type == "cf" && value == 1)
            {
                DoOpenChat();
            }
        }
    }
    #endregion

    #region Do
    //列表初始化
    public void DoInitiliaze()
    {
        // The reply lands in InitCallback, which also fills the day statuses that GetDayStatus
        // depends on.
        mSocket.PushMessage(40, 1);
    }

    //获取报名列表
    public void DoGetSignList()
    {
        mSocket.PushMessage(40, 2);
    }

    //报名
    public void DoSign()
    {
        mSocket.PushMessage(40, 3);
    }

    //刷新
    public void DoRefresh()
    {
        mSocket.PushMessage(40, 4);
    }

    //获取加成属性
    public void DoGetAddition()
    {
        mSocket.PushMessage(40, 5);
    }

    //个人排行
    public void DoGetPlayerRank()
    {
        mSocket.PushMessage(40, 6);
    }

    //军团排行
    public void DoGetFamilyRank()
    {
        mSocket.PushMessage(40, 7);
    }

    //预选赛列表
    public void DoGetPreliminary(int day, int type, int page, string nickname)
    {
        // While a paged list has ended, further report requests are dropped; types of 1 or below
        // are never blocked.
        if (type > 1 && mIsEnd)
        {
            return;
        }

        ASObject request = new ASObject();
        request["day"] = day;
        request["type"] = type;
        request["page"] = page;
        request["nickname"] = nickname;
        mSocket.PushMessage(40, 8, request);
    }

    //决赛第1轮
    public void DoGetFinal1(int cityid, int round, int page, string ak_unique, string df_unique)
    {
        if (cityid == 0)
        {
            // Only the paged rounds with cityid 0 are blocked by mIsEnd; round 0 and city-specific
            // calls always go out.
            if (mIsEnd && (round == 1 || round == 8 || round == 16 || round == 32))
            {
                return;
            }
        }

        ASObject request = new ASObject();
        request["cityid"] = cityid;
        request["round"] = round;
        request["page"] = page;
        request["ak_unique"] = ak_unique;
        request["df_unique"] = df_unique;
        mSocket.PushMessage(40, 9, request);
    }

    //决赛第2轮
    public void DoGetFinal2(int cityid, int type, int page, string nickname = "")
    {
        // Types 0, 1 and 3 always go out; only the paged types are blocked once the list has
        // ended.
        if (mIsEnd && (type == 2 || type == 4 || type == 5 || type == 6))
        {
            return;
        }

        ASObject request = new ASObject();
        request["cityid"] = cityid;
        request["type"] = type;
        request["page"] = page;
        request["nickname"] = nickname;
        mSocket.PushMessage(40, 10, request);
    }

    //决赛第2轮报名
    public void DoSignFinal2(int cityid)
    {
        ASObject request = new ASObject();
        request["cityid"] = cityid;
        mSocket.PushMessage(40, 11, request);
    }

    //决赛第3轮
    public void DoGetFinal3(int round, int page, int ctype, string nickname = "")
    {
        // Round 0 and fight rounds always go out; only the paged rounds are blocked once the list
        // has ended.
        if (mIsEnd && (round == 1 || round == 8 || round == 16 || round == 32))
        {
            return;
        }

        ASObject request = new ASObject();
        request["round"] = round;
        request["page"] = page;
        request["ctype"] = ctype;
        request["nickname"] = nickname;
        mSocket.PushMessage(40, 12, request);
    }

    //城主宴会
    public void DoCelebration()
    {
        mSocket.PushMessage(40, 13);
    }

    //城主宴会领取奖励
    public void DoGetCelebration()
    {
        // The reply is handled by CelebrationRewardCallback, which shows the rewards itself.
        mSocket.PushMessage(40, 14);
    }

    //商店列表
    public void DoStoreInit()
    {
        mSocket.PushMessage(40, 17);
    }

    //商店购买
    public void DoStoreBuy(int sid, int id)
    {
        ASObject request = new ASObject();
        request["sid"] = sid;
        request["id"] = id;
        mSocket.PushMessage(40, 18, request);
    }

    //商店刷新
    public void DoStoreRefresh()
    {
        mSocket.PushMessage(40, 19);
    }

    //战报详情
    public void DoGetMessage(int day, int cityid, int place, string ak_unique = "", string df_unique = "")
    {
        ASObject request = new ASObject();
        request["day"] = day;
        request["cityid"] = cityid;
        request["place"] = place;
        request["ak_unique"] = ak_unique;
        request["df_unique"] = df_unique;
        // The two unique fields default to empty strings when the caller omits them.
        mSocket.PushMessage(40, 21, request);
    }

    //解锁聊天
    public void DoOpenChat()
    {
        // Also called from UpdateChatCallback to reload the list after a push.
        mSocket.PushMessage(40, 22);
    }

    //发送聊天
    public void DoSendChat(string msg)
    {
        ASObject request = new ASObject();
        request["msg"] = msg;
        mSocket.PushMessage(40, 23, request);
    }
    #endregion

    #region Helper
    //重置战报记录
    public void ResetRecord()
    {
        // Run this before starting a new report list: it lifts the mIsEnd guard and empties the
        // shared collection, which would otherwise keep growing across lists.
        mIsEnd = false;
        mRecordPage = 1;
        mRecords.Clear();
    }

    //获取某天的状态
    public int GetDayStatus(int day)
    {
        // day is 1-based and indexes the round array from InitCallback, so InitCallback has to
        // have run first; days past the end report 2. With three entries, day 3 reads index 2 and
        // day 4 returns 2.
        if (day - 1 < mDayStatus.Length)
        {
            return mDayStatus[day - 1];
        }
        else
        {
            return 2;
        }
    }
    #endregion

    #region Property
    //预选赛是否结束
    public bool PreliminaryFinish
    {
        get { return mPreliminaryFinish; }
    }

    //决赛报名状态
    public int FinalSignStatus
    {
        get { return mFinalSignStatus; }
    }

    //城主宴领奖状态
    public int PartyStatus
    {
        get { return mPartyStatus; }
    }

    //预选赛天数
    public int Day
    {
        get { return mDay; }
        set { mDay = value; }
    }

    //跨服战是否开始
    public bool IsStart
    {
        get { return mIsStart; }
    }

    //战报记录当前页
    public int RecordPage
    {
        // The last page received, not the next page to request.
        get { return mRecordPage; }
    }

    //战斗倒计时
    public int CountTime
    {
        get { return mCountTime; }
        set { mCountTime = value; }
    }

    //决赛当前时间戳
    public int FinalTime
    {
        get { return mFinalTime; }
        set { mFinalTime = value; }
    }

    //聊天价格
    public int ChatCost
    {
        // 5 until the first successful OpenChatCallback.
        get { return mChatCost; }
    }
    #endregion
}
