/*
 * A popup that shows how many medals the player currently has. Setting Data stores the value and
 * calls InvalidNow, and CommitData converts it to an int for the green count label. A null value
 * leaves the label unchanged.
 */
using UnityEngine;

public class SnatchTreasureOpenNoWarController : UIAutoCommitBehaviour
{
	public UISprite overlay;
	private UILabel mHaveMedalNumber;

	protected override void  Start ()
	{
		overlay.height = (int)Config.RealHeight;
		mHaveMedalNumber = UnityHelper.GetLabel (transform, "HaveMedalNumber");
		base.Start();
	}
	
	void  Update ()
	{
	}

	void SetMedalNumber(int number)
	{
		mHaveMedalNumber.text = "[00FF00]當前擁有:"+number.ToString()+"[-]個";
	}

	#region 数据处理
	
	private object mData;
	
	protected override void CommitData()
	{
		if (mData != null)
		{
			// Convert.ToInt32 accepts ints, numeric strings and other convertible values, and
			// throws for a non-numeric string.
			SetMedalNumber(System.Convert.ToInt32(mData));
		}
	}
	
	public object Data
	{
		get { return mData; }
		set
		{
			mData = value;
			InvalidNow();
		}
	}
	#endregion

}
