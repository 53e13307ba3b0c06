/*
 * Shows one treasure fragment: icon, quality frames, count, and a highlight when the player owns
 * none. The child sprite "Icon" gets the same icon so that MoveTheFrag can show it and tween it
 * over 10 s to the negated position it is given. A click raises "click_frag" with the fragment
 * value.
 */
using UnityEngine;

public class UISnatchTreasureFragItemRenderer : UIItemRenderer
{
	public UISprite icon;
	public UISprite border;
	public UISprite borderBg;
	public UISprite highlight;
	public UILabel count;
	private UISprite mFrag;
	protected override void Start ()
	{	
		mFrag = UnityHelper.GetSprite (transform, "Icon");
		base.Start ();
	}

	protected override void  CommitData ()
	{
		SnatchTreasureFragValue val = (SnatchTreasureFragValue)mData;
		if (val != null) {
			XmlItemTreasureFragment fragment = XmlModel.Get<XmlItemTreasureFragment> (val.fragId);
			GameObject icons = AssetManager.LoadAtCommon ("TreasureFragIcon");
			GameObject control = AssetManager.LoadAtCommon ("Controls");
	
			UIAtlas iconAtlas = icons.GetComponent<UIAtlas> ();
			UIAtlas atlas = control.GetComponent<UIAtlas> ();
			
			icon.atlas = iconAtlas;
			icon.spriteName = fragment.head_icon;
			
			mFrag.atlas = iconAtlas;
			mFrag.spriteName = fragment.head_icon;
			
			border.atlas = atlas;
			border.spriteName = "item_frame_" + fragment.quality;
			
			borderBg.atlas = atlas;
			borderBg.spriteName = "frame_color_" + fragment.quality;

			count.text = val.fragCount.ToString ();
			
			// The highlight is on only when the count is exactly zero.
			highlight.gameObject.SetActive (val.fragCount == 0);
		}
	}

	public void MoveTheFrag(Vector3 vec)
	{
		mFrag.gameObject.SetActive (true);
		// TweenPosition moves the local position, so -vec is measured in this fragment's own
		// space.
		TweenPosition tp = TweenPosition.Begin (mFrag.gameObject, 10f, -vec);
    	tp.AddOnFinished (OnFinished);
	}
	 void OnFinished()
	{

	}

	void OnClick()
	{
		if (eventHandler != null) {
			eventHandler("click_frag",mData);	
		}
	}
}
