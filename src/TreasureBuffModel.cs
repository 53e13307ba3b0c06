/// <summary>
/// Sends treasure activation requests on socket channel 36,5 and handles the reply. A success
/// notifies the "GetActivationTreasureResule" observers and shows a message.
/// </summary>
public class TreasureBuffModel:Model
{
	private SocketManager mSocketManager;

	//聖物
	public TreasureBuffModel ()
	{
		mSocketManager=SocketManager.GetInstance();
		mSocketManager.RegisterCallback(36,5,GetActivationTreasureCallback,true);
	}
	void GetActivationTreasureCallback (ASObject response, ASObject request)
	{
		ActionResult result = ObjectHelper.Get<ActionResult> (response);

		if(ActionResult.Check(result,false)){
			NotifyAnObserver("GetActivationTreasureResule",null);			
			LabelAlert.Show ("啟用成功");
		} else if (result.status == 0) {
			LabelAlert.Show(result.msg);
		}	
	}
	public void DoGetActivationTreasureRequest (ASObject obj)
	{
		mSocketManager.PushMessage(36,5,obj);
	}
}
