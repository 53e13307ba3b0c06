/*
 * Shows the selected welfare activity's title, description and a countdown of its remaining time.
 * Start hooks the model's init-succeed and the activity-change notifications, then requests the
 * current selection at once. Each reply restarts a one-second timer that counts the remaining
 * seconds down and rewrites the time label. OnDestroy removes both observers and the timer.
 */
using System;
using UnityEngine;

public class WelfareActivityController : UIScriptBehaviour
{
	private UILabel mTime;
	private UILabel mTitle;
	private UILabel mDescription;
	private WelfareActivityModel mModel;
	private MoreActivityModel mActivityModel;
	private int mActivityTime;

	protected override void Start()
	{
		mTime = UnityHelper.GetLabel(transform, "Time");
		mTitle = UnityHelper.GetLabel(transform, "Center/Title");
		mDescription = UnityHelper.GetLabel(transform, "Center/Description");
		
		// On screens with an aspect above 0.73 the center block is shrunk to 95%.
		if (Config.Aspect > 0.73f)
		{
			GameObject go = UnityHelper.GetObject(transform, "Center");
			go.transform.localScale = new Vector3(0.95f, 0.95f, 1f);
		}
		
		mModel = ModelManager.GetModel<WelfareActivityModel>();
		mModel.AddObserver(WelfareActivityEventType.INIT_SUCCEED, OnInitSucceed);
		mActivityModel = ModelManager.GetModel<MoreActivityModel>();
		mActivityModel.AddObserver("ChangeActivity", OnChangeActivity);
		// Called with null to load the activity that is already selected, without waiting for a
		// change notification.
		OnChangeActivity(null);
		
		base.Start();
	}
	
	private void OnDestroy()
	{
		if (mModel != null)
		{
			mModel.RemoveObserver(WelfareActivityEventType.INIT_SUCCEED, OnInitSucceed);
			mModel = null;
		}
		if (mActivityModel != null)
		{
			mActivityModel.RemoveObserver("ChangeActivity", OnChangeActivity);
			mActivityModel = null;
		}
		UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
	}
	
	private void OnChangeActivity(object data)
	{
		mModel.DoInitialize(mActivityModel.selectID);
	}
	
	private void OnInitSucceed(object data)
	{
		WelfareActivityValue value = data as WelfareActivityValue;
		if (value != null)
		{
			mActivityTime = value.remainingTime;
			// The old timer is removed before a new one is added, so repeated replies never run
			// more than one countdown.
			UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
			if (mActivityTime > 0)
			{
				// Runs every second with a repeat count of -1 until TimeHandler or OnDestroy
				// removes it.
				UpdateManager.GetInstance().AddTimerHandler(TimeHandler, 1f, -1);
			}
			mTime.text = "[00ff00]活動剩餘時間：" + RemainTime.SetDayLeftTime(mActivityTime) + "[-]";
			mTitle.text = value.aname;
			// Turns literal backslash-n pairs from the server text into real line breaks.
			mDescription.text = value.desc.Replace("\\n", "\n");
		}
	}
	
	private void TimeHandler()
	{
		mActivityTime--;
		mTime.text = "[00ff00]活動剩餘時間：" + RemainTime.SetDayLeftTime(mActivityTime) + "[-]";
		// The timer is removed only after the value drops below zero. Starting from 2, the label
		// shows 1, 0 and then -1 before the countdown stops.
		if (mActivityTime < 0)
		{
			UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
		}
	}
}
