using Game.UI;
using UnityEngine;

/// <summary>
/// The seven-day event screen (module "SevenDay"): day tabs Days/Day1..Day7 and type tabs Tabs/Login (login and top-up
/// rows) and Tabs/Target (target rows) choose the rows shown in List (SevenDayCanvas); a claimed row shows its rewards;
/// Preview opens the day-7 rewards (Award, SevenDayAwardCanvas).
/// </summary>
public class SevenDayController : Controller
{
    private SevenDayModel mModel;
    private SevenDayCanvas mList;
    private GameObject mAward;
    private UIButton[] mDays;
    private UIButton mBtnLogin;
    private UIButton mBtnTarget;
    private int mDay = 1;
    private int mType = 1;

    protected override void Start()
    {
        mList = UnityHelper.Get<SevenDayCanvas>(transform, "List");
        mList.onTrigger = OnListTrigger;
        mAward = UnityHelper.GetObject(transform, "Award");
        mDays = new UIButton[7];
        for (int i = 0; i < mDays.Length; i++)
        {
            int day = i + 1;
            mDays[i] = UnityHelper.GetButton(transform, "Days/Day" + day);
            EventDelegate.Add(mDays[i].onClick, () => OnClickTab(day, mType));
        }
        mBtnLogin = UnityHelper.GetButton(transform, "Tabs/Login");
        EventDelegate.Add(mBtnLogin.onClick, () => OnClickTab(mDay, 1));
        mBtnTarget = UnityHelper.GetButton(transform, "Tabs/Target");
        EventDelegate.Add(mBtnTarget.onClick, () => OnClickTab(mDay, 2));
        EventDelegate.Add(UnityHelper.GetButton(transform, "Preview").onClick, () => mAward.SetActive(true));
        EventDelegate.Add(UnityHelper.GetButton(transform, "Close").onClick, () => Destroy(gameObject));

        mModel = ModelManager.GetModel<SevenDayModel>();
        mModel.AddObserver("SevenDayInfoResult", OnInfoResult);
        mModel.AddObserver("SevenDayRewardResult", OnRewardResult);
        OnClickTab(mDay, mType);
        base.Start();
    }

    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("SevenDayInfoResult", OnInfoResult);
            mModel.RemoveObserver("SevenDayRewardResult", OnRewardResult);
            mModel = null;
        }
        base.OnDestroy();
    }

    /// <summary>
    /// The chosen day and type tabs are the disabled ones; their rows are asked for.
    /// </summary>
    private void OnClickTab(int day, int type)
    {
        mDay = day;
        mType = type;
        for (int i = 0; i < mDays.Length; i++)
        {
            mDays[i].isEnabled = i + 1 != day;
        }
        mBtnLogin.isEnabled = type != 1;
        mBtnTarget.isEnabled = type != 2;
        mModel.DoSevenDayInfoRequest(type, day);
    }

    private void OnInfoResult(object data)
    {
        // Rows of another type (the city's red-dot request) are not the ones on screen.
        if (((SevenDayInfoVO)data).type == mType)
        {
            mList.Data = data;
        }
    }

    private void OnListTrigger(string type, object data)
    {
        if (type == "ClickReward")
        {
            mModel.DoSevenDayRewardRequest(mType, (int)data);
        }
    }

    private void OnRewardResult(object data)
    {
        mList.OnCreateRewardPopup();
    }
}
