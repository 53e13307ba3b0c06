/*
 * Shows the reward preview list as a popup built from a prefab, and a static field tracks at most
 * one open instance. The first Show creates and opens the instance and stores the data; every Show
 * then invalidates it so that CommitData hands the data to the list. Close clears the data and the
 * static reference, so the next Show builds a fresh instance.
 */
using UnityEngine;

public class GhostRewardPreviewPopup : UIAutoCommitBehaviour {

	private UIButton mClose;
	public UIPanel mScrollView;						
	public UIListContent mListContent;
	private ListCollection mData;
	
	private static GhostRewardPreviewPopup mInstance = null;

	protected override void Start () {
		mClose = UnityHelper.GetButton(transform, "Background/Close");
		mScrollView = UnityHelper.Get<UIPanel>(transform, "ScrollView");
		mListContent = mScrollView.GetComponentInChildren<UIListContent>();
		mListContent.ItemRenderer = AssetManager.LoadAtModule("GhostRewardPreviewItemRenderer", "Ghost");
		mListContent.eventHandler = new TypeEventHandler(OnTriggerEvent);
		EventDelegate.Add(mClose.onClick, new EventDelegate.Callback(Close));
		base.Start();
	}

	protected override void CommitData() {
		// When mData is null the list keeps its previous provider.
		if (mData != null) {
			mListContent.DataProvider = mData;
		}
	}
	
	public void Open() {
		PopupManager.AddPopup(gameObject, true, true, null);
	}
	
	public void Close() {
		mData = null;
		mInstance = null;
		PopupManager.RemovePopup(gameObject, true);	
	}

	public static void Show(ListCollection data) {
        // While an instance exists, the data argument is not stored; the call only re-invalidates.
        if (mInstance == null) {
			GameObject uiPrefab = AssetManager.LoadAtModule("GhostRewardPreviewPopup", "Ghost");
			GameObject go = Instantiate(uiPrefab) as GameObject;
			mInstance = go.GetComponent<GhostRewardPreviewPopup>();
			mInstance.mData = data;
			mInstance.Open();		
        }
		mInstance.InvalidNow();
    }

	private void OnTriggerEvent(string type, object data) {
		
	}
}
