/*
 * Sends the consume-list and reward-claim requests through the shared SocketManager and turns
 * successful replies into observer notifications. Before a claim the controller must set Rewards
 * and Index, because the success handler shows Rewards[Index] in a popup.
 */
using System.Collections.Generic;

public class AccConsumeModel : Model
{
	private SocketManager mSocketManager;

	private List<List<ResourceValue>> mRewards;
	private int mIndex;

	public AccConsumeModel()
	{
		mSocketManager = SocketManager.GetInstance();
		mSocketManager.RegisterCallback(25, 6, OnGetAccConsumeList, true);
		mSocketManager.RegisterCallback(25, 7, OnGetAccConsumeReward, true);
	}
	
	private void OnGetAccConsumeList(ASObject response, ASObject request)
	{
		if(ActionResult.Check(response["actionResult"], true))
		{
			AccPayVO info = ObjectHelper.Get<AccPayVO>(response);;
			NotifyAnObserver("GetAccConsumeListResult", info);
		}
	}
	
	public void DoGetAccConsumeListRequest()
	{
		mSocketManager.PushMessage(25, 6, null);
	}

	private void OnGetAccConsumeReward(ASObject response, ASObject request)
	{
		if(ActionResult.Check(response, true))
		{
			// Index is the row's server position stored by OnClickReward, so this picks the reward
			// list CommitData built for that tier.
			List<ResourceValue> rv = Rewards[mIndex];
			RewardPopup.Show(rv, null, string.Empty, 95 ,0 ,"確 定");
			// The gold entry from the request argument, the key OnClickReward sets, is passed on
			// so the controller can find the claimed row.
			int val = (int)request["gold"];
			NotifyAnObserver("GetAccConsumeRewardResult", val);
		}
	}

	public void DoGetAccConsumeRewardRequest(ASObject obj)
	{
		mSocketManager.PushMessage(25, 7, obj);
	}

	public List<List<ResourceValue>> Rewards
	{
		get { return mRewards;}
		set { mRewards = value;}
	}

	public int Index
	{
		get { return mIndex; }
		set { mIndex = value;}
	}
}
