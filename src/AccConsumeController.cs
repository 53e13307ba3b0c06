/*
 * Shows the cumulative-spend rebate activity by reusing the shared AccPay prefab under an
 * AccPayController subclass. Start asks AccConsumeModel for the tier list, subscribes to its list
 * and reward notifications, then builds and lays out the view. A list result is stored in mData,
 * and CommitData turns it into gift rows plus a per-tier reward table kept on the model. A reward
 * click records the row index on the model and sends the claim, and a successful claim marks the
 * matching rows as claimed. OnDestroy drops both observers and the countdown timer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AccConsumeController : AccPayController
{
	private AccConsumeModel mAccConsumeModel;

	protected override void Start()
	{
		// The model is fetched first because the list request and both observers go through it;
		// OnDestroy later tests this field to decide whether there is anything to unregister.
		mAccConsumeModel = ModelManager.GetModel<AccConsumeModel>();
		mAccConsumeModel.DoGetAccConsumeListRequest();
		mAccConsumeModel.AddObserver("GetAccConsumeListResult", OnGetAccConsumeListResult);
		mAccConsumeModel.AddObserver("GetAccConsumeRewardResult", OnGetAccConsumeRewardResult);

		GameObject go = AssetManager.LoadAtModule("AccPayModule", "AccPay");
		GameObject view = Instantiate(go) as GameObject;
		view.transform.parent = gameObject.transform;
		view.transform.localPosition = Vector3.zero;
		view.transform.localScale = Vector3.one;
		// The prefab carries its own AccPayController; destroying it leaves this subclass as the
		// only controller of the view before InitView binds the widgets on it.
		Destroy (view.GetComponent<AccPayController>());
		InitView(view.transform);
		
		mPnlDesc.transform.localPosition = new Vector3(-Config.RealWidth/4 + 50, -Config.RealHeight + mBgHeight);
		mTittle.transform.localPosition = new Vector3(mPnlDesc.transform.localPosition.x, mPnlDesc.transform.localPosition.y + mTittle.height + 5);
		
		mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath("body_xiunv"));
		mBody.transform.localPosition = new Vector3(Config.RealWidth/2 + 100, mBody.transform.localPosition.y);
		// Turning the body 180 degrees about Y mirrors the texture so it faces the other way.
		mBody.transform.localRotation = Quaternion.Euler(0, 180, 0);
	}

	protected override void OnDestroy()
	{
		if(mAccConsumeModel != null)
		{
			mAccConsumeModel.RemoveObserver("GetAccConsumeListResult", OnGetAccConsumeListResult);
			mAccConsumeModel.RemoveObserver("GetAccConsumeRewardResult", OnGetAccConsumeRewardResult);
			UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
			mAccConsumeModel = null;
		}
	}

	/// <summary>
	/// mData is set before CommitData runs, because CommitData reads nothing else.
	/// </summary>
	private void OnGetAccConsumeListResult(object data)
	{
		mData = data;
		CommitData();
	}

	protected override void OnClickReward(string type, object data)
	{
		if(type == "clickReward")
		{
			ASObject val = (ASObject)data;
			ASObject g_val = new ASObject();
			// The row's val, which CommitData set from the tier's ngold, is sent as gold; Index
			// keeps the row's server position so the model can pick the matching reward list when
			// the reply comes back.
			g_val["gold"] = val["val"];
			mAccConsumeModel.Index = (int)val["index"];
			mAccConsumeModel.DoGetAccConsumeRewardRequest(g_val);
		}
	}

	private void OnGetAccConsumeRewardResult(object data)
	{
		for(int i = 0; i < mGiftCollection.Count; i++)
		{
			ASObject val = (ASObject)mGiftCollection[i];
			// Every row whose val equals the claimed gold amount gets flag 2 and is refreshed in
			// place; rows are only reordered on the next CommitData.
			if((int)val["val"] == (int)data)
			{
				val["flag"] = 2;
				mGiftContent.DataProvider.UpdateItem(val);
			}
		}
	}

	protected override void CommitData()
	{
		if(mData != null)
		{
			AccPayVO data = (AccPayVO)mData;
			
			mLblTittle.text = "消費返利";
			mLblTittle.MakePixelPerfect();
			
			mLblTime.text = "活動剩餘時間：" + RemainTime.SetDayLeftTime(data.remainingTime);
			mLblTime.MakePixelPerfect();
			// Removing the handler before adding it keeps an earlier registration from running
			// alongside the new one when a second list result arrives.
			UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
			if(data.remainingTime > 0)
			{
				UpdateManager.GetInstance().AddTimerHandler(TimeHandler, 1.0f, -1);
			}

			mLblDesc.text = "[ffff00]活動期間，[ff6600]累計消費元寶\n[ffff00]達到一定數額後即可領取[00ffff]對應獎勵";
			mLblDesc.MakePixelPerfect();
			
			mGiftCollection.Clear();
			List<List<ResourceValue>> mRewards = new List<List<ResourceValue>>();
			List<ASObject> collection = new List<ASObject>();
			for(int i = 0; i < data.listvo.Count; i++)
			{
				ASObject val = new ASObject();
				val["val"] = data.listvo[i].ngold;
				string restr = string.Empty;
				// The progress turns red while pgold is below ngold, e.g. pgold 300 and ngold 500
				// gives red (300/500); otherwise it keeps the green set at the start of the text.
				if(data.pgold < data.listvo[i].ngold)
				{
					restr = "[ff0000]";
				}
					
				val["round"] = "[00ff00]消費滿" + data.listvo[i].ngold + "元寶即可獲得 " + restr + "(" + data.pgold + "/" + data.listvo[i].ngold + ")";
				val["index"] = i;
				
				ArrayList rewards = new ArrayList();
				List<ResourceValue> rvs = new List<ResourceValue>();
				for(int j = 0; j < data.listvo[i].reward.Count; j++)
				{
					if(data.listvo[i].reward[j].bid == 9)
					{
						data.listvo[i].reward[j].ctype = "resource";
					}
					rewards.Add(data.listvo[i].reward[j].ToValue());
					rvs.Add(data.listvo[i].reward[j]);
				}
				val["rewardList"] = rewards;
				val["flag"] = data.listvo[i].has;
				// Rows with has below 2 are listed first in server order and the rest are appended
				// after them; for has values [2,0,1] the display order is tiers 1, 2, 0, while
				// each row's index still holds its server position.
				if(data.listvo[i].has < 2)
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
			
			// mRewards stays in server order, so the model's Rewards[Index] matches the index
			// stored in each row.
			mAccConsumeModel.Rewards = mRewards;
		}
	}

}
