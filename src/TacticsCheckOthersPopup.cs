/*
 * Popup for viewing another player's formation, with a Check tab and a Strengthen tab. Show
 * creates one shared instance from the module prefab on first use, then stores the value both in a
 * static field and as Data. Start later forwards that static value to the
 * TacticsCheckOthersOthersController on the Check child. Switching to Strengthen is refused while
 * the shared TacticsModel has no combined formations. Closing runs the optional close handler
 * before destroying the object, and OnDestroy clears the model's caches and the "Tactics"
 * navigation flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class TacticsCheckOthersPopup : UIScriptBehaviour
{
	private GameObject mCheck;
	private GameObject mStrengthen;
	private GameObject mBottom;
	private GameObject mMenu;
	private UIButton mClose;
	private UITexture mBackground;
	private UIToggle mTabCheck;
	private UIToggle mTabStrengthen;
	private TacticsModel mModel;
	private TacticsCheckOthersOthersController mTacticsCheckOthersOthersController;
	private TypeEventHandler mHandler;

	protected override void Start ()
	{
		mCheck = UnityHelper.GetObject (transform, "Check");
		mStrengthen = UnityHelper.GetObject (transform, "Strengthen");
		mBottom = UnityHelper.GetObject (transform, "Bottom");
		mBackground = UnityHelper.Get<UITexture> (mCheck, "Center/Background");
		mClose = UnityHelper.GetButton (mBottom, "Close");
		mMenu = UnityHelper.GetObject (transform, "Menu");
		mTabCheck = UnityHelper.Get<UIToggle> (mMenu, "TabCheck");
		mTabStrengthen = UnityHelper.Get<UIToggle> (mMenu, "TabStrengthen");
		EventDelegate.Add (mTabCheck.onChange, OnChangeCheck);
		EventDelegate.Add (mTabStrengthen.onChange, OnChangeStrengthen);
		EventDelegate.Add (mClose.onClick, OnClickBack);
		// Places the bottom bar at y = 15 - RealHeight; a RealHeight of 1136 puts it at -1121.
		mBottom.transform.localPosition = new Vector3 (0, -Config.RealHeight + 15, 0);
		// The background is stretched to the screen height only above 960. Shorter screens keep
		// the prefab height.
		if (Config.RealHeight > 960) {
			mBackground.height = (int)Config.RealHeight;
		}
		mBackground.transform.localPosition = new Vector3 (0, -45, 0);
		mModel =  ModelManager.GetModel<TacticsModel> ();

		mTacticsCheckOthersOthersController = mCheck.GetComponent<TacticsCheckOthersOthersController>();
		// Uses the static value set by Show. Show assigns it right after instantiating, before
		// Unity calls Start.
		mTacticsCheckOthersOthersController.SetTactics(mTacticsValue);
		base.Start ();
	}

	private void OnChangeCheck ()
	{
		// onChange also fires when a toggle turns off, so panels switch only for the toggle that
		// turned on.
		if (mTabCheck.value) {
			mCheck.SetActive (true);
			mStrengthen.SetActive (false);
		}
	}

	private void OnChangeStrengthen ()
	{
		if (mTabStrengthen.value) {
			List<TacticsValue> tacticsValues = mModel.GetAllCombineTactics ();
			// With no combined formation, the tab state is pushed back to Check and an alert is
			// shown instead of the Strengthen panel.
			if (tacticsValues.Count == 0) {
				mTabStrengthen.value = false;
				mTabCheck.value = true;
				LabelAlert.Show ("請先啟用一個陣法!");
				return;
			}
			mCheck.SetActive (false);
			mStrengthen.SetActive (true);
		}
	}

	private void OnClickBack ()
	{
		OnClickClose ();
	}

	private void OnDestroy ()
	{
		// The null check keeps this cleanup to a single run and skips it when Start never ran.
		if (mModel != null) {
			if (NavigationHelper.HasFlag ("Tactics")) {
				NavigationHelper.RemoveFlag ("Tactics");
			}
			mModel.Clear ();
			mModel = null;
		}
	}

	private void OnClickClose ()
	{
		// The handler is called with an empty type and null data.
		if (mHandler != null) {
			mHandler (string.Empty, null);
		}
		Destroy (gameObject);
	}

	/// <summary>
	/// Shared by every call, so a second Show reuses the open popup instead of creating another.
	/// </summary>
	private static TacticsCheckOthersPopup mInstance;

	private static TacticsValue mTacticsValue = null;

	public static void Show (TacticsValue value,int userId,TypeEventHandler closeHandler = null)
	{
		if (mInstance == null) {
			GameObject prefab = AssetManager.LoadAtModule("TacticsCheckOthersPopup","Tactics");
			GameObject tacticsGo = Instantiate (prefab)as GameObject;
			PopupManager.AddPopup (tacticsGo);
			tacticsGo.transform.localPosition = new Vector3 (0, 550, 0);
			BoxCollider box=tacticsGo.GetComponent<BoxCollider> ();
			box.center=new Vector3 (0,-580,0);
			mInstance = tacticsGo.GetComponent<TacticsCheckOthersPopup> ();
		}
		mTacticsValue = value;
		mInstance.Data = value;
		// Each Show replaces the previous handler, with null when none is passed.
		mInstance.CloseHandler = closeHandler;
	}

	public TypeEventHandler CloseHandler {
		set {
			mHandler = value;
		}
	}

	public static void Hide ()
	{
		// Goes through OnClickClose so the close handler still runs, then drops the reference so
		// the next Show builds a new popup.
		if (mInstance != null) {
			mInstance.OnClickClose ();
			mInstance = null;
		}
	}

}
