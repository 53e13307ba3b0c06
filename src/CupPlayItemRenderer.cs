/*
 * Draws one cup that reports clicks through eventHandler only while its line sprite is enabled,
 * which happens once Data is set to true.
 */
using UnityEngine;

public class CupPlayItemRenderer : UIItemRenderer
{
	UISprite mLine;

	protected override void Start()
	{
		mLine = UnityHelper.GetSprite (transform, "Line");
		mLine.gameObject.SetActive (false);
		mLine.enabled = false;

		UIEventListener.Get (gameObject).onClick = OnClickItem;
		
		base.Start();
	}
	
	void OnClickItem(GameObject go)
	{
		if (eventHandler != null && mLine.enabled) {
			eventHandler(CupPlayEventType.ON_CLICK_ITEM, mData);
		}
	}
	
	protected override void CommitData()
	{
		if (mData != null) {

			bool visible = (bool)mData;

			mLine.gameObject.SetActive (visible);
			mLine.enabled = visible;
		}
	}
}
