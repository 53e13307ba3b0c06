/*
 * Draws one training module entry from a TrainningValue. It places the image left or right by dir,
 * tilts the connector line toward the next entry and shows the notice flag. When the user's level
 * is below the module's open condition, it shows a locked image with the required level. Clicks on
 * a locked entry show the condition message; other clicks go to the list's handler.
 */
using UnityEngine;

/// <summary>
/// 修煉項目渲染器
/// </summary>
public class UITrainingItemRenderer : UIItemRenderer
{
	// 圖片
	UISprite mImage;

	// 標記
	GameObject mFlag;

	// 連線
	GameObject mLine;

	// 開啟條件
	GameObject mLocker;

	// 開啟等級
	NumberSprite mNumber;

	protected override void Start ()
	{
		mImage = UnityHelper.GetSprite (transform, "Image");
		mFlag = UnityHelper.GetObject (mImage, "Flag");
		mLine = UnityHelper.GetObject (transform, "Line");
		mLocker = UnityHelper.GetObject (mImage, "Locker");
		mNumber = UnityHelper.Get<NumberSprite> (mLocker, "Number");
	
		UIEventListener.Get (mImage.gameObject).onClick = OnClickImage;
		base.Start ();
	}

	/// <summary>
	/// 提交數據
	/// </summary>
	protected override void CommitData ()
	{
		TrainningValue tv = mData as TrainningValue;
		if (tv != null) {
			Vector3 pos = mImage.transform.localPosition;
			// dir -1 puts the image at x -160 and dir 1 at x 160, and the line tilts -20 or 20
			// degrees to match.
			pos.x = 160 * tv.dir;
			mImage.transform.localPosition = pos;
			mImage.spriteName = tv.module;
			Vector3 ea = mLine.transform.localEulerAngles;
			ea.z = 20 * tv.dir;
			mLine.transform.localEulerAngles = ea;
			mLine.SetActive (!tv.isLast);
			mFlag.SetActive (tv.flag);
			// The locker starts hidden each time, so a reused renderer does not keep a previous
			// lock.
			mLocker.SetActive (false);
			var con = XmlModel.Get<XmlOpenConditions>(tv.module);
			if(con != null)
			{
				//如果用戶等級小於開啟條件
				if(con.open_point>GlobalModel.GetUser().level)
				{
					mFlag.SetActive(false);
					mLocker.SetActive(true);
					// Locked modules use the module name with "_D" as the sprite and hide the
					// notice flag.
					mImage.spriteName = tv.module + "_D";
					mNumber.Number = con.open_point.ToString();
				}
			}

			// Runs after the sprite name may have changed, so the size matches the sprite actually
			// shown.
			mImage.MakePixelPerfect ();
		}
	}

	private void OnClickImage (GameObject go)
	{
		TrainningValue tv = mData as TrainningValue;
		// The open condition is checked again at click time, so a level gained after rendering
		// takes effect without a redraw.
		var con = XmlModel.Get<XmlOpenConditions>(tv.module);
		if(con != null)
		{
			//如果用戶等級小於開啟條件
			if(con.open_point>GlobalModel.GetUser().level)
			{
				LabelAlert.Show(con.point_out);
				return;
			}
		}
		if (eventHandler != null) {
			eventHandler ("Click", mData);
		}
	}
}
