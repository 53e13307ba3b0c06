/*
 * Requests the first-pay opening with message 24/11. On success the "reward" array is turned into
 * a list and announced as "Open_first_pay"; on failure the server message is shown in an Alert.
 */
using UnityEngine;

public class FirstChargeModel : Model
{
	private SocketManager mSocketManager;

	public FirstChargeModel ()
	{
		mSocketManager = SocketManager.GetInstance ();
		mSocketManager.RegisterCallback (24, 11, OpenFirstPayCallback, true);
	}

	// 开启首冲回调。
	private void OpenFirstPayCallback (ASObject response, ASObject request)
	{
		ActionResult ar = ObjectHelper.Get<ActionResult>(response ["actionResult"]);
		if (ar.result == 1)
		{
			object[] arrReward = (object[])response["reward"];
			ListCollection list = new ListCollection();
			for(int i=0;i<arrReward.Length;i++)
			{
				ResourceValue resourceValue = ObjectHelper.Get<ResourceValue>(arrReward[i]);
				// Gold and silver stay as ResourceValue while other rewards are added as their
				// ToValue result, so listeners receive a list with mixed element types.
				if(resourceValue.ctype=="gold" || resourceValue.ctype=="silver")
				{
					list.Add(resourceValue);
				}
				else
				{
					list.Add(resourceValue.ToValue());
				}
			}
			NotifyAnObserver ("Open_first_pay", list);
		}
		else
		{
			Alert.Show(ar.msg, string.Empty, 1u, null, null);
		}
	}

	public void DoOpenFirstPay ()
	{
		ASObject request = new ASObject ();
		mSocketManager.PushMessage (24, 11, request);
	}
}
