/*
 * Extends the status strip with an orders label showing current over maximum, written after the
 * base refresh. Its own Show hides the base one and instantiates the SubUserInfoBattleMore prefab
 * under the given parent while its static instance is null.
 */
using UnityEngine;

public class SubUserInfoMoreController : SubUserInfoController 
{
	private UILabel mLblNum;
	
    private static SubUserInfoMoreController mInstance = null;
	
	protected override void Start()
	{
		mLblNum = UnityHelper.GetLabel(transform, "EnduranceValue");
		mLblNum.text = string.Empty;
		mLblNum.MakePixelPerfect();
		base.Start();
	}
	
	protected override void CommitData()
	{
		base.CommitData();
		
		UserValue User = mGlobalModel.User;
		mLblNum.text = User.orders + "/" + User.orders_max;
		// Resizes the label to fit its new text.
		mLblNum.MakePixelPerfect();
	}
		
	public static new void Show(Transform tran, 
		int Depth = 32, int Ypos = -67)
	{
		if (mInstance == null)
		{
			GameObject prefab = AssetManager.LoadAtControls("SubUserInfoBattleMore");
			
			GameObject subUserInfo = Object.Instantiate(prefab) as GameObject;
			subUserInfo.transform.parent = tran;
			subUserInfo.transform.localPosition = new Vector3(0, Ypos, 0);
			subUserInfo.transform.localScale = Vector3.one;
			subUserInfo.GetComponent<UIPanel>().depth = Depth;
		}
	}
}
