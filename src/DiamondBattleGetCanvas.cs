/*
 * Mining wait screen driven by a DiamondBattleMineVal. A timer fires once per second and counts
 * down from the value's time. After the count passes zero, each tick tries to show a stored
 * reward. The reward arrives separately through OnStopTime: a "win" of 3 stores the rewards for
 * the timer, and any other value stops the timer and raises "GetReward" at once. Closing the
 * reward popup hides the canvas, clears the reward and raises "GetReward".
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DiamondBattleGetCanvas : UIScriptBehaviour
{
	private UILabel mLblDesc;

	private UIButton mBtnReturn;

	private int mTime;

	private int mReturnTime;

	private List<ResourceValue> mReward;

	protected override void Start()
	{
		this.mLblDesc = UnityHelper.GetLabel(base.transform, "LabelDesc");
		this.mBtnReturn = UnityHelper.GetButton(base.transform, "BtnReturn");
		this.mBtnReturn.gameObject.SetActive(false);
		this.mBtnReturn.transform.localPosition = new Vector3(this.mBtnReturn.transform.localPosition.x, Config.RealHeight / 2f - 50f);
		EventDelegate.Add(this.mBtnReturn.onClick, new EventDelegate.Callback(this.OnClickReturn));
		base.Start();
	}

	private void OnClickReturn()
	{
		base.onTrigger("GetReward", null);
	}

	private void OnSendItem()
	{
		base.onTrigger("SendItem", this.mData);
	}

	private void OnDestroy()
	{
		UpdateManager.GetInstance().RemoveTimerHandler(new VoidEventHandler(this.TimeHandler));
	}

	protected override void CommitData()
	{
		if (this.mData == null)
		{
			return;
		}
		this.mReturnTime = 0;
		DiamondBattleMineVal diamondBattleMineVal = (DiamondBattleMineVal)this.mData;
		// When outLine is 0, "SendItem" is raised with the same data 3 seconds later.
		if (diamondBattleMineVal.outLine == 0)
		{
			UIDelayCall.Begin(base.transform.gameObject, 3f, new EventDelegate.Callback(this.OnSendItem));
		}
		// Removing the handler before adding it stops a second commit from registering TimeHandler
		// twice.
		UpdateManager.GetInstance().RemoveTimerHandler(new VoidEventHandler(this.TimeHandler));
		if (diamondBattleMineVal.time >= 0)
		{
			UpdateManager.GetInstance().AddTimerHandler(new VoidEventHandler(this.TimeHandler), 1f, -1);
		}
		this.mLblDesc.text = string.Empty;
		this.mLblDesc.MakePixelPerfect();
		// The +1 offsets the decrement at the top of TimeHandler. With time 5, mTime starts at 6,
		// ticks one to six bring it down to 0, and the seventh tick takes it to -1, which is the
		// first time a reward is attempted.
		this.mTime = diamondBattleMineVal.time + 1;
		this.mBtnReturn.gameObject.SetActive(false);
	}

	private void TimeHandler()
	{
		this.mTime--;
		this.mLblDesc.text = string.Empty;
		this.mLblDesc.MakePixelPerfect();
		// Once the count is below zero, mReturnTime counts the ticks since. It is reset in
		// CommitData, and it reaches exactly 3 only once, so the return button is shown on the
		// third tick after expiry.
		if (this.mTime < 0)
		{
			this.mLblDesc.text = string.Empty;
			this.mLblDesc.MakePixelPerfect();
			this.OnGetReward();
			this.mReturnTime++;
			if (this.mReturnTime == 3)
			{
				this.mBtnReturn.gameObject.SetActive(true);
			}
		}
	}

	private void OnGetReward()
	{
		// With no reward stored yet, the timer keeps running, so this check repeats every second
		// until OnStopTime supplies one.
		if (this.mReward == null)
		{
			return;
		}
		UpdateManager.GetInstance().RemoveTimerHandler(new VoidEventHandler(this.TimeHandler));
		RewardPopup.Show(this.mReward, new EventHandler(this.CloseHand), string.Empty, 95, 0, "確 定");
	}

	private void CloseHand(object sender)
	{
		base.transform.gameObject.SetActive(false);
		this.mReward = null;
		base.onTrigger("GetReward", null);
	}

	public void OnStopTime(object data)
	{
		ASObject aSObject = (ASObject)data;
		int num = (int)aSObject["win"];
		// "win" is cast directly to int, so the key must hold a boxed int.
		if (num == 3)
		{
			this.mReward = (List<ResourceValue>)aSObject["rewards"];
			return;
		}
		UpdateManager.GetInstance().RemoveTimerHandler(new VoidEventHandler(this.TimeHandler));
		base.onTrigger("GetReward", null);
	}

}
