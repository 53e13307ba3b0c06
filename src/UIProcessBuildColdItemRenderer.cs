/*
 * Represents a cooldown entry with add and subtract buttons; clicks are forwarded with the item's
 * data to the list's eventHandler instead of being handled here. A once-per-tick timer lowers the
 * times field and, once it drops below zero, removes itself and switches the visible buttons.
 */
using ASGame;
using UnityEngine;

public class UIProcessBuildColdItemRenderer : UIItemRenderer {

	private UILabel mLblShow;

	private UIButton mBtnAdd;
	private UIButton mBtnSub;

	int times;
	
	private CityModel mModel;

    protected override void Start()
    {
		mModel = ModelManager.GetModel<CityModel>();
		mLblShow = UnityHelper.GetLabel(transform, "Label");
		mBtnAdd = UnityHelper.GetButton(transform, "add");
		mBtnSub = UnityHelper.GetButton(transform, "sub");
		// Both buttons are wired before base.Start, so child objects named Label, add and sub must
		// exist under this item.
		EventDelegate.Add(mBtnAdd.onClick, ClickAdd);
		EventDelegate.Add(mBtnSub.onClick, ClickSub);
		base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
        }
    }
    #region 倒计时器

    private void StartServerTime(long time)
    {
        UpdateServerTime();
        // Remove-then-add keeps one timer registration for this item.
        UpdateManager.GetInstance().RemoveTimerHandler(UpdataCountDownTime);
        UpdateManager.GetInstance().AddTimerHandler(UpdataCountDownTime, 1, -1);
    }

    private void UpdataCountDownTime()
    {
        UpdateServerTime();
        if (times < 0)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(UpdataCountDownTime);
			mBtnSub.gameObject.SetActive(false);
			mBtnAdd.gameObject.SetActive(true);
            mBtnAdd.gameObject.SetActive(false);
        }
    }

    private void UpdateServerTime() {
    	times = times - 1;
    }

    #endregion

    #region 按钮事件
    /// <summary>
    /// 点击增加时间
    /// </summary>
    void ClickAdd(){ 
    }

    void OnConfirmAdd(int type){
        // Only a type of 1 forwards ClickAddTeam; any other type, or a missing handler, does
        // nothing.
        if (type == 1 && eventHandler != null)
        {
            eventHandler("ClickAddTeam",mData);
        }
    }
	/// <summary>
    /// 点击删除时间
    /// </summary>
    void ClickSub(){
    	if (eventHandler != null)
        {
            eventHandler("ClickSubColdTime",mData);
        }
    }
    #endregion

    void removeTimeSuccess(object data){
    	// Stops the countdown without changing the buttons, unlike the timer's own end branch.
    	UpdateManager.GetInstance().RemoveTimerHandler(UpdataCountDownTime);
    }

    void OnDestroy()
    {
    	
    }
}
