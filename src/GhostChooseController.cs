/*
 * Builds the row of five ghost slots and the catch-count, free-refresh, ticket and progress
 * readouts, and fills them from a ghost list pushed in by the owning controller. Awake creates the
 * renderer list and Start looks up the child widgets, wires the one-key and reset buttons and
 * spawns the slots. Button and slot clicks go to the three public delegates, which Start copies
 * into listeners, so they must be set before Start runs. UpdateGhostChoose toggles which buttons
 * and labels show, rewrites their texts and swaps slot data by matching position.
 */
using UnityEngine;
using System.Collections.Generic;

public class GhostChooseController : MonoBehaviour
{
	public UILabel todayTimes;
	public UILabel refreshCost;
	public UIGrid grid;
	/// <summary>
	/// Copied into each slot's listener as the slot is created, so a value assigned after Start
	/// never reaches the slots.
	/// </summary>
	public UIEventListener.VoidDelegate onClickGhost;
	public UIEventListener.VoidDelegate onClickResetCatch;
	public UIEventListener.VoidDelegate onClickOneKey;
	
	/// <summary>
	/// Holds the slots in creation order, with positions 1 to 5; UpdateGhostChoose relies on that
	/// pos to find each slot's new data.
	/// </summary>
	private List<UIGhostChooseItemRenderer> mGhostChoose;
	private UIProgressBar mProgressBar;
	private UILabel mProgressLabel;
	private UILabel mOwnTicket;
	private UISprite mRedDot;
	
	private UIButton mOneKeyCatch;
	private UIButton mResetCatchTime;
	private UILabel mOneKeyCost;
	
	private UILabel mFreeLabel;
	
	private UIAddSpriteAtLabel mAddSprite;
	
	/// <summary>
	/// Cached in Start; UpdateGhostChoose clears slot 8 of its ext_icon array through this
	/// reference.
	/// </summary>
	private UserValue user;
	
	// Use this for initialization
	void Start () {
		mProgressBar = UnityHelper.Get<UIProgressBar>(transform, "Ghost/ProgressBar");
		mProgressLabel = UnityHelper.GetLabel(transform, "Ghost/Label");
		
		mOwnTicket = UnityHelper.GetLabel(transform, "BottomInfo/OwnTicket");
		
		mRedDot = UnityHelper.GetSprite(transform, "BottomInfo/Reward/RedDot");
		
		mOneKeyCatch = UnityHelper.GetButton(transform, "Ghost/OneKeyCatch");
		mResetCatchTime = UnityHelper.GetButton(transform, "Ghost/ResetCatchTime");
		mOneKeyCost = UnityHelper.GetLabel(transform, "Ghost/OneKeyCost");
		// The helper sits on the cost label itself and must be refreshed after each text change so
		// the inline icon is rebuilt.
		mAddSprite = mOneKeyCost.GetComponent<UIAddSpriteAtLabel>();
		
		mFreeLabel = UnityHelper.GetLabel(transform, "BottomInfo/FreeLabel");
		
		user = GlobalModel.GetUser();
		
		// Assignment copies the delegate's current value, so later changes to onClickOneKey or
		// onClickResetCatch have no effect on the buttons.
		UIEventListener.Get(mOneKeyCatch.gameObject).onClick = onClickOneKey;
		UIEventListener.Get(mResetCatchTime.gameObject).onClick = onClickResetCatch;
		
		CreateGhostChoose();
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	void Awake ()
	{
		mGhostChoose = new List<UIGhostChooseItemRenderer>();
	}
	
	private void CreateGhostChoose ()
	{
		GameObject asset = AssetManager.LoadAtModule("GhostChooseItemRenderer", "Ghost");
		
		for (int i = 0; i < 5; i++) {
			GameObject go = Object.Instantiate(asset) as GameObject;
			go.transform.parent = grid.transform;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero; 
			
			GhostChooseValue data = new GhostChooseValue();
			// Positions run 1 to 5 (i + 1), and the target id starts at 0 until server data
			// replaces it.
			data.pos = i + 1;
			
			data.targetid = 0;
			
			UIGhostChooseItemRenderer renderer = go.GetComponent<UIGhostChooseItemRenderer>();
			renderer.Data = data;
			mGhostChoose.Add(renderer);
			
			UIEventListener.Get(go).onClick = onClickGhost;
		}
		
		// Asks the grid to lay out the five new children, which all start at the local origin.
		grid.repositionNow = true;
	}
	
	public void UpdateGhostChoose (object obj)
	{
		GhostListValue data = (GhostListValue)obj;
		
		// The cost row is keyed by proc_target + 1; if none exists, the one-key cost label keeps
		// its previous text.
		XmlGhostSp xmlGhost = XmlModel.Get<XmlGhostSp>(data.proc_target + 1);
		if (xmlGhost != null) {
			mOneKeyCost.text = "{daoju_05}" + xmlGhost.oneclick_cost;
			mAddSprite.Refresh();
		}
		
		
		// While catches remain (for example cur 3, max 5) the one-key button and its cost show;
		// once cur reaches max only the reset button shows.
		if (data.cur < data.max) {
			mResetCatchTime.gameObject.SetActive(false);
			mOneKeyCatch.gameObject.SetActive(true);
			mOneKeyCost.gameObject.SetActive(true);
		}
		else {
			mResetCatchTime.gameObject.SetActive(true);
			mOneKeyCatch.gameObject.SetActive(false);
			mOneKeyCost.gameObject.SetActive(false);
		}
		
		// Shows remaining catches over the maximum, so cur 3 and max 5 reads 2/5.
		todayTimes.text = "今日捉妖怪次數：[00FF00]" + (data.max - data.cur) + "/" + data.max + "[-]";
		
		if (data.max - data.cur == 0)
			user.ext_icon[8] = 0;
		
		// Free refreshes are fs[1] minus fs[0]; with any left, the free label replaces the cost
		// and ticket labels.
		mFreeLabel.text = "剩餘免費次數：" + (data.fs[1] - data.fs[0]) + "次";
		if (data.fs[1] - data.fs[0] > 0) {
			mFreeLabel.gameObject.SetActive(true);
			refreshCost.gameObject.SetActive(false);
			mOwnTicket.gameObject.SetActive(false);
		}
		else {
			mFreeLabel.gameObject.SetActive(false);
			refreshCost.gameObject.SetActive(true);
			mOwnTicket.gameObject.SetActive(true);
		}
		
		// The ticket count in the cost text is 0 when the gold cost is 0, otherwise 1.
		if (data.gold == 0) {
			refreshCost.text = "消耗:  {daoju_buzhuo}[ffff00]  0個或  {daoju_05}  " + data.gold + "[-]";
		}
		else {
			refreshCost.text = "消耗:  {daoju_buzhuo}[ffff00]  1個或  {daoju_05}  " + data.gold + "[-]";
		}
		
		refreshCost.GetComponent<UIAddSpriteAtLabel>().Refresh();
		
		GlobalModel globalModel = ModelManager.GetModel<GlobalModel>();
		DirectValue direct = globalModel.GetDirectByID(12084);
		if (direct != null) {
			mOwnTicket.text = "擁有捕捉牌:  {daoju_buzhuo}  " + direct.num + "個";
		}
		else {
			mOwnTicket.text = "擁有捕捉牌:  {daoju_buzhuo}  0個";
		}
		
		mOwnTicket.GetComponent<UIAddSpriteAtLabel>().Refresh();
		
		SetProgress(data.num);
		
		// For each slot, scans the incoming choose list for the entry with the same pos and makes
		// it the slot's data; slots with no match keep their old data, and entries whose pos
		// matches no slot are ignored.
		for (int i=0; i<mGhostChoose.Count; i++) {
			for (int j=0; j<data.choose.Count; j++) {
				GhostChooseValue newTargetData = (GhostChooseValue)mGhostChoose[i].Data;
				if (data.choose[j].pos == newTargetData.pos) {
					mGhostChoose[i].Data = data.choose[j];
				}
			}
		}
	}
	
	private void SetProgress (int ratio)
	{
		// Progress is the count over a fixed 141, so 47 gives a value of about 0.333 and the label
		// 47/141.
		mProgressBar.value = ratio / 141.0f;
		mProgressLabel.text = ratio.ToString() + "/" + 141;
	}
	
	public void SetRedDot (bool status)
	{
		mRedDot.gameObject.SetActive(status);
	}
}
