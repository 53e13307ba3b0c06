/*
 * Wraps the city boss requests of message group 24 and turns their replies into observer
 * notifications. The constructor registers a callback for reply codes 34, 36, 37, 38 and 39 on the
 * shared SocketManager. Each Do method pushes the request with the same code, so results arrive
 * later in the matching callback rather than as return values. Successful replies are announced by
 * name, such as "InitSucceed" or "InsertSucceed". The init reply is also kept in mInfo for the
 * Info property, while the guide check only starts a guide step.
 */
using System;
using System.Collections.Generic;

public class CityBossModel : Model
{
    private CityBossInfoValue mInfo;
	private SocketManager mSocket;

    public CityBossModel()
	{
        mSocket = SocketManager.GetInstance();
        mSocket.RegisterCallback(24, 34, new SocketCallback(InitCallback), true);
        mSocket.RegisterCallback(24, 36, new SocketCallback(GetRewardCallback), true);
        mSocket.RegisterCallback(24, 37, new SocketCallback(GetPuzzleCallback), true);
        mSocket.RegisterCallback(24, 38, new SocketCallback(InsertPuzzleCallback), true);
        mSocket.RegisterCallback(24, 39, new SocketCallback(GuideCheckCallback), true);
	}

    #region [Callback]

    /// <summary>
    /// When the actionResult check fails, nothing is stored or announced, so Info keeps its
    /// previous value, which is null before the first success.
    /// </summary>
    private void InitCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            mInfo = ObjectHelper.Get<CityBossInfoValue>(response["info"]);
            NotifyAnObserver("InitSucceed", mInfo);
        }
    }

    private void GetRewardCallback(ASObject response, ASObject request)
    {
        // Success here is read from the result field rather than from the actionResult label. The
        // gold value becomes the count of one reward entry, so a gold of 500 shows a popup with a
        // single item whose num is 500.
        ActionResult result = ObjectHelper.Get<ActionResult>(response);
        if (result.result == 1)
        {
            ResourceValue item = new ResourceValue();
            item.bid = 9;
            item.id = 99902;
            item.num = result.gold;

            List<ResourceValue> resources = new List<ResourceValue>();
            resources.Add(item);

            RewardPopup.Show(resources, null, string.Empty, 95);
            NotifyAnObserver("GetRewardSucceed", null);
        }
    }

    private void GetPuzzleCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            CityBossPuzzleValue data = ObjectHelper.Get<CityBossPuzzleValue>(response);
            NotifyAnObserver("GetPuzzleSucceed", data);
        }
    }

    private void InsertPuzzleCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            // The reply carries no piece index, so it is read back from the request's pintu_no,
            // the value DoInsertPuzzle sent, and passed on as "index" beside the reply data.
            CityBossInsertValue value = ObjectHelper.Get<CityBossInsertValue>(response);

            ASObject data = new ASObject();
            data["data"] = value;
            data["index"] = (int)request["pintu_no"];
            NotifyAnObserver("InsertSucceed", data);
        }
    }

    private void GuideCheckCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response);
        // Both conditions are needed: any other result, or a non-zero gold, skips guide step
        // 75000.
        if (result.result == 1 && result.gold == 0)
        {
            GuideModel guide = ModelManager.GetModel<GuideModel>();
            guide.Execute(75000);
        }
    }

    #endregion

    #region [注册查询接口]

    public void DoInitialize()
    {
        mSocket.PushMessage(24, 34);
    }

    public void DoGetReward()
    {
        mSocket.PushMessage(24, 36);
    }

    public void DoGetPuzzle()
    {
        mSocket.PushMessage(24, 37);
    }

    public void DoInsertPuzzle(int tid, int index)
    {
        ASObject param = new ASObject();
        param["etid"] = tid;
        param["pintu_no"] = index;
        mSocket.PushMessage(24, 38, param);
    }

    public void DoCheckGuide()
    {
        mSocket.PushMessage(24, 39);
    }

    #endregion

    public CityBossInfoValue Info
    {
        get { return mInfo; }
    }
}
