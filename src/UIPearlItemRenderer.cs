/*
 * Icon for one pearl type, fully opaque when its selected flag is 1 and half transparent
 * otherwise. Clicking it raises Change_grab_gradon_info with the pearl's id.
 */
using UnityEngine;

public class UIPearlItemRenderer : UIItemRenderer {

	private UISprite mPearlIcon;//珍珠图标

	protected override void Start ()
	{
		this.mPearlIcon = UnityHelper.GetSprite(this.transform , "Icon");

		base.Start ();

		UIEventListener.Get(this.mPearlIcon.gameObject).onClick = OnClickIcon;
	}

	protected override void CommitData()
	{
		if(this.mData != null)
		{
			PearlToggleValue value = this.mData as PearlToggleValue;

			this.mPearlIcon.spriteName = "daoju_" + value.id;

			if(value.selected == 1)
			{
				this.mPearlIcon.alpha = 1;
			}
			else
			{
				this.mPearlIcon.alpha = 0.5f;
			}
		}
	}

	private void OnClickIcon(GameObject go)
	{
		PearlToggleValue value = this.mData as PearlToggleValue;
		// Only the id is sent, not the whole value.
		this.eventHandler("Change_grab_gradon_info", value.id);
	}
}
