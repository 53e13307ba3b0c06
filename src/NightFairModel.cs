/*
 * Runs the timed offer cycle over the socket layer. DoOpen asks for the current offer, and
 * OpenCallBack resets Time from fnum and loads the countdown from ctime. If the countdown is
 * already zero it asks again at once; otherwise it starts a per-second Counter tick and notifies
 * "Select" observers. DoGetOrCancel sends stype 1 or 0, and a successful reply notifies "Complete"
 * and is then handled as an open reply. When Counter brings the countdown to zero it requests a
 * new offer and removes itself.
 */
using System;

public class NightFairModel : Model
{
    public NightFairModel()
    {
        mCounter = new TimeValue();
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(DEST, CMD_OPEN, OpenCallBack);
        mSocketManager.RegisterCallback(DEST, CMD_GET, DoGetOrCancelCallBack);
    }

    public void DoOpen()
    {
        mSocketManager.PushMessage(DEST, CMD_OPEN, null);
    }

    void OpenCallBack(ASObject response, ASObject request)
    {
        OpenGuaJiShopValue data = ObjectHelper.Get<OpenGuaJiShopValue>(response);
        if (ActionResult.Check(data.actionResult) && data != null)
        {
            //重置刷新次数
            Time = Convert.ToInt16(data.fnum);
            //开始倒计时
            mCounter.SetTime(data.ctime);
            // The old tick is removed before a new one may be added, so repeated open responses
            // never stack two Counter handlers.
            UpdateManager.GetInstance().RemoveTimerHandler(Counter);
            if (mCounter.IsEqualZero())
            {
                DoOpen();
            }
            else
            {
                UpdateManager.GetInstance().AddTimerHandler(Counter, 1.0f, -1);
                NotifyAnObserver("Select", data);
            }
        }
    }

    public void DoGetOrCancel(bool isGet = true)
    {
        ASObject request = new ASObject();
        request["stype"] = isGet ? 1 : 0;
        mSocketManager.PushMessage(DEST, CMD_GET, request);
    }

    void DoGetOrCancelCallBack(ASObject response, ASObject request)
    {
        // On a successful result Complete is sent so the popup can show its toast; the response
        // is then handled like an open response, which refreshes the offer.
        OpenGuaJiShopValue data = ObjectHelper.Get<OpenGuaJiShopValue>(response);
        if (data != null && ActionResult.Check(data.actionResult))
        {
            NotifyAnObserver("Complete", null);
            OpenCallBack(response, request);
        }
    }

    void Counter()
    {
        --mCounter;
        if (mCounter.IsEqualZero())
        {
            DoOpen();
            UpdateManager.GetInstance().RemoveTimerHandler(Counter);
        }
    }
    
    SocketManager mSocketManager;
    const short DEST = 42;//42
    const short CMD_OPEN = 7;//7
    const short CMD_GET = 8;//8
    public short Time;
    public TimeValue mCounter;
}
