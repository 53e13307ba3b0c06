/*
 * Exchanges cup-play messages with the server. Each Do method pushes a message with no body. The
 * matching callback registered in the constructor checks actionResult; if the check passes, it
 * deserializes the response and notifies observers under a CupPlayEventType key.
 */
using UnityEngine;

/// <summary>
/// These keys serve both model observers and canvas triggers.
/// </summary>
public class CupPlayEventType
{
	public static string OPEN_CUP_INFO_RESULT = "OpenCupInfoResult";
	public static string GET_CUP_REWARD_RESULT = "GetCupRewardResult";

	public static string ON_CLICK_ITEM = "on_click_item";
}

public class CupPlayModel : Model, IModel, ICupPlayModel
{
	SocketManager mSocket;

	public CupPlayModel() : base()
	{
		mSocket = SocketManager.GetInstance ();
		// The socket routes replies by the numeric pair: 24, 40 carries cup info and 24, 41
		// carries the reward.
		mSocket.RegisterCallback(24, 40, OpenCupInfoCallback, true);
		mSocket.RegisterCallback(24, 41, GetCupRewardCallback, true);
	}

	void OpenCupInfoCallback(ASObject response, ASObject request) 
	{
		ActionResult result = ObjectHelper.Get<ActionResult> (response["actionResult"]);
		if (ActionResult.Check (result, true)) {
			// The whole response, not a single field, becomes the CupPlayInfoVO.
			CupPlayInfoVO info = ObjectHelper.Get<CupPlayInfoVO> (response);
			NotifyAnObserver (CupPlayEventType.OPEN_CUP_INFO_RESULT, info);
		}
	}

	public void DoOpenCupInfoRequest()
	{
		mSocket.PushMessage (24, 40, null);
	}

	void GetCupRewardCallback(ASObject response, ASObject request) 
	{
		ActionResult result = ObjectHelper.Get<ActionResult> (response["actionResult"]);
		if (ActionResult.Check (result, true)) {
			ResourceValue reward = ObjectHelper.Get<ResourceValue> (response["reward"]);
			NotifyAnObserver (CupPlayEventType.GET_CUP_REWARD_RESULT, reward);
		}
	}
	
	public void DoGetCupRewardRequest()
	{
		mSocket.PushMessage (24, 41, null);
	}



}
