/*
 * Talks to the server for the eating screen. The constructor registers callbacks for message 24/1
 * (status) and 24/2 (eat), and the two Do methods push empty requests on those same ids. Replies
 * whose result is 1 are forwarded to observers; any other reply shows the server's message
 * instead.
 */
using UnityEngine;

public class EatFruitModel : Model
{
	private SocketManager mSocketManager;

	public EatFruitModel()
	{
		mSocketManager = SocketManager.GetInstance ();

		mSocketManager.RegisterCallback (24, 1, OpenFruitCallback, true);
		mSocketManager.RegisterCallback (24, 2, EatFruitCallback, true);
	}

	private void OpenFruitCallback(ASObject response, ASObject request)
	{
		ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (result.result == 1) {
			int status = (int)response["status"];
			NotifyAnObserver("Open_fruit", status);
		} else {
			Alert.Show(result.msg);
		}
	}

	public void DoOpenFruit()
	{
		ASObject obj = new ASObject ();
		mSocketManager.PushMessage (24, 1, obj);
	}

	private void EatFruitCallback(ASObject response, ASObject request)
	{
		ActionResult result = ObjectHelper.Get<ActionResult>(response);
		if (result.result == 1) {
			NotifyAnObserver("Eat_fruit", null);

			// Only positive amounts are added, so the list is empty when neither orders nor gold
			// is above zero; it is still passed to RewardPopup.
			var listValue = new System.Collections.Generic.List<ResourceValue>();
			if (result.orders > 0) {
				ResourceValue r0 = new ResourceValue ();
				r0.ctype = "order";
				r0.id = 99904;
				r0.num = result.orders;
				listValue.Add (r0);
			}
			if (result.gold > 0) {
				ResourceValue r3 = new ResourceValue ();
				r3.ctype = "resource";
				r3.id = 99902;
				r3.num = result.gold;
				listValue.Add (r3);
			}

			RewardPopup.Show (listValue);
		} else {
			LabelAlert.Show(result.msg);
		}
	}

	public void DoEatFruit()
	{
		ASObject obj = new ASObject ();
		mSocketManager.PushMessage (24, 2, obj);
	}
}
