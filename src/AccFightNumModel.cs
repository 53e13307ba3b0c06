/*
 * Sends the combat-power list and claim requests through the shared SocketManager and notifies
 * observers when a reply passes ActionResult.Check. The list request adds the activity id selected
 * in MoreActivityModel. A successful claim shows the reward list stored at Index and reports the
 * claimed sid.
 */
using System.Collections.Generic;

public class AccFightNumModel : Model
{
	private SocketManager mSocketManager;
	
	private List<List<ResourceValue>> mRewards;
	private int mIndex;
	
	public AccFightNumModel()
	{
		mSocketManager = SocketManager.GetInstance();
		mSocketManager.RegisterCallback(24, 52, OnGetAccFightNumList, true);
		mSocketManager.RegisterCallback(24, 53, OnGetAccFightNumReward, true);
	}
	
	private void OnGetAccFightNumList(ASObject response, ASObject request)
	{
		if(ActionResult.Check(response["actionResult"], true))
		{
			AccFightNumVO info = ObjectHelper.Get<AccFightNumVO>(response);;
			NotifyAnObserver("GetAccFightNumListResult", info);
		}
	}
	
	public void DoGetAccFightNumListRequest()
	{
		// The list is requested for whichever activity MoreActivityModel currently has selected.
		MoreActivityModel moreactivitymodel = ModelManager.GetModel<MoreActivityModel>();
		ASObject aso = new ASObject();
		aso["activity_id"] = moreactivitymodel.selectID;
		mSocketManager.PushMessage(24, 52, aso);
	}

	private void OnGetAccFightNumReward(ASObject response, ASObject request)
	{
		if(ActionResult.Check(response, true))
		{
			// Rewards and Index come from the controller's CommitData and OnClickReward, so a list
			// must have been committed before any claim reply.
			List<ResourceValue> rv = Rewards[mIndex];
			RewardPopup.Show(rv, null, string.Empty, 95 ,0 ,"確 定");
			// The sid is read from the request argument, the key OnClickReward sets, so the
			// controller can mark the matching row.
			int val = (int)request["sid"];
			NotifyAnObserver("GetAccFightNumRewardResult", val);
		}
	}

	public void DoGetAccFightNumRewardRequest(ASObject obj)
	{
		mSocketManager.PushMessage(24, 53, obj);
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
