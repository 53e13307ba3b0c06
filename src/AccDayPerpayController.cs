/*
 * Shows the single-top-up activity on the shared AccPay prefab. Start builds the view first, then
 * gets AccDayPerpayModel, sends the list request and subscribes to its list and reward
 * notifications. CommitData turns the list into gift rows, showing the text from each row's
 * XmlOneCharge entry and a remaining-claims count, and saves the per-row reward lists on the
 * model. A claim sends the row's sid with the selected activity id. A successful claim fetches the
 * whole list again rather than patching rows, so the counts and flags come from the server.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AccDayPerpayController : AccPayController
{
	private AccDayPerpayModel mAccDayPerpayModel;

	protected override void Start()
	{
		GameObject go = AssetManager.LoadAtModule("AccPayModule", "AccPay");
		GameObject view = Instantiate(go) as GameObject;
		view.transform.parent = gameObject.transform;
		view.transform.localPosition = Vector3.zero;
		view.transform.localScale = Vector3.one;
		// The prefab's own AccPayController is destroyed so only this subclass drives the view
		// that InitView binds.
		Destroy (view.GetComponent<AccPayController>());
		InitView(view.transform);
		
		mPnlDesc.transform.localPosition = new Vector3(-Config.RealWidth/4 + 50, -Config.RealHeight + mBgHeight);
		mTittle.transform.localPosition = new Vector3(mPnlDesc.transform.localPosition.x, mPnlDesc.transform.localPosition.y + mTittle.height + 5);
		
		mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath("body_xiunv"));
		mBody.transform.localPosition = new Vector3(Config.RealWidth/2 + 100, mBody.transform.localPosition.y);
		mBody.transform.localRotation = Quaternion.Euler(0, 180, 0);
		
		mAccDayPerpayModel = ModelManager.GetModel<AccDayPerpayModel>();
		mAccDayPerpayModel.DoGetAccDayPerpayListRequest();
		mAccDayPerpayModel.AddObserver("GetAccDayPerpayListResult", OnGetAccDayPerpayListResult);
		mAccDayPerpayModel.AddObserver("GetAccDayPerpayRewardResult", OnGetAccDayPerpayRewardResult);
	}

	protected override void OnDestroy()
	{
		if(mAccDayPerpayModel != null)
		{
			mAccDayPerpayModel.RemoveObserver("GetAccDayPerpayListResult", OnGetAccDayPerpayListResult);
			mAccDayPerpayModel.RemoveObserver("GetAccDayPerpayRewardResult", OnGetAccDayPerpayRewardResult);
			UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
			mAccDayPerpayModel = null;
		}
	}

	private void OnGetAccDayPerpayListResult(object data)
	{
		mData = data;
		CommitData();
	}

	/// <summary>
	/// Each tick counts down the shared VO's remainingTime and redraws the label; from 1 the next
	/// tick shows 0 and keeps running, and the tick after that shows -1 and then removes itself.
	/// </summary>
	protected override void TimeHandler()
	{
		AccDayPerpayVO data = (AccDayPerpayVO)mData;
		data.remainingTime -= 1;
		mLblTime.text = "活動剩餘時間：" + RemainTime.SetDayLeftTime(data.remainingTime);
		mLblTime.MakePixelPerfect();
		if(data.remainingTime < 0)
		{
			UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
		}
	}

	protected override void OnClickReward(string type, object data)
	{
		if(type == "clickReward")
		{
			MoreActivityModel moreactivitymodel = ModelManager.GetModel<MoreActivityModel>();
			ASObject val = (ASObject)data;
			ASObject g_val = new ASObject();
			// sid identifies the row being claimed and activity_id the activity picked in
			// MoreActivityModel; Index keeps the row's server position for the model's reward
			// popup.
			g_val["sid"] = val["val"];
			g_val["activity_id"] = moreactivitymodel.selectID;
			mAccDayPerpayModel.Index = (int)val["index"];
			mAccDayPerpayModel.DoGetAccDayPerpayRewardRequest(g_val);
		}
	}

	private void OnGetAccDayPerpayRewardResult(object data)
	{
		// Re-requesting the list brings back the server's claim counts and flags, which CommitData
		// then redraws.
		mAccDayPerpayModel.DoGetAccDayPerpayListRequest();
	}

	protected override void CommitData()
	{
		if(mData != null)
		{
			AccDayPerpayVO data = (AccDayPerpayVO)mData;
			
			mLblTittle.text = "單筆儲值";
			mLblTittle.MakePixelPerfect();
			
			mLblTime.text = "活動剩餘時間：" + RemainTime.SetDayLeftTime(data.remainingTime);
			mLblTime.MakePixelPerfect();
			
			// Removing before adding keeps a refreshed list, such as the one fetched after each
			// claim, from leaving a second timer registration running.
			UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
			if(data.remainingTime > 0)
			{
				UpdateManager.GetInstance().AddTimerHandler(TimeHandler, 1.0f, -1);
			}
			
			mLblDesc.text = "[ffff00]活動期間，[ff6600]玩家單筆儲值\n[ffff00]達到一定數額後即可領取[00ffff]對應獎勵";
			mLblDesc.MakePixelPerfect();
			
			mGiftCollection.Clear();
			List<List<ResourceValue>> mRewards = new List<List<ResourceValue>>();
			List<ASObject> collection = new List<ASObject>();
			for(int i = 0; i < data.listInfo.Count; i ++)
			{
				ASObject val = new ASObject();
				val["val"] = data.listInfo[i].sid;	
				// Each row's label text comes from the XmlOneCharge entry named by sinfo.
				XmlOneCharge value = XmlModel.Get<XmlOneCharge>(data.listInfo[i].sinfo);
				string restr = "[00ff00]";
				// Remaining claims are maxnum minus tshow[1], e.g. maxnum 3 and tshow[1] 1 shows
				// 2/3.
				val["round"] = restr + value.text + string.Format("（剩餘次數{0}/{1}）",data.listInfo[i].maxnum - data.listInfo[i].tshow[1],data.listInfo[i].maxnum);
				val["index"] = i;
				ArrayList rewards = new ArrayList();
				List<ResourceValue> rvs = new List<ResourceValue>();
				for(int j = 0; j < data.listInfo[i].rw.Count; j++)
				{
					if(data.listInfo[i].rw[j].bid == 9)
					{
						data.listInfo[i].rw[j].ctype = "resource";
					}
					rewards.Add(data.listInfo[i].rw[j].ToValue());
					rvs.Add(data.listInfo[i].rw[j]);
				}
				val["rewardList"] = rewards;
				// flag is 1 when cg is positive and 0 otherwise.
				val["flag"] = data.listInfo[i].cg > 0 ? 1 : 0;
				if((int)val["flag"] < 2)
				{
					mGiftCollection.Add(val);
				}
				else
				{
					collection.Add(val);
				}
				mRewards.Add(rvs);
			}
			for(int i = 0; i < collection.Count; i++)
			{
				mGiftCollection.Add(collection[i]);
			}
			mGiftContent.DataProvider = mGiftCollection;
			
			// mRewards is kept in server order so Rewards[Index] in the model matches each row's
			// index.
			mAccDayPerpayModel.Rewards = mRewards;
		}
	}

}
