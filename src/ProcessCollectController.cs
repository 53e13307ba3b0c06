/*
 * Shows the user's gold and silver, enables or disables one of two buttons according to the
 * current build id, and counts an integer time field down. Server reply callbacks refresh the
 * labels, and a collect reply re-enables the button after a delay. OnDestroy sets isReturn so that
 * a late CollectCallBack schedules nothing.
 */
using UnityEngine;
using ASGame;
public class ProcessCollectController 
{
	private CityModel mCityModel;
	private GlobalModel mGlobalModel;
	private UIButton mBtnZheng;
	private UIButton mBtnZhan;
	private UIButton mBtnZhao;
	private UIButton mBtnGet;
	private UILabel mLblZhao;
	private UILabel mLblLeng;
	private int time; 
	private UILabel mLblLeave;
	private UILabel mLblLing;

	private UILabel mLblLiangNum;
	private UILabel mLblGoldNum;

	private int curBuildId;

	/// <summary>
	/// Set on destroy and checked by CollectCallBack, so no delayed button re-enable is queued
	/// after the view is gone.
	/// </summary>
	private bool isReturn;

	GameObject mTweenObj;

	private UILabel mLblBao;
	private UILabel mLblGold;
	
	protected void Start(){
		mCityModel = ModelManager.GetModel<CityModel>();
	}

    void SetLabelData(){
    	mLblBao.text = GlobalModel.GetUser().gold.ToString();
    	mLblGold.text = GlobalModel.GetUser().silver.ToString(); 
    }


    protected void OnDestroy(){
    	isReturn = true;
    }

    void openViewCallBack(object data){
    	SetLabelData();
    }

    void GetPaidCallBack(object data){
    	mLblLing.text = "[ff0000]0 / 1[-]";
    	SetLabelData();
    }

    void OnClickZhengLiang(){
    }
    void OnClickZhengGold(){
    }

    void CollectCallBack(object data){
    	if(isReturn)return;
    	// The button comes back three seconds after the collect reply, through the shared
    	// UpdateManager delay.
    	UpdateManager.GetInstance().DelayCall(delegate() {
            SetButtonsState(true);
        }, 3f);
    }

    void SetButtonsState(bool isEnable){
    	// Only build ids 22000004 and 22000008 have a button here; any other id changes nothing,
    	// and a null button is skipped.
    	if(curBuildId == 22000004){ //正义水晶柱
    		if(mBtnZhan){
    			mBtnZhan.enabled = isEnable;
    		}
    	}else if(curBuildId == 22000008){ //正义光柱
    		if(mBtnZheng){
    			mBtnZheng.enabled = isEnable;
    		}
    	}
    }

    void StartServerTime(long time)
    {
        UpdateServerTime();
        // Removing before adding keeps a single registration, so repeated starts still lower time
        // by one per tick.
        UpdateManager.GetInstance().RemoveTimerHandler(UpdataCountDownTime);
        UpdateManager.GetInstance().AddTimerHandler(UpdataCountDownTime, 1, -1);
    }

    void UpdataCountDownTime()
    {
        UpdateServerTime();
        // A time of 2 becomes 1 at start, then 0 and -1 on the next two ticks, after which the
        // handler is removed.
        if (time < 0)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(UpdataCountDownTime);
        }
    }

    void UpdateServerTime() {
        time = time - 1;
    }

    void recuitCallBack(object data){
    	StartServerTime (time);
    	SetLabelData();
    }

    void OnClickZhao(){
    }	

    void OnClickGet(){
    }	
}
