/// <summary>
/// Keeps the turntable data for the controller and links it to two socket commands registered in
/// the constructor: OpenBpDraw sends 9/62, and a successful reply replaces Data and raises
/// OpenBpDrawSuccess. DoRollLuckyPlate sends 9/63, and a successful reply copies only listvo and
/// drawlist into the existing Data, so an open reply must arrive first, then raises
/// ProcBpDrawSuccess with chooseid.
/// </summary>
public class ArmyGroupTurntableModel : Model
{
	private SocketManager 				mSocket;

	private OpenFamilyBpDrawListVO 		mData;

	public ArmyGroupTurntableModel()
	{
		mSocket 						= SocketManager.GetInstance();
		mSocket.RegisterCallback(9, 62, OpenBpDrawCallback, true);
		mSocket.RegisterCallback(9, 63, ProcBpDrawCallback, true);
	}

	private void OpenBpDrawCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
        	mData			= ObjectHelper.Get<OpenFamilyBpDrawListVO>(response);
			NotifyAnObserver("OpenBpDrawSuccess", null);
        }
	}

	private void ProcBpDrawCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
        	OpenFamilyBpDrawListVO data 	= ObjectHelper.Get<OpenFamilyBpDrawListVO>(response);
        	mData.listvo					= data.listvo;
        	mData.drawlist					= data.drawlist;
        	NotifyAnObserver("ProcBpDrawSuccess", data.chooseid);
        }
	}

	public void OpenBpDraw()
	{
		mSocket.PushMessage(9, 62, null);
	}

	public void DoRollLuckyPlate()
	{
		mSocket.PushMessage(9, 63, null);
	}

	public OpenFamilyBpDrawListVO Data
	{
		get { return mData; }
	}
}
