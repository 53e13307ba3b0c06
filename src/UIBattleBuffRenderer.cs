/*
 * Shows the name of the buff record looked up by the key assigned to Data; an empty key or a
 * failed lookup leaves the label as it was.
 */
using UnityEngine;

public class UIBattleBuffRenderer : MonoBehaviour {
	
	public UILabel label;

	private string mData;

	public UIBattleBuffRenderer() {

	}
	
	private void CommitData()
	{
		if (mData == null || mData == string.Empty)
		{
			return;
		}
		XmlBuf buf = XmlModel.Get<XmlBuf>(mData);
		if (buf != null)
	    {
			label.text = buf.name;
		}
	}

	
	public string Data
	{
		get 
		{
			return mData;
		}
		set 
		{
			mData = value;
			CommitData();
		}
	}
	
}
