/*
 * Lists raid log entries with SnatchLogItemRenderer rows from a ListCollection given as Data, and
 * hides itself on close.
 */
using UnityEngine;

public class SnatchLogWin : UIItemRenderer {

	private UIButton mCloseBtn;
	private UIPanel mPanel;
	private UIListContent mList;

	protected override void Start ()
	{
		Transform root = UnityHelper.Get<Transform>(this.transform , "From");
		this.mCloseBtn = UnityHelper.GetButton(root , "CloseBtn");
		this.mPanel = UnityHelper.Get<UIPanel>(root, "Canvas/ScrollView");
		this.mList = UnityHelper.Get<UIListContent>(this.mPanel, "ListContent");

		this.mList.ItemRenderer = AssetManager.LoadAtModule("SnatchLogItemRenderer","GrabPearl");

		base.Start ();
		EventDelegate.Add(this.mCloseBtn.onClick, OnClose);
	}

	protected override void CommitData()
	{
		if(this.mData != null)
		{
			this.mList.DataProvider = this.mData as ListCollection;

			// Each new data set moves the scroll view back to a fixed position and zeroes its
			// vertical clip offset, discarding scrolling left over from an earlier display.
			this.mPanel.transform.localPosition = new Vector3(-260,209,0);
			Vector2 vec = this.mPanel.clipOffset;
			vec.y = 0;
			this.mPanel.clipOffset = vec;
		}
	}

	private void OnClose()
	{
		this.gameObject.SetActive(false);
	}
}
