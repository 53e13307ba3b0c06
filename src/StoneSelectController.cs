/*
 * Shows the player's stones in a list so one can be picked, with a detail panel for the picked
 * stone, and hands the pick back to its owner through onTrigger. Start finds the buttons and
 * builds the detail and list renders. CommitData then feeds mData to the list and chooses which
 * buttons to show. The list reports clicks through EventHandler, which keeps mCurSelectItemData,
 * the highlighted row and the detail panel in step. Each action that passes its checks destroys
 * this object and raises "CloseStoneSelect" before its own event.
 */
using UnityEngine;
using System;

public class StoneSelectController : UIScriptBehaviour
{
	private GameObject mDescRenderGO;
	private StoneDescRender mDescRender;

	private GameObject mReplaceDescRenderGO;
	private StoneDescRender mReplaceDescRender;

	private GameObject mListRenderGO;
	private StoneListRender mListRender;
	private UIButton mGoBack;
	private UIButton mUpgrade;
	private UIButton mInsert;
	private UIButton mReplace;
	/// <summary>
	/// The stone now highlighted. The list's OnFirstSelect report sets it first, each OnSelected
	/// click moves it, and the Upgrade, Insert and Replace buttons read it.
	/// </summary>
	private StoneValue mCurSelectItemData;
	
	/// <summary>
	/// The stone already in the slot being replaced. Together with mOpenType 2 it switches
	/// CommitData into replace mode.
	/// </summary>
	public StoneValue mReplaceStoneData = null;
	
	private StoneModel mModel;
	
	/// <summary>
	/// With 2 and a non-null mReplaceStoneData, only Replace shows, plus a second detail panel. Any
	/// other case shows Upgrade and Insert.
	/// </summary>
	public int mOpenType = 1;
	
	protected override void Start ()
	{
		mModel = ModelManager.GetModel<StoneModel> ();
		mGoBack = UnityHelper.GetButton (this.transform, "GoBack");
		EventDelegate.Add (mGoBack.onClick,new EventDelegate.Callback(OnClose));
		
		mUpgrade = UnityHelper.GetButton (this.transform, "Upgrade");
		EventDelegate.Add (mUpgrade.onClick,new EventDelegate.Callback(OnUpgrade));
		
		mInsert = UnityHelper.GetButton (this.transform, "Insert");
		EventDelegate.Add (mInsert.onClick,new EventDelegate.Callback(OnInsert));
		
		mReplace = UnityHelper.GetButton (this.transform, "Replace");
		EventDelegate.Add (mReplace.onClick,new EventDelegate.Callback(OnReplace));
		
		// The list render is built here so that mListRender exists for CommitData, which sets its
		// data without a null check.
		AddDescRender ();
		AddListRender ();
		base.Start ();
	}
	
	protected void OnDestroy()
	{
		if(mModel != null)
		{
			mModel = null;
		}
	}
	
	private void AddDescRender()
	{
		// The prefab is loaded and placed only once, and later calls reuse that object. The panel
		// starts hidden until a stone is selected.
		if( mDescRenderGO ==null )
		{
			GameObject assetGo =  AssetManager.LoadAtModule("StoneDescRender", "Stone");
			mDescRenderGO = GameObject.Instantiate(assetGo) as GameObject;
			mDescRenderGO.transform.parent = this.transform;
			mDescRenderGO.transform.localPosition = new Vector3(-150,-335f,0);
			mDescRenderGO.transform.localScale = Vector3.one;
		}
		
		mDescRender = mDescRenderGO.GetComponent<StoneDescRender>();
		
		mDescRenderGO.SetActive(false);
	}
	
	private void AddReplaceDescRender()
	{
		// This runs on every replace-mode commit, and the null check keeps it to one instance. It
		// sits at (150,-330), beside the main detail panel at (-150,-335). Only this panel gets
		// IsEquip, since it shows the stone already in place.
		if( mReplaceDescRenderGO ==null )
		{
			GameObject assetGo =  AssetManager.LoadAtModule("StoneDescRender", "Stone");
			mReplaceDescRenderGO = GameObject.Instantiate(assetGo) as GameObject;
			mReplaceDescRenderGO.transform.parent = this.transform;
			mReplaceDescRenderGO.transform.localPosition = new Vector3(150,-330f,0);
			mReplaceDescRenderGO.transform.localScale = Vector3.one;
		}
		
		mReplaceDescRender = mReplaceDescRenderGO.GetComponent<StoneDescRender>();
		
		mReplaceDescRender.IsEquip = true;
	}
	
	private void AddListRender()
	{
		if( mListRenderGO ==null )
		{
			GameObject assetGo =  AssetManager.LoadAtModule("StoneListRender", "Stone");
			mListRenderGO = GameObject.Instantiate(assetGo) as GameObject;
			mListRenderGO.transform.parent = this.transform;
			mListRenderGO.transform.localPosition = new Vector3(0,25,0);
			mListRenderGO.transform.localScale = Vector3.one;
		}
		
		mListRender = mListRenderGO.GetComponent<StoneListRender>();
		// List clicks come back through EventHandler below.
		mListRender.eventHandler = new TypeEventHandler(this.EventHandler);
	}
	
	//显示数据
	override protected void CommitData()
	{
		// Nothing changes until mData is set. In replace mode the equipped stone goes to the
		// right-hand panel and only Replace stays visible.
		if (mData != null) {
			if (mOpenType == 2 && mReplaceStoneData != null) {
				AddReplaceDescRender ();
				mReplaceDescRender.Data = mReplaceStoneData;
				mUpgrade.gameObject.SetActive (false);
				mInsert.gameObject.SetActive (false);
				mReplace.gameObject.SetActive (true);
			} else {
				mUpgrade.gameObject.SetActive (true);
				mInsert.gameObject.SetActive (true);
				mReplace.gameObject.SetActive (false);
			}
			mListRender.Data = mData;
		}
	}
	
	/// <summary>
	/// "OnFirstSelect" carries a StoneValue and sets the starting selection. "OnSelected" carries
	/// the clicked row renderer and moves the selection to it, so it expects mCurSelectItemData to
	/// be set already.
	/// </summary>
	private void EventHandler(string type,object data)
	{
		if(type == "OnSelected")
		{
			UIStoneItemRender render = data as UIStoneItemRender;
			
			// Clicking the row that is already selected does nothing. Otherwise the old stone's
			// flag is cleared and passed to SelectStoneData so its row redraws plain, and then the
			// new row takes the highlight and the detail panel.
			if(!render.IsSelect)
			{
				mCurSelectItemData.isSelect = false;
				mListRender.SelectStoneData(mCurSelectItemData);
				render.IsSelect = true;
				mDescRender.Data = render.Data;
				mDescRenderGO.SetActive(true);
				mCurSelectItemData = render.Data as StoneValue;
			}
		}else if (type == "OnFirstSelect") {
			StoneValue item = data as StoneValue;
			if(item != null){
				mDescRender.Data = item;
				mDescRenderGO.SetActive(true);
				item.isSelect = true;
				mCurSelectItemData = item;
				mListRender.SelectStoneData( item );
			}
			
		}
	}
	
	private void OnUpgrade()
	{
		if (mCurSelectItemData == null) {
			LabelAlert.Show("沒有符石可以進行強化",null);
			return ;
		}
		// A stone at level 30 or above gets an alert instead of the upgrade view.
		if (mCurSelectItemData.level >= 30) {
			LabelAlert.Show("該符石已滿級，無法進行強化",null);
			return ;
		}
		// The panel closes first, so the owner gets "CloseStoneSelect" before "ShowUpgrade" with
		// the chosen stone.
		OnClose();
		onTrigger("ShowUpgrade",mCurSelectItemData);
	}
	
	private void OnInsert()
	{
		if (mCurSelectItemData == null) {
			LabelAlert.Show("沒有符石可以裝備",null);
			return ;
		}
		OnClose ();
		onTrigger("DoInsertStone",mCurSelectItemData);
	}
	
	private void OnReplace()
	{
		if (mCurSelectItemData == null) {
			LabelAlert.Show("沒有符石可以替換",null);
			return ;
		}
		OnClose();
		// Replace raises the same "DoInsertStone" event as Insert, carrying the newly selected
		// stone.
		onTrigger("DoInsertStone",mCurSelectItemData);
	}
	
	private void OnClose()
	{
		// Destroy takes effect after the current frame, so the trigger below still runs on this
		// component.
		if(gameObject != null)UnityEngine.Object.Destroy(gameObject);
		onTrigger("CloseStoneSelect",null);
	}
}
