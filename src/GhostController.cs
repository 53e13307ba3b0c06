using UnityEngine;

/// <summary>
/// Runs the ghost-catching screen, linking GhostModel to the choose, target and exchange child
/// controllers. Start adds the reset-catch panel, hands its own handlers to the children, requests
/// the ghost list, positions panels for the screen height and registers model observers. Model
/// notifications drive the view: a list result redraws both children, and a catch result plays a
/// move effect that ends, after a delay, in a redraw or in the target effect once four ghosts are
/// caught. GhostModel flags such as isShowingEffect, nowCatchedGhost and isAfterOneKeyCatch carry
/// state between these steps and are reset in OnDestroy. The overlay is shown by the one-key action
/// and hidden on failure, on a declined catch or when the effects finish.
/// </summary>
public class GhostController : Controller
{
	public UITexture background;
	public UISprite shadow;
	public UISprite overlayDesc;
	public UIButton desc;
	public UIButton closeDesc;
	
	public UIButton confirmRefresh;
	public UIButton cancelRefresh;
	public UIButton refresh;
	
	public UIButton closeReward;
	public UIButton reward;
	public UIButton getReward;
	
	public UISprite moveEffect;
	public UIAnimation moveEffectAnimation;
	
	public GameObject refreshPanel;
	public GameObject desctiptionPanel;
	public GameObject ghostTarget;
	public GameObject ghostChoose;
	public GameObject rewardPanel;
	
	private GhostModel mGhostModel;
	
	private GhostChooseController mGhostChoose;
	private GhostTargetController mGhostTarget;
	private GhostExchangeController mGhostExchange;
	private UIGhostChooseItemRenderer mNowSelectedGhost;
	
	/// <summary>
	/// Reused by GetPosition; Vector3 is a struct, so each caller gets its own copy of the result.
	/// </summary>
	private Vector3 vector;
	
	private TweenHeight mTweenHeight;
	
	private UIWidget mWidgetEffect;
	
	private UILabel mOneKeyCost;
	private UISprite mOverlay;
	/// <summary>
	/// Reward shown in popups, computed as 4 - nowCatchedGhost + ghost_gas when a ghost or the
	/// one-key button is clicked.
	/// </summary>
	private int oneKeyCanGain;
	private bool mIsLastGohst = false;
	
	/// <summary>
	/// Kept so ConfirmCatchGhost can still send the chosen slot after the alert closes.
	/// </summary>
	private GhostChooseValue mGhostChooseValue;
	
	private UIScriptBehaviour mGhostResetCatchPanel;
	
	protected override void Start ()
	{
		GameObject asset = Load("GhostResetCatchPanel");
		GameObject obj = NGUITools.AddChild(gameObject, asset);
		// Offsets the panel by half the screen height, the same anchor Layout uses for the other
		// panels.
		obj.transform.localPosition = new Vector3(0, -Config.RealHeight/2, 0);
		mGhostResetCatchPanel = ScriptManager.AddScript(obj, "UIGhostResetCatchPanel");
		mGhostResetCatchPanel.onTrigger = OnGhostResetCatchTrigger;
		
		mGhostChoose = ghostChoose.GetComponent<GhostChooseController>();
		mGhostTarget = ghostTarget.GetComponent<GhostTargetController>();
		mGhostExchange = rewardPanel.GetComponent<GhostExchangeController>();
		
		// These must be in place before GhostChooseController.Start copies them into its button
		// and slot listeners.
		mGhostChoose.onClickGhost = OnClickGhost;
		mGhostChoose.onClickOneKey = OnClickOneKey;
		mGhostChoose.onClickResetCatch = OnClickResetCatch;
		
		mGhostModel = ModelManager.GetModel<GhostModel>();
		mGhostModel.DoGetGhostList();
		
		Layout();
		
		AddEventHandler();
		
		base.Start();
	}
	
	private void Layout ()
	{
		shadow.height = (int)Config.RealHeight;
		overlayDesc.height = (int)Config.RealHeight;
		rewardPanel.transform.localPosition = new Vector3(0, -Config.RealHeight / 2, 0);
		desctiptionPanel.transform.localPosition = new Vector3(0, -Config.RealHeight / 2, 0);
		refreshPanel.transform.localPosition = new Vector3(0, -Config.RealHeight / 2, 0);
		
		// Only tall screens shrink the background, e.g. RealHeight 1280 gives height 1130.
		if(Config.RealHeight > 1100)
		{
			background.height = (int)(Config.RealHeight - 150);
		}
		background.transform.localPosition = new Vector3(0, -Config.RealHeight / 2, 0);
		
		mOverlay = UnityHelper.GetSprite(transform, "BoxColider/Overlay");
		mOverlay.height = (int)Config.RealHeight;
		
		// Wider screens scale the children down and place the choose row at 325 - RealHeight (1136
		// gives -811); otherwise it sits at 345 - RealHeight.
		if (Config.Aspect > 0.7f) {
			ghostTarget.transform.localScale = new Vector3(0.9f, 0.9f, 1);
			ghostChoose.transform.localScale = new Vector3(0.9f, 0.9f, 1);
			ghostChoose.transform.localPosition = new Vector3(0, 325 - Config.RealHeight, 0);
			rewardPanel.transform.localScale = new Vector3(0.8f, 0.8f, 1);
		}
		else {
			ghostChoose.transform.localPosition = new Vector3(0, 345 - Config.RealHeight, 0);
		}
		
		SubUserInfoController.Show(gameObject.transform, 60, -70, SubUserInfoType.Level, 6, 12084, 0L);
	}
	
	private void AddEventHandler ()
	{
		EventDelegate.Add(desc.onClick, OnClickDesc);
		EventDelegate.Add(closeDesc.onClick, OnClickCloseDesc);
		EventDelegate.Add(refresh.onClick, OnClickRefresh);
		EventDelegate.Add(confirmRefresh.onClick, OnClickConfirmRefresh);
		EventDelegate.Add(cancelRefresh.onClick, OnClickCancelRefresh);
		EventDelegate.Add(reward.onClick, OnClickReward);
		EventDelegate.Add(closeReward.onClick, OnClickCloseReward);
		EventDelegate.Add(getReward.onClick, OnClickGetReward);
		
		mGhostModel.AddObserver("get_ghost_list_succeed", OnGetGhostListSucceed);
		mGhostModel.AddObserver("open_exchange_succeed", OnOpenExchangeSucceed);
		mGhostModel.AddObserver("catch_ghost_succeed", OnCatchGhostSucceed);
		mGhostModel.AddObserver("catch_ghost_failed", OnCatchGhostFailed);
		mGhostModel.AddObserver("has_can_exchange", OnHasCanExchange);
		mGhostModel.AddObserver("reset_catch_succeed", OnResetCatchSucceed);
		
		mGhostTarget.eventHandler = OnFinishGhostTargetEffect;
		mGhostExchange.eventHandler = OnGhostRefreshExchange;
	}
	
	/// <summary>
	/// Removes the six observers added in AddEventHandler and resets the model's effect flags, so
	/// the next time the screen opens no effect looks pending. The delayed OnFinishedScale is also
	/// cancelled so it cannot fire after the screen is gone.
	/// </summary>
	protected override void OnDestroy ()
	{
		if (mGhostModel != null)
		{
			mGhostModel.RemoveObserver("get_ghost_list_succeed", OnGetGhostListSucceed);
			mGhostModel.RemoveObserver("open_exchange_succeed", OnOpenExchangeSucceed);
			mGhostModel.RemoveObserver("catch_ghost_succeed", OnCatchGhostSucceed);
			mGhostModel.RemoveObserver("catch_ghost_failed", OnCatchGhostFailed);
			mGhostModel.RemoveObserver("has_can_exchange", OnHasCanExchange);
			mGhostModel.RemoveObserver("reset_catch_succeed", OnResetCatchSucceed);
			
			mGhostModel.isShowingEffect = false;
			mGhostModel.nowCatchedGhost = 0;
			mGhostModel.isNeedShowEffect = false;
			mGhostModel.isCheckHasCanExchange = true;
		}
		UpdateManager.GetInstance().RemoveDelayCall(OnFinishedScale);
	}
	
	private void OnGetGhostListSucceed (object data)
	{
		mGhostChoose.UpdateGhostChoose(data);
		mGhostTarget.UpdateGhostTarget(data);
		// After a one-key catch the refreshed list also plays the target effect and a reward
		// popup; clearing the flag keeps later list updates from repeating them.
		if (mGhostModel.isAfterOneKeyCatch)
		{
			mGhostTarget.ShowEffect();
			LabelPopup.Show("賞金+" + oneKeyCanGain, ghostChoose.transform, false);
			mGhostModel.isAfterOneKeyCatch = false;
		}
	}
	
	private void OnCatchGhostSucceed (object data)
	{
		mNowSelectedGhost.ShowDisappearEffect();
		// While this flag is set, OnClickGhost ignores clicks, until OnFinishedScale clears it.
		mGhostModel.isShowingEffect = true;
		
		moveEffect.transform.localPosition = GetPosition(mGhostModel.selectGhostPos);
		moveEffect.gameObject.SetActive(true);
		moveEffectAnimation.ResetToBeginning();
		moveEffectAnimation.Play();
		// The effect starts at the caught slot's screen position and calls BeginMove when the
		// animation ends.
		moveEffectAnimation.onFinished = BeginMove;
	}
	
	private void OnCatchGhostFailed (object data)
	{
		if (mOverlay != null)
			mOverlay.gameObject.SetActive(false);
	}
	
	private void OnHasCanExchange (object data)
	{
		mGhostChoose.SetRedDot((bool)data);
	}
	
	private void OnResetCatchSucceed (object data)
	{
		mGhostResetCatchPanel.Call("Hide");
	}
	
	private void BeginMove ()
	{
		// A last-ghost catch shows the full oneKeyCanGain reward; any other catch shows +1.
		if (mIsLastGohst)
		{
			LabelPopup.Show("賞金+" + oneKeyCanGain, ghostChoose.transform, false);
		}
		else
		{
			LabelPopup.Show("賞金+1", ghostChoose.transform, false);
		}
		UpdateManager.GetInstance().DelayCall(OnFinishedScale, 0.2f);
	}
	
	private void OnFinishedMove ()
	{
		UIWidget widget = moveEffect.GetComponent<UIWidget>();
		TweenWidth.Begin(widget, 0.3f, 0);
		mTweenHeight = TweenHeight.Begin(widget, 0.2f, 0);
		mTweenHeight.AddOnFinished(OnFinishedScale);
		TweenPosition.Begin(moveEffect.gameObject, 0.3f, new Vector3(90, -435, 0));
	}
	
	/// <summary>
	/// Ends the catch effect and clears isShowingEffect. With four ghosts caught it plays the
	/// target effect instead, and OnFinishGhostTargetEffect later resets the count, hides the
	/// overlay and redraws. Otherwise it redraws from the model now and hides the overlay.
	/// </summary>
	private void OnFinishedScale ()
	{
		moveEffect.gameObject.SetActive(false);
		mTweenHeight = null;
		
		mGhostModel.isShowingEffect = false;
		
		if (mGhostModel.nowCatchedGhost == 4) {
			mGhostTarget.ShowEffect();
		}
		else {
			GhostChoostEvent();
			mOverlay.gameObject.SetActive(false);
		}
	}
	
	private Vector3 GetPosition (int pos)
	{
		// Slots are 105 apart starting at -205, so pos 1 to 5 give x of -205, -100, 5, 110 and
		// 215; y is 260 - RealHeight.
		vector.x = -205 + (pos - 1) * 105;
		vector.y = 350f - Config.RealHeight - 90;
		return vector;
	}
	
	/// <summary>
	/// Redraws from the model's cached ghostListValue rather than from event data.
	/// </summary>
	private void GhostChoostEvent ()
	{
		mGhostChoose.UpdateGhostChoose(mGhostModel.ghostListValue);
		mGhostTarget.UpdateGhostTarget(mGhostModel.ghostListValue);
	}
	
	private void OnOpenExchangeSucceed (object data)
	{
		mGhostExchange.UpdateGhostExchange(data, mGhostModel.ghostListValue.num, mGhostModel.refreshCost);
	}
	
	/// <summary>
	/// True when any listed choice has status 1, which the click and refresh handlers treat as a
	/// pending target ghost.
	/// </summary>
	private bool CheckHasTargetGhost ()
	{
		for (int i=0; i<mGhostModel.ghostListValue.choose.Count; i++) {
			if (mGhostModel.ghostListValue.choose[i].status == 1) {
				return true;
			}
		}
		return false;
	}
	
	private void OnClickGhost (GameObject go)
	{
		if (mGhostModel.isShowingEffect)
			return;
		
		// For example, one ghost caught with ghost_gas 3 gives 4 - 1 + 3 = 6.
		oneKeyCanGain = 4 - mGhostModel.nowCatchedGhost + mGhostModel.ghostListValue.ghost_gas;
		mNowSelectedGhost = go.GetComponent<UIGhostChooseItemRenderer>();
		mGhostChooseValue = (mNowSelectedGhost.Data as GhostChooseValue);
		
		// Counts as the last ghost only when exactly one remains (nowCatchedGhost 3) and the
		// clicked slot's target id equals the model's last target id.
		if ((4 - mGhostModel.nowCatchedGhost) == 1 && mGhostModel.GetLastTargetId() == mGhostChooseValue.targetid)
		{
			mIsLastGohst = true;
		}
		else
		{
			mIsLastGohst = false;
		}
		
		// Choosing a status 0 slot while a status 1 target is listed asks for confirmation first,
		// and ConfirmCatchGhost sends the catch.
		if (mGhostChooseValue.status == 0 && CheckHasTargetGhost())
		{
			Alert.Show("列表中有目標怪人，確定不抓它們嗎？", "說明", 3, null, ConfirmCatchGhost);
		}
		else
		{
			mGhostModel.DoCatchGhost(mGhostChooseValue.pos, mGhostChooseValue.targetid);
		}
	}
	
	private void OnClickDesc ()
	{
		AudioManager.PlayButtonSound();
		if (!desctiptionPanel.activeSelf)
			desctiptionPanel.SetActive(true);
	}
	
	private void OnClickCloseDesc ()
	{
		AudioManager.PlayButtonSound();
		if (desctiptionPanel.activeSelf)
			desctiptionPanel.SetActive(false);
	}
	
	private void OnClickRefresh ()
	{
		AudioManager.PlayButtonSound();
		// Refresh is refused once the used count equals the maximum.
		if (mGhostModel.ghostListValue.cur == mGhostModel.ghostListValue.max)
		{
			LabelAlert.Show("抓賊次數已用完！");
		}
		else
		{
			if (CheckHasTargetGhost())
			{
				Alert.Show("當前已有目標怪人，確認重新整理", "說明", 3, null, ConfirmRefreshGhost);
			}
			else
			{
				mGhostModel.DoRefreshChoose();
			}
		}
	}
	
	private void ConfirmRefreshGhost (uint detail)
	{
		// Only answer 1 proceeds; any other answer leaves the choices unchanged.
		if (detail == 1) {
			mGhostModel.DoRefreshChoose();
		}
	}
	
	private void ConfirmCatchGhost (uint detail)
	{
		if (detail == 1) {
			mGhostModel.DoCatchGhost(mGhostChooseValue.pos, mGhostChooseValue.targetid);
		}
		else {
			mOverlay.gameObject.SetActive(false);
		}
	}
	
	private void OnClickConfirmRefresh ()
	{
		AudioManager.PlayButtonSound();
		if (refreshPanel.activeSelf)
			refreshPanel.SetActive(false);
		mGhostModel.DoRefreshChoose();
	}
	
	private void OnClickCancelRefresh ()
	{
		AudioManager.PlayButtonSound();
		if (refreshPanel.activeSelf)
			refreshPanel.SetActive(false);
	}
	
	private void OnClickReward ()
	{
		AudioManager.PlayButtonSound();
		if (!rewardPanel.activeSelf)
			rewardPanel.SetActive(true);
		
		// Turns off the exchange check while the reward panel has been opened; OnDestroy sets it
		// back to true.
		mGhostModel.isCheckHasCanExchange = false;
		
		// GhostExchangeController requests the exchange list itself on its first Start and clears
		// isFirstOpen, so later openings request it here.
		if (!mGhostExchange.isFirstOpen)
			mGhostModel.DoOpenExchange();
	}
	
	private void OnClickCloseReward ()
	{
		AudioManager.PlayButtonSound();
		if (rewardPanel.activeSelf)
			rewardPanel.SetActive(false);
	}
	
	private void OnClickGetReward ()
	{
		AudioManager.PlayButtonSound();
		bool isClickGet = false;
		// Claims only the first exchange entry with status 1, so each click claims at most one
		// reward.
		for (int i=0; i<mGhostModel.ghostExchangeDataValue.Count; i++) {
			if (mGhostModel.ghostExchangeDataValue[i].status == 1) {
				mGhostModel.DoGhostExchange(mGhostModel.ghostExchangeDataValue[i].exid);
				isClickGet = true;
				break;
			}
		}
		
		if (!isClickGet)
		{
			LabelAlert.Show("沒有可領取的獎勵！");
		}
	}
	
	private void OnFinishGhostTargetEffect (string type, object data)
	{
		// Runs when the target effect finishes, starting a new round of four catches.
		mGhostModel.nowCatchedGhost = 0;
		mOverlay.gameObject.SetActive(false);
		GhostChoostEvent();
	}
	
	private void OnGhostRefreshExchange (string type, object data)
	{
		mGhostModel.DoRefreshExchange();
	}
	
	#region Event
	private void OnGhostResetCatchTrigger (string type, object data)
	{
		// Only the confirm event from the reset panel resets the catch count; other event types
		// are ignored.
		if (type == "click_reset_catch_confirm")
		{
			AudioManager.PlayButtonSound();
			mGhostModel.DoResetCatchTime();
		}
	}
	
	private void OnClickOneKey (GameObject go)
	{
		AudioManager.PlayButtonSound();
		oneKeyCanGain = 4 - mGhostModel.nowCatchedGhost + mGhostModel.ghostListValue.ghost_gas;
		mOverlay.gameObject.SetActive(true);
		mGhostModel.DoOneKeyGetGhost();
	}
	
	private void OnClickResetCatch (GameObject go)
	{
		AudioManager.PlayButtonSound();
		// Reset is blocked while exchange rewards are still unclaimed.
		if (mGhostModel.CheckHasCanExchange())
		{
			LabelAlert.Show("您還有捉怪人獎勵未領取哦~");
			return;
		}
		mGhostResetCatchPanel.Call("Show");
		mGhostResetCatchPanel.Data = mGhostModel.ghostListValue;
	}
	#endregion
}
