/*
 * Button for GenuineAlert: CommitData writes the ASObject's "name" into the label, and a click
 * passes its "type" string and the data to eventHandler.
 */
using UnityEngine;

public class GenuineAlertBtnItemRenderer : UIItemRenderer
{
	private UILabel mLbL;
	
	protected override void Start ()
	{
		mLbL = UnityHelper.GetLabel (transform, "Label");
		
		base.Start ();
	}
	
	
	
	void OnClick ()
	{
		AudioManager.PlayButtonSound();
		if (eventHandler != null) 
		{
			ASObject dataVo = mData as ASObject;
			string typeStr = (string)dataVo["type"];
			eventHandler (typeStr, mData);
		}
	}
	
	protected override void CommitData ()
	{
		ASObject dataVo = mData as ASObject;

		string labelStr = (string) dataVo["name"];
		
		mLbL.text = labelStr;
		
		mLbL.MakePixelPerfect ();
	}
}
