/*
 * Represents a building with its name, level, head sprite and cooldown progress bar. Clicking the
 * item sends ClickUpgrapBuild to the list's eventHandler, and the bar has its own click handler.
 * Each UpdateColdTimer tick shows the remaining time and fill; when the time runs out it hides the
 * bar, shows the level and sends ClickTimeOut. OnDestroy removes the timer so it stops firing for
 * a destroyed item.
 */
using ASGame;
using UnityEngine;
public class UIProcessBuildItemRenderer : UIItemRenderer
{
    private CityModel mCityModel;

    private UILabel mLblName;
    private UILabel mLblLevel;
    private UISprite mSpHead;

    private GameObject mObProgress;
    private UIProgressBar mProgress;
    private UILabel mLblNumber;

    private int ctime;   //剩余时间
    private int mMaxTime;  //加速时间

    protected override void Start()
    {
        mCityModel = ModelManager.GetModel<CityModel>();
        mLblLevel = UnityHelper.GetLabel(transform, "Level/num");
        mLblName = UnityHelper.GetLabel(transform, "name");
        mSpHead = UnityHelper.GetSprite(transform, "head");
        mObProgress = UnityHelper.GetObject(transform, "ProgressBar");
        mProgress = UnityHelper.Get<UIProgressBar>(transform,"ProgressBar/progressBar");
        mLblNumber = UnityHelper.GetLabel(transform, "ProgressBar/numberLbl");
        UIEventListener.Get(gameObject).onClick = ClickBuildUp;
        UIEventListener.Get(mObProgress.gameObject).onClick = ClickDeleteTime;
        base.Start();
    }

    protected void OnDestroy()
    {
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateColdTimer);
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
        }
    }
    #region 刷新cd
    void StartColdTime()
    {
    }

    void UpdateColdTimer()
    {
        // A zero or negative count ends the cooldown on this tick, before any label update.
        if (ctime <= 0)
        {
            if (mObProgress != null)
            {
                mObProgress.gameObject.SetActive(false);
            }
            if (mLblLevel != null)
            {
                mLblLevel.gameObject.SetActive(true);
            }
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateColdTimer);
            if (eventHandler != null)
            {
                eventHandler("ClickTimeOut", mData);
            }
            return;
        }
        mLblNumber.text = TimeHelper.GetString(ctime);
        // The fill is elapsed time over total time: with mMaxTime 100 and ctime 25 the bar shows
        // 0.75. The label shows ctime before the decrement, so the last value shown is 1.
        mProgress.value = (float)(mMaxTime - ctime) / mMaxTime;
        ctime--;
    }
    #endregion

    #region 按钮事件
    void ClickBuildUp(GameObject go)
    {
        if (eventHandler != null)
        {
            eventHandler("ClickUpgrapBuild",mData);
        }
    }

    void ClickDeleteTime(GameObject go)
    {
    }
    #endregion

}
