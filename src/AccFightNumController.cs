/*
 * Shows the combat-power activity on the shared AccPay prefab. Start builds and lays out the view,
 * then gets AccFightNumModel, sends the list request and subscribes to its notifications.
 * CommitData turns each tier into a row whose target and claim key are both the tier's sid, and
 * stores the per-tier reward lists on the model. A claim sends the sid with the selected activity
 * id. A successful claim marks matching rows as claimed locally, without fetching the list again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AccFightNumController : AccPayController
{
	private AccFightNumModel mAccFightNumModel;
		
	protected override void Start()
	{
		GameObject go = AssetManager.LoadAtModule("AccPayModule", "AccPay");
		GameObject view = Instantiate(go) as GameObject;
		view.transform.parent = gameObject.transform;
		view.transform.localPosition = Vector3.zero;
		view.transform.localScale = Vector3.one;
		// Removing the prefab's own AccPayController leaves this subclass as the view's only
		// controller.
		Destroy (view.GetComponent<AccPayController>());
		InitView(view.transform);

		mPnlDesc.transform.localPosition = new Vector3(-Config.RealWidth/4 + 50, -Config.RealHeight + mBgHeight);
		mTittle.transform.localPosition = new Vector3(mPnlDesc.transform.localPosition.x, mPnlDesc.transform.localPosition.y + mTittle.height + 5);
		
		mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath("body_xiunv"));
		// The body's height is set from mBgHeight here, e.g. mBgHeight 400 puts it at y -280, and
		// the 180-degree Y turn mirrors it.
		mBody.transform.localPosition = new Vector3(Config.RealWidth/2 + 100, -mBgHeight/2 - 80);
		mBody.transform.localRotation = Quaternion.Euler(0, 180, 0);
		
		mAccFightNumModel = ModelManager.GetModel<AccFightNumModel>();
		mAccFightNumModel.DoGetAccFightNumListRequest();
		mAccFightNumModel.AddObserver("GetAccFightNumListResult", OnGetAccFightNumListResult);
		mAccFightNumModel.AddObserver("GetAccFightNumRewardResult", OnGetAccFightNumRewardResult);
	}

	protected override void OnDestroy()
	{
		if(mAccFightNumModel != null)
		{
			mAccFightNumModel.RemoveObserver("GetAccFightNumListResult", OnGetAccFightNumListResult);
			mAccFightNumModel.RemoveObserver("GetAccFightNumRewardResult", OnGetAccFightNumRewardResult);
			UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
			mAccFightNumModel = null;
		}
	}

	private void OnGetAccFightNumListResult(object data)
	{
		mData = data;
		CommitData();
	}

	/// <summary>
	/// Each tick counts down remainingTime on the stored VO; the label shows -1 once before the
	/// handler removes itself.
	/// </summary>
	protected override void TimeHandler()
	{
		AccFightNumVO data = (AccFightNumVO)mData;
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
			g_val["sid"] = val["val"];
			g_val["activity_id"] = moreactivitymodel.selectID;
			// Index stores the row's server position, which the model uses to pick the reward list
			// for its popup.
			mAccFightNumModel.Index = (int)val["index"];
			mAccFightNumModel.DoGetAccFightNumRewardRequest(g_val);
		}
	}
	
	private void OnGetAccFightNumRewardResult(object data)
	{
		for(int i = 0; i < mGiftCollection.Count; i++)
		{
			ASObject val = (ASObject)mGiftCollection[i];
			// Every row whose sid matches the claimed one is set to flag 2 and refreshed in place,
			// so it is only moved after the claimed rows on the next CommitData.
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
			AccFightNumVO data = (AccFightNumVO)mData;
			
			mLblTittle.text = "戰力提升";
			mLblTittle.MakePixelPerfect();
			
			mLblTime.text = "活動剩餘時間：" + RemainTime.SetDayLeftTime(data.remainingTime);
			mLblTime.MakePixelPerfect();
			
			// The old registration is removed first so a repeated list result does not leave two
			// countdowns running.
			UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
			if(data.remainingTime > 0)
			{
				UpdateManager.GetInstance().AddTimerHandler(TimeHandler, 1.0f, -1);
			}
			
			mLblDesc.text = "[ffff00]活動期間，[ff6600]戰力提升\n[ffff00]達到指定要求時，獲得[00ffff]對應獎勵";
			mLblDesc.MakePixelPerfect();
			
			mGiftCollection.Clear();
			List<List<ResourceValue>> mRewards = new List<List<ResourceValue>>();
			List<ASObject> collection = new List<ASObject>();
			for(int i = 0; i < data.listInfo.Count; i++)
			{
				ASObject val = new ASObject();
				val["val"] = data.listInfo[i].sid;
				string restr = "[00ff00]";
				// The sid is shown as the combat-power target and also serves as the row's val for
				// claiming.
				val["round"] = restr + "戰力提升至" + data.listInfo[i].sid;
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
				val["flag"] = data.listInfo[i].has;
				// Rows with has below 2 come first in server order and the others are appended;
				// for has [0,2,1] the order is tiers 0, 2, 1, with each row's index still its
				// server position.
				if(data.listInfo[i].has < 2)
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
			
			// The reward table stays in server order to match the index held by each row.
			mAccFightNumModel.Rewards = mRewards;
		}
	}
}
