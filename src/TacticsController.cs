/*
 * Main formation screen with Check and Strengthen tabs over the shared TacticsModel. Start wires
 * the tab toggles, fetches the model and shows the user info bar. Each tab change plays the button
 * sound and swaps the visible panel. Strengthen is refused with an alert until some formation is
 * combined; on success, the strengthen panel scrolls to the active formation. OnDestroy clears the
 * model's caches and the "Tactics" navigation flag once.
 */
using System.Collections.Generic;
using UnityEngine;

public class TacticsController : UIScriptBehaviour
{
	private GameObject mCheck;
	private GameObject mStrengthen;
	private GameObject mMenu;
	private UIToggle mTabCheck;
	private UIToggle mTabStrengthen;
	private TacticsModel mModel;
	protected override void Start ()
	{
		mCheck = UnityHelper.GetObject (transform, "Check");
		mStrengthen = UnityHelper.GetObject (transform, "Strengthen");
		mMenu = UnityHelper.GetObject (transform, "Menu");
		mTabCheck = UnityHelper.Get<UIToggle> (mMenu, "Tab/TabCheck");
		mTabStrengthen = UnityHelper.Get<UIToggle> (mMenu, "Tab/TabStrengthen");
		EventDelegate.Add (mTabCheck.onChange, OnChangeCheck);
		EventDelegate.Add (mTabStrengthen.onChange, OnChangeStrengthen);
		mModel = ModelManager.GetModel<TacticsModel> ();

		SubUserInfoController.Show (gameObject.transform, 60, -32, SubUserInfoType.Normal, 0, 0, 0);
		base.Start ();
	}

	private void OnChangeCheck ()
	{
		// The sound plays on every change, including for the toggle that is turning off.
		AudioManager.PlayButtonSound ();
		if (mTabCheck.value) {
			mCheck.SetActive (true);
			mStrengthen.SetActive (false);
		}
	}

	private void OnChangeStrengthen ()
	{
		AudioManager.PlayButtonSound ();
		if (mTabStrengthen.value) {
			List<TacticsValue> tacticsValues = mModel.GetAllCombineTactics ();
			if (tacticsValues.Count == 0) {
				LabelAlert.Show ("請先啟用一個陣法!");
				// The UIToggledObjects state and the toggle values are both set by hand, so the
				// shown objects and the tab selection move back to Check together.
				UIToggledObjects toggledObjects=mTabStrengthen.GetComponent<UIToggledObjects> ();
				toggledObjects.Set (false);
				mTabStrengthen.value = false;
				toggledObjects=mTabCheck.GetComponent<UIToggledObjects> ();
				toggledObjects.Set (true);
				mTabCheck.value = true;
				return;
			}
			mCheck.SetActive (false);
			mStrengthen.SetActive (true);
			// Runs after the panel is activated, so the strengthen list scrolls while visible.
			mStrengthen.GetComponent<TacticsStrengthenController> ().ScrollToActive ();
		}
	}

	private void OnDestroy ()
	{
		if (mModel!=null) {
			if (NavigationHelper.HasFlag ("Tactics")) {
				NavigationHelper.RemoveFlag ("Tactics");
			}
			mModel.Clear ();
			mModel = null;
		}
	}
}
