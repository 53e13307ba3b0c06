/*
 * Handles the server side of level gifts: 24/9 fetches the level list and 24/10 claims one level.
 * A reply with result 1 notifies LevelInfoResult with the parsed list or LevelGiveResult with the
 * claimed level; any other result shows the server message. The controller fills Rewards and Index
 * so that a successful claim can show the right reward popup.
 */
using System;
using System.Collections.Generic;

public class LevelGiftModel : Model
{
    private SocketManager mSocketManager;

    private List<List<ResourceValue>> mRewards;
    private int mIndex;

    public LevelGiftModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(24, 9, OnLevelInfo, true);
        mSocketManager.RegisterCallback(24, 10, OnLevelGive, true);

        // Empty until the controller assigns the reward lists, one per row.
        mRewards = new List<List<ResourceValue>>();
	}

    /// <summary>
    /// 等级礼包信息返回
    /// </summary>
    private void OnLevelInfo(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (result.result == 1)
        {
            List<LevelGiftVO> mData = ObjectHelper.Get<List<LevelGiftVO>>(response["levelAwardList"]);

            //通知等级礼包界面赋值
            NotifyAnObserver("LevelInfoResult", mData);
        }
        else
        {
            Alert.Show(result.msg);
        }
    }

    /// <summary>
    /// 请求获取等级信息
    /// </summary>
    public void DoLevelInfoRequest()
    {
        // The info request carries no body.
        mSocketManager.PushMessage(24, 9, null);
    }

    /// <summary>
    /// 领取等级礼包返回
    /// </summary>
    private void OnLevelGive(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response);
        if (result.result == 1)
        {
            // The level comes from the request that was sent, and the popup uses Rewards[Index],
            // which the controller set before the claim.
            int level = (int)request["level"];
            List<ResourceValue> mRewards = Rewards[mIndex];

            RewardPopup.Show(mRewards);
            //通知领取奖励刷新界面
            NotifyAnObserver("LevelGiveResult", level);
        }
        else
        {
            Alert.Show(result.msg);
        }
    }

    /// <summary>
    /// 请求领取等级礼包
    /// </summary>
    public void DoLevelGiveRequest(ASObject obj)
    {
        mSocketManager.PushMessage(24, 10, obj);
    }

    public List<List<ResourceValue>> Rewards
    {
        get { return mRewards; }
        set { mRewards = value; }
    }

    public int Index
    {
        get { return mIndex; }
        set { mIndex = value; }
    }
}
