/*
 * A popup that either asks for confirmation or replays a one-key snatch result row by row. Show
 * builds a single instance from a prefab, stores the open type and close callback, and calls
 * InvalidNow. CommitData then picks the view: open type 0 shows the Confirm/Cancel description,
 * and any other value shows the reward list. The reward path reads the list from the model, adds
 * the first entry at once and each later entry 0.8 s after the previous one, scrolling the panel
 * as it goes. Confirm calls the close callback with null before destroying the popup, while Cancel
 * and Close destroy it without calling it.
 */
using UnityEngine;

public class SnatchTreasureOneKeyController : UIAutoCommitBehaviour
{
	private UIPanel mOneKeySnatchRewardList;
	private GameObject mReward;
	private GameObject mDescription;
	private UIButton mConfirm;
	private UIButton mCancel;
	private UISprite mOverlay;
	private UILabel mStartTips;
	private UIButton mClose;
	private UIListContent mListContent;

	private SnatchTreasureModel mSnatchTreasureModel;

	protected EventHandler CloseHandler;

	private int mOpenType;

	private int mIndex = 0;

	/// <summary>
	/// InitView must run before InitEvent, because AddEventHandler attaches listeners to the
	/// buttons that InitView looks up.
	/// </summary>
	protected override void  Start ()
	{
		InitView ();
		InitEvent ();
		base.Start();
	}

	void  InitView ()
	{
		mOneKeySnatchRewardList = UnityHelper.Get<UIPanel> (transform, "Reward/ScrollView");
		mReward = UnityHelper.GetObject (transform, "Reward");
		mDescription = UnityHelper.GetObject (transform, "Description");
		mConfirm = UnityHelper.GetButton (mDescription, "Confirm");
		mCancel = UnityHelper.GetButton (mDescription, "Cancel");
		mOverlay = UnityHelper.GetSprite (transform, "Overlay");
		mStartTips = UnityHelper.GetLabel (transform, "Reward/StartTips");
		mClose = UnityHelper.GetButton (transform, "Background/Close");
		
		// Stretches the overlay to the full real screen height so it covers everything behind the
		// popup.
		mOverlay.height = (int)Config.RealHeight;
		mListContent = mOneKeySnatchRewardList.GetComponentInChildren<UIListContent>();
		// Each entry later added to the list's DataProvider is drawn with this renderer prefab
		// (UISnatchTreasureOneKeyRewardItemRenderer).
		mListContent.ItemRenderer = AssetManager.LoadAtModule("SnatchTreasureOneKeyRewardItemRenderer", "SnatchTreasure");
	}

	void InitEvent()
	{
		AddEventHandler ();

		// SetRewardListData reads the list from this model, so the reward view needs Start to have
		// run first.
		mSnatchTreasureModel = ModelManager.GetModel<SnatchTreasureModel>();
	}

	void  Update ()
	{
	}

	void  OnDestroy ()
	{
	}
	
	/// <summary>
	/// 处理显示回报
	/// </summary>
	void ShowReward ()
	{
		mReward.gameObject.SetActive (true);
		mDescription.gameObject.SetActive (false);

		SetRewardListData ();
	}
	
	/// <summary>
	/// 处理显示说明
	/// </summary>
	void ShowDescription ()
	{
		mReward.gameObject.SetActive (false);
		mDescription.gameObject.SetActive (true);
	}

	void AddEventHandler()
	{
		EventDelegate.Add (mConfirm.onClick,new EventDelegate.Callback(onClickConfirm));
		EventDelegate.Add (mCancel.onClick,new EventDelegate.Callback(onClickCancel));
		EventDelegate.Add (mClose.onClick, OnClose);
	}

	void OnClose()
	{
		CloseHandler = null;
		mSnatchTreasureModel = null;
		Destroy (gameObject);
	}

	private void onClickConfirm ()
	{
		// Only Confirm notifies the caller. Cancel and Close drop the callback without calling it.
		if(CloseHandler != null)
		{
			CloseHandler(null);
		}
		CloseHandler = null;
		mSnatchTreasureModel = null;
		Destroy (gameObject);
	}

	private void onClickCancel ()
	{
		CloseHandler = null;
		mSnatchTreasureModel = null;
		Destroy (gameObject);
	}
	/// <summary>
	/// Shared across all popups, so Show reuses an existing instance instead of building a second
	/// one.
	/// </summary>
	static SnatchTreasureOneKeyController mInstance = null;
	
	public static void Show (int openType,EventHandler closeHandler=null, Transform parent = null)
	{
		if (mInstance == null) {
			GameObject prefab = AssetManager.LoadAtModule ("SnatchTreasureOneKeySnatchRewardPopup", "SnatchTreasure");
			GameObject go = Instantiate (prefab) as GameObject;
			go.name = "OneKeySnatchReward";
			go.transform.parent = parent;
			go.transform.localScale = Vector3.one;
			// Sits half the real screen height below the parent's origin. If parent is null, the
			// object is placed at the scene root.
			go.transform.localPosition = new Vector3(0f,-Config.RealHeight/2,0f);
			mInstance = go.GetComponent<SnatchTreasureOneKeyController> ();
			mInstance.mOpenType = openType;
			mInstance.CloseHandler = closeHandler;
		}
		
		// Also runs for a reused instance. The openType and closeHandler of a later call are then
		// ignored, because they are stored only when a new instance is made.
		mInstance.InvalidNow ();
	}


	protected override void CommitData ()
	{
		//0 确认提示 1 结果
		if(mOpenType == 0)
		{
			ShowDescription();
		}
		else
		{
			ShowReward();
		}
	}

	/// <summary>
	/// Adds entries one at a time through recursion. Index 0 is added synchronously, and every
	/// later entry is scheduled 0.8 s after the one before it. The chain stops when mIndex reaches
	/// the list count. With 3 entries, entry 0 appears at once, entry 1 at 0.8 s and entry 2 at 1.6
	/// s.
	/// </summary>
	void SetReward()
	{
		if(mIndex == 0)
		{
			mListContent.DataProvider.Add(mListData[mIndex]);
			mIndex++;
			SetReward();
		}
		else
		{
			if(mIndex < mListData.Count)
			{
				UIDelayCall.Begin (gameObject, 0.8f, delegate() {
					
					mListContent.DataProvider.Add(mListData[mIndex]);
					
					mIndex++;

					// After the increment, mIndex-1 is the index of the entry just added. The
					// spring target is the current panel y plus 295 per index: +295 for entry 1
					// and +590 for entry 2, with strength 30.
					SpringPanel.Begin(mOneKeySnatchRewardList.gameObject,new Vector3(0f,mOneKeySnatchRewardList.transform.localPosition.y+295*(mIndex-1),0),30);
					
					SetReward();
					
				});
			}
		}
	}

	ListCollection mListData;

	public void SetRewardListData()
	{
		mListData = mSnatchTreasureModel.GetOneKeyRewardList ();
		// A fresh collection and mIndex reset to 0 make a repeated call replay from the first
		// entry, not append to the old rows.
		mListContent.DataProvider = new ListCollection ();
		mIndex = 0;
		SetReward ();
		// Only the last result decides the tip. If its fragment id resolves in the fragment XML
		// and the user's endurace is at least 2, the tip says every fragment was taken. Otherwise
		// it only reports the snatch count.
		SnatchTreasureOneKeyRewardItemValue val = mListData[mListData.Count-1] as SnatchTreasureOneKeyRewardItemValue; 
		XmlItemTreasureFragment frag = XmlModel.Get<XmlItemTreasureFragment> (val.fragmentid);
		if(frag != null)
		{
			// The threshold of 2 equals the endurance cost that every reward row displays ("-2").
			if(GlobalModel.GetUser().endurace >=2)
			{
				mStartTips.text = "[FFFF00]搶奪[-][00FF00]"+ mListData.Count +"[-][FFFF00]次後[-][FFFF00],奪得所有碎片\n自動搶奪終止[-]";
			}
			else
			{
				mStartTips.text = "[FFFF00]搶奪[-][00FF00]"+ mListData.Count +"[-][FFFF00]次\n自動搶奪終止！";
			}
		}
		else
		{
			mStartTips.text = "[FFFF00]搶奪[-][00FF00]"+ mListData.Count +"[-][FFFF00]次\n自動搶奪終止！";
		}
	}
	void SetRewardList()
	{
	}
}
