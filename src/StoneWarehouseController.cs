/*
 * Shows the stone warehouse list with a detail panel for the selected stone, and buttons to go
 * back, upgrade or decompose it. Each report to the owner goes through the public eventHandler
 * field and is skipped when no handler is set. The list is handed mData once in Start with suit
 * display on. Later commits only ask the list to redraw.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class StoneWarehouseController : UIScriptBehaviour
{
	private GameObject mDescRenderGO;
	private StoneDescRender mDescRender;

	private GameObject mListRenderGO;
	private StoneListRender mListRender;
	
	private UIButton mGoBack;
	private UIButton mUpgrade;
	private UIButton mDemon;

	private List<StoneValue> mSelectList;
	
	private StoneValue mCurSelectItemData;
	
	private StoneModel mModel;
	
	public TypeEventHandler eventHandler;

	protected override void Start ()
	{
		mModel = ModelManager.GetModel<StoneModel>();
		
		mGoBack = UnityHelper.GetButton (this.transform, "GoBack");
		EventDelegate.Add (mGoBack.onClick,new EventDelegate.Callback(OnClose));
		
		mUpgrade = UnityHelper.GetButton (this.transform, "Upgrade");
		EventDelegate.Add (mUpgrade.onClick,new EventDelegate.Callback(OnUpgrade));
		
		mDemon = UnityHelper.GetButton (this.transform, "Decom");
		EventDelegate.Add (mDemon.onClick,new EventDelegate.Callback(OnDemon));
		
		AddDescRender ();
		AddListRender ();
		
		mSelectList = new List<StoneValue>();
		base.Start ();
	}
	
	protected void OnDestroy()
	{
		if(mModel != null)
		{
			mModel = null;
		}
		mSelectList = null;
	}
	
	private void AddDescRender()
	{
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
	
	private void AddListRender()
	{
		if( mListRenderGO ==null )
		{
			GameObject assetGo =  AssetManager.LoadAtModule("StoneListRender", "Stone");
			mListRenderGO = GameObject.Instantiate(assetGo) as GameObject;
			mListRenderGO.transform.parent = this.transform;
			mListRenderGO.transform.localPosition = new Vector3(0,27,0);
			mListRenderGO.transform.localScale = Vector3.one;
		}
		
		mListRender = mListRenderGO.GetComponent<StoneListRender>();
		mListRender.mIsDiplaySuit = true;
		// The list gets mData only here, when Start runs. CommitData never passes data again; it
		// only calls InvalidNow on the list.
		mListRender.Data = mData;
		mListRender.eventHandler = new TypeEventHandler(this.EventHandler);
	}
	
	//显示数据
	override protected void CommitData()
	{
		mListRender.InvalidNow();
	}
	
	/// OnTriggerEvent
	private void EventHandler(string type,object data)
	{
		if(type == "OnSelected")
		{
			UIStoneItemRender render = data as UIStoneItemRender;
			
			// Clicking the highlighted row does nothing. Otherwise the previous stone is unflagged
			// and redrawn through SelectStoneData, and then the new row takes the highlight and
			// the detail panel. This expects mCurSelectItemData to be set already by
			// OnFirstSelect.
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
			// The list's first report sets the starting selection and shows its details.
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
		// Nothing happens until a stone has been selected.
		if (mCurSelectItemData == null) return;
		// A stone at level 30 or above gets an alert instead of the upgrade view.
		if (mCurSelectItemData.level >= 30) {
			LabelAlert.Show("該符石已滿級，無法進行強化",null);
			return ;
		}
		OnClose();
		if (eventHandler != null) eventHandler("ShowUpgrade",mCurSelectItemData);
	}
	
	private void OnDemon()
	{
		OnClose();
		// Decompose passes the current stone, which is null if none has been selected.
		if (eventHandler != null) eventHandler("ShowDecom",mCurSelectItemData);
	}
	
	private void OnClose()
	{
		// The button sound plays here, so Upgrade and Decompose, which close first, play it too.
		// "CloseStoneSelect" also reaches the owner before their own event.
		AudioManager.PlayButtonSound();
		if(gameObject != null)UnityEngine.Object.Destroy(gameObject);
		if (eventHandler != null) eventHandler("CloseStoneSelect",null);
	}
}
