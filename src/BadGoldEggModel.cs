/*
 * Wraps two socket exchanges for the box activity. DoOpenEgg and DoGetEggReward push requests
 * carrying activity_id under codes 24/62 and 24/63. The callbacks registered in the constructor
 * store the loaded list or read the reward sid, then notify observers on result 1 or show the
 * returned message otherwise.
 */
using UnityEngine;

public class BadGoldEggModel : Model
{
    private SocketManager mSocketManager;
    private OpenEggListVO mOpenEggVO;

    public BadGoldEggModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(24, 62, OpenEggCallback, true);
        mSocketManager.RegisterCallback(24, 63, GetEggRewardCallback, true);
    }

    //开启奖励宝箱
    private void OpenEggCallback(ASObject response, ASObject request)
    {
        mOpenEggVO = ObjectHelper.Get<OpenEggListVO>(response);

        if (mOpenEggVO != null && mOpenEggVO.actionResult.result == 1)
        {
            NotifyAnObserver("Open_egg_succ");
        }
        else
        {
            Alert.Show(mOpenEggVO.actionResult.msg);
        }
    }

    //通讯开启领取宝箱
    public void DoOpenEgg(int activityId)
    {
        ASObject requestData = new ASObject();
        requestData["activity_id"] = activityId;
        mSocketManager.PushMessage(24, 62, requestData);
    }


    //领取宝箱
    private void GetEggRewardCallback(ASObject response, ASObject request)
    {
        // Only the won entry's sid is passed on; the controller looks it up with GetEggRewardBySid
        // in the list stored by the last open reply.
        ActionResult actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);

        if (actionResult.result == 1)
        {
            int sid = (int)response["sid"];
            NotifyAnObserver("Get_egg_reward_succ", sid);
        }
        else
        {
            LabelAlert.Show(actionResult.msg);
        }
    }

    //通讯领取宝箱
    public void DoGetEggReward(int activityId)
    {
        ASObject requestData = new ASObject();
        requestData["activity_id"] = activityId;
        mSocketManager.PushMessage(24, 63, requestData);
    }


    //get　set
    public OpenEggListVO GetOpenEggListVO
    {
        get
        {
            return mOpenEggVO;
        }
    }
    /// <summary>
    /// Linear search over the loaded list; returns the first entry whose sid matches, or null when
    /// none does.
    /// </summary>
    public EggListVO GetEggRewardBySid(int sid)
    {
        EggListVO eggVo = null;
        for (int i = 0; i < mOpenEggVO.listInfo.Length; i++)
        {
            if (mOpenEggVO.listInfo[i].sid == sid)
            {
                eggVo = mOpenEggVO.listInfo[i];
                break;
            }
        }
        return eggVo;
    }
}
