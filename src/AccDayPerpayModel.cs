/*
 * Sends the single-top-up list and claim requests through the shared SocketManager, and notifies
 * observers when a reply passes ActionResult.Check. Both requests carry the activity id: the list
 * request reads it from MoreActivityModel itself, while the claim takes whatever ASObject the
 * controller built. On a successful claim it shows the reward list stored at Index, which the
 * controller must have set beforehand.
 */
using System.Collections.Generic;

public class AccDayPerpayModel : Model
{
	private SocketManager mSocketManager;
	
	private List<List<ResourceValue>> mRewards;
	private int mIndex;
	
	public AccDayPerpayModel()
	{
		mSocketManager = SocketManager.GetInstance();
		mSocketManager.RegisterCallback(24, 54, OnGetAccDayPerpayList, true);
		mSocketManager.RegisterCallback(24, 55, OnGetAccDayPerpayReward, true);
	}
	
	private void OnGetAccDayPerpayList(ASObject response, ASObject request)
	{
		if(ActionResult.Check(response["actionResult"], true))
		{
			AccDayPerpayVO info = ObjectHelper.Get<AccDayPerpayVO>(response);;
			NotifyAnObserver("GetAccDayPerpayListResult", info);
		}
	}
	
	public void DoGetAccDayPerpayListRequest()
	{
		// The list is requested for the activity currently selected in MoreActivityModel.
		MoreActivityModel moreactivitymodel = ModelManager.GetModel<MoreActivityModel>();
		ASObject aso = new ASObject();
		aso["activity_id"] = moreactivitymodel.selectID;
		mSocketManager.PushMessage(24, 54, aso);
	}
	
	private void OnGetAccDayPerpayReward(ASObject response, ASObject request)
	{
		if(ActionResult.Check(response, true))
		{
			// Rewards and Index are both set by the controller, in CommitData and OnClickReward,
			// so this lookup relies on a list having been committed before the claim.
			List<ResourceValue> rv = Rewards[mIndex];
			RewardPopup.Show(rv, null, string.Empty, 95 ,0 ,"確 定");
			int val = (int)request["sid"];
			NotifyAnObserver("GetAccDayPerpayRewardResult", val);
		}
	}
	
	public void DoGetAccDayPerpayRewardRequest(ASObject obj)
	{
		mSocketManager.PushMessage(24, 55, obj);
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
