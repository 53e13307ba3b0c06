using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows the reward-exchange panel with its current gas, refresh cost and one item renderer per
/// exchange entry. On its first Start it asks GhostModel for the exchange list once and clears
/// isFirstOpen, after which GhostController makes that request on each opening. GhostController
/// pushes each result into UpdateGhostExchange, which spawns renderers the first time and reuses
/// them afterwards. A confirmed refresh is passed upward through eventHandler as
/// "ghost_refresh_exchange" rather than sent to the model from here.
/// </summary>
public class GhostExchangeController : MonoBehaviour {
	public UILabel ghostGas;
	public UILabel nowGas;
	public UIGrid grid;
	public UIButton buttonGet;
	
	private UISprite mOverlay;
	private UIButton mRefresh;
	private UILabel mRefreshCost;
	private UIButton mRewardPreview;
	
	private List<UIGhostExchangeItemRenderer> mGhostExchange;
	private GhostModel mGhostModel;
	
	/// <summary>
	/// Read by GhostController to decide whether it must request the exchange list itself.
	/// </summary>
	public bool isFirstOpen = true;
	
	/// <summary>
	/// Must be assigned by the owner before a refresh is confirmed; GhostController sets it in
	/// AddEventHandler.
	/// </summary>
	public TypeEventHandler eventHandler;
	// Use this for initialization
	void Start () {
		InitView();
		InitEvent();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	private void InitView ()
	{
		mOverlay = UnityHelper.GetSprite(transform, "Overlay");
		mOverlay.height = (int)Config.RealHeight;
		mRefreshCost = UnityHelper.GetLabel(transform, "RefreshCost");
		mRefresh = UnityHelper.GetButton(transform, "Refresh");
		mRewardPreview = UnityHelper.GetButton(transform, "RewardPreview");
	}
	
	private void InitEvent ()
	{
		mGhostModel = ModelManager.GetModel<GhostModel>();
		EventDelegate.Add(buttonGet.onClick, OnClickGet);
		EventDelegate.Add(mRefresh.onClick, OnClickRefresh);
		EventDelegate.Add(mRewardPreview.onClick, OnClickRewardPreview);
		if (isFirstOpen)
		{
			mGhostModel.DoOpenExchange();
			isFirstOpen = false;
		}
	}	
	
	private void OnClickGet()
	{
		
	}
	
	private void OnClickRefresh ()
	{
		// Refresh is refused only when no catches remain and no reward can still be claimed.
		if (mGhostModel.ghostListValue.cur >= mGhostModel.ghostListValue.max && !mGhostModel.CheckHasCanExchange())
		{
			LabelAlert.Show("本日獎勵已經領取完畢！");
			return;
		}
		Alert.Show("重新整理獎勵會使獎勵內容更換成另外一批，是否繼續？", "重新整理獎勵", 3, null, OnCloseRefreshHandler);
	}
	
	private void OnClickRewardPreview ()
	{
		GhostRewardPreviewPopup.Show(mGhostModel.GetGhostRewardPreviews);
	}
	
	private void OnCloseRefreshHandler (uint detail)
	{
		// Only answer 1 forwards the refresh; any other answer does nothing.
		if (detail == 1) {
			eventHandler("ghost_refresh_exchange", null);
		}
	}
	
	void Awake ()
	{
		mGhostExchange = new List<UIGhostExchangeItemRenderer>();
	}
	
	public void UpdateGhostExchange (object data, int gas, int refreshCost)
	{
		List<GhostExchangeDataValue> list = data as List<GhostExchangeDataValue>;
		nowGas.text = ("當前妖氣:" + gas);
		mRefreshCost.text = "消耗:    " + refreshCost;
		// Once renderers exist, entry i is written into renderer i and no new ones are created.
		if (mGhostExchange.Count > 0)
		{
			for (int i=0; i < list.Count; i++)
			{
				mGhostExchange[i].Data = list[i];
			}
		}
		else
		{
			// First call only: one renderer per entry is spawned under the grid, and the grid is
			// laid out once.
			GameObject asset = AssetManager.LoadAtModule("GhostExchangeItemRenderer", "Ghost");
			for (int i=0; i < list.Count; i++)
			{
				GameObject go = Object.Instantiate(asset) as GameObject;
				go.transform.parent = grid.transform;
				go.transform.localScale = Vector3.one;
				go.transform.localPosition = Vector3.zero;
				UIGhostExchangeItemRenderer item = go.GetComponent<UIGhostExchangeItemRenderer>();
				item.Data =  list[i];
				mGhostExchange.Add(item);
			}
			
			grid.repositionNow = true;
		}
	}
}
