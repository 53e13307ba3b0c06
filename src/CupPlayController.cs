/*
 * Opens the cup-play popup and links the canvas to the model. Start asks the model for cup info,
 * and the result reaches the canvas as Data. A cup click sends the reward request, and the reward
 * result is shown in a popup whose confirm closes the module. Observers added in Start are removed
 * in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class CupPlayController : Controller
{
	ICupPlayModel mModel;

	UIScriptBehaviour mCupCanvas;

	EventHandler mCloseHandler;

	protected override void Start()
	{
		mModel = ModelManager.GetModel("CupPlayModel") as ICupPlayModel;

		mModel.DoOpenCupInfoRequest ();

		mModel.AddObserver (CupPlayEventType.OPEN_CUP_INFO_RESULT, OnOpenCupInfoResult);
		mModel.AddObserver (CupPlayEventType.GET_CUP_REWARD_RESULT, OnGetCupRewardResult);

		GameObject obj = UnityHelper.GetObject (transform, "Background/Canvas");
		mCupCanvas = ScriptManager.AddScript(obj, "CupPlayCanvas");
		// A cup click reaches OnCupnvas through this trigger.
		mCupCanvas.onTrigger = OnCupnvas;
		
		transform.localPosition = new Vector3 (0, 568);

		GameObject bg = UnityHelper.GetObject (transform, "Background/bgtop");
		// The top background appears only when Config.RealHeight exceeds 970.
		bg.gameObject.SetActive (Config.RealHeight > 970f);

		base.Start ();
	}

	protected override void OnDestroy()
	{
		if (mModel != null)
		{
			mModel.RemoveObserver(CupPlayEventType.OPEN_CUP_INFO_RESULT, OnOpenCupInfoResult);
			mModel.RemoveObserver(CupPlayEventType.GET_CUP_REWARD_RESULT, OnGetCupRewardResult);

			mModel = null;
		}
		
		base.OnDestroy();
	}

	void OnGetCupRewardResult(object data)
	{
		ResourceValue value = (ResourceValue)data;

		List<ResourceValue> values = new List<ResourceValue> ();
		values.Add (value);
		
		// The module closes only after the reward popup's callback runs.
		RewardPopup.Show (values, delegate(object obj) {
			Close();

		}, string.Empty, 779, 0, "確 定");
	}

	void OnOpenCupInfoResult(object data)
	{
		mCupCanvas.Data = data;
	}

	void OnCupnvas(string type, object data)
	{
		if (type == CupPlayEventType.ON_CLICK_ITEM) {

			mModel.DoGetCupRewardRequest();
		}
	}

	/// <summary>
	/// Callers can pass an optional handler, which Close invokes with null.
	/// </summary>
	public static void Show(EventHandler closeHandler = null)
	{
		GameObject module = AssetManager.LoadModule("CupPlay");
		CupPlayController controller = module.GetComponent<CupPlayController>();
		controller.CloseHandler = closeHandler;
		controller.Open();
	}
	
	public void Open()
	{
		PopupManager.AddPopup (gameObject);
	}
	
	public void Close()
	{
		if (mCloseHandler != null) {
			mCloseHandler(null);
		}

		AudioManager.GetInstance().PlayMusicBack();

		PopupManager.RemovePopup (gameObject);
	}
	
	public EventHandler CloseHandler
	{
		set
		{
			mCloseHandler = value;
		}
	}
}
