/*
 * Drives a box-opening activity screen. Start subscribes to BadGoldEggModel and asks it to load
 * the activity selected in MoreActivityModel. Each open or reward notice redraws the remaining
 * chances, the ten preview goods with their claimed marks, the claimed boxes and a one-second
 * countdown. Clicking an unclaimed box asks the model for a reward; the reply shows a popup and
 * triggers a redraw.
 */
using UnityEngine;
using System.Collections.Generic;

public class BadGoldEggController : Controller
{
    private UILabel mInfoLabel;    //活动说明
    private UILabel mDayRwardLabel;
    private UILabel mDayRechargeLabel;
    private UILabel mSurTimeLabel; //剩余时间

    private UIGrid mPreviewGrid;   //物品预览
    private UIGrid mRewardGrid;    //物品可领取

    private BadGoldEggModel mModel;
    private int mHaveCount;
    private int activity_id;

    protected override void Start()
    {
        MoreActivityModel activityModel = ModelManager.GetModel<MoreActivityModel>();
        activity_id = activityModel.selectID;
        InitializeView();

        mModel = ModelManager.GetModel<BadGoldEggModel>();
        mModel.AddObserver("Open_egg_succ", OnOpen);
        mModel.AddObserver("Get_egg_reward_succ", OnShowReceive);

        mModel.DoOpenEgg(activity_id);
    }

    /// <summary>
    /// Undoes the observer subscriptions from Start and the countdown that OnOpen adds.
    /// </summary>
    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("Open_egg_succ", OnOpen);
            mModel.RemoveObserver("Get_egg_reward_succ", OnShowReceive);
        }
        UpdateManager.GetInstance().RemoveTimerHandler(TimerHandler);
        base.OnDestroy();
    }

    //初始化界面 获取组件
    private void InitializeView()
    {
        mInfoLabel = UnityHelper.GetLabel(transform, "Top/Title/InfoLabel");

        mDayRwardLabel = UnityHelper.GetLabel(transform, "Center/DayRwardCanvas/Label");
        mDayRechargeLabel = UnityHelper.GetLabel(transform, "Center/DayRwardCanvas/DayRechargeLabel/Label");
        mSurTimeLabel = UnityHelper.GetLabel(transform, "Center/SurTimeLabel");

        mPreviewGrid = UnityHelper.Get<UIGrid>(transform, "PreviewCanvas/Grid");
        mRewardGrid = UnityHelper.Get<UIGrid>(transform, "Center/DayRwardCanvas/Grid");

        // Every button in the reward grid shares OnOpenBox, which tells the buttons apart by the
        // number in their names.
        UIButton[] btnBoxs = mRewardGrid.GetComponentsInChildren<UIButton>();
        for (int i = 0; i < btnBoxs.Length; i++)
        {
            EventDelegate.Add(btnBoxs[i].onClick, OnOpenBox);
        }
    }

    //初始化数据
    private void OnOpen(object data = null)
    {

        OpenEggListVO voData = mModel.GetOpenEggListVO;
        mInfoLabel.text = "每儲值[ffff00]" + voData.ngold + "[-]元寶，可獲得[ffff00]1[-]次開箱機會，\n每日最大可擁有[ffff00]10[-]次開箱機會！";

        // Chances are tnum / ngold rounded down, capped at maxnum, minus dnum already used: with
        // ngold 100, tnum 350, maxnum 10 and dnum 1 the label shows 2.
        int cuCir = Mathf.FloorToInt(voData.tnum / voData.ngold);   //计算得出当前可开启次数


        mDayRwardLabel.text = "今日剩餘次數：[00ff00]" + ((cuCir > voData.maxnum ? voData.maxnum : cuCir) - voData.dnum);
        mDayRechargeLabel.text = voData.tnum.ToString();

        mHaveCount = 0;

        //预览物品
        for (int i = 0; i < 10; i++)
        {
            EggListVO th = voData.listInfo[i];
            UIGoodsItemRenderer preItem = UnityHelper.Get<UIGoodsItemRenderer>(mPreviewGrid, "Good" + (i + 1));

            ResourceValue res = new ResourceValue();
            res.bid = th.bid;
            res.id = th.id;
            res.num = th.num;
            res.ctype = th.ctype;

            preItem.Data = res.ToValue();
            UnityHelper.GetObject(preItem, "Have").SetActive(th.showid == 1);     //领取标记
            if (th.showid == 1) mHaveCount++;
        }

        //可开启宝箱
        for (int i = 0; i < mHaveCount; i++)
        {
            UIButton btn = UnityHelper.GetButton(mRewardGrid, "Box" + (i + 1));
            btn.normalSprite = "gold_normal2";
            btn.hoverSprite = "gold_normal2";
            btn.pressedSprite = "gold_normal2";
        }

        //剩余时间
        mSurTimeLabel.text = "活動剩餘時間:" + RemainTime.SetDayLeftTime(voData.remainingTime);

        // OnOpen also runs after every reward, so the previous countdown handler is dropped before
        // a new one is added.
        UpdateManager.GetInstance().RemoveTimerHandler(TimerHandler);
        if (voData.remainingTime > 0)
        {
            UpdateManager.GetInstance().AddTimerHandler(TimerHandler, 1);
        }
    }

    //开启奖励宝箱后显示领奖的物品
    private void OnShowReceive(object data)
    {
        int sid = (int)data;
        OpenEggListVO voData = mModel.GetOpenEggListVO;
        // dnum is raised locally so the redraw in OnOpen shows one fewer remaining chance without
        // reloading.
        voData.dnum++;

        // The reply names the won entry by sid; setting its showid to 1 makes OnOpen count it as
        // claimed and light one more box.
        EggListVO eggVo = mModel.GetEggRewardBySid(sid);

        if (eggVo != null)
        {
            eggVo.showid = 1;
            List<ResourceValue> list = new List<ResourceValue>();

            ResourceValue res = new ResourceValue();
            res.bid = eggVo.bid;
            res.id = eggVo.id;
            res.num = eggVo.num;
            res.ctype = eggVo.ctype;

            list.Add(res);
            RewardPopup.Show(list, null, string.Empty, 95, 0, "確 定");
        }

        OnOpen();
    }

    private void TimerHandler()
    {
        // Counts remainingTime down by one per tick in the model's data, and stops when it reaches
        // zero or when no data is loaded.
        OpenEggListVO voData = mModel.GetOpenEggListVO;
        if (voData == null || voData.remainingTime <= 0)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(TimerHandler);
            return;
        }

        voData.remainingTime--;
        mSurTimeLabel.text = "活動剩餘時間:" + RemainTime.SetDayLeftTime(voData.remainingTime);
    }

    private void OnOpenBox()
    {
        // A button named Box4 gives 4. With mHaveCount 3, Box2 only shows the alert and Box5 sends
        // the request. The reply's sid, not the clicked box, picks the reward shown.
        string name = UIButton.current.name.Replace("Box", string.Empty);

        if (int.Parse(name) <= mHaveCount)
        {
            LabelAlert.Show("該寶箱已領取");
            return;
        }

        mModel.DoGetEggReward(activity_id);
    }
}
