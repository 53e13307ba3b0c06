/*
 * Drives the upgrade view for one target stone held in mData. A header render shows the target and
 * the experience the chosen material stones would give, and a multi-select list lets material
 * stones be picked. Header and list events both arrive at EventHandler, which keeps mSelectList,
 * recomputes the experience and, on "OnUpgrade", asks StoneModel to level up the target. The
 * model's "UpgradeSuccess" notification installs the returned stone as the new data and clears the
 * picks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class StoneUpgradeController : UIScriptBehaviour
{
	private GameObject mDescRenderGO;
	private StoneDescRender mDescRender;

	private GameObject mListRenderGO;
	private StoneListMutiSelectRender mListRender;
	
	private StoneDescUpgradeRender mDescUpgradeRender;
	
	private UIButton mGoBack;
	
	/// <summary>
	/// Material stones picked in the list, in the order picked. Every change to it is followed by
	/// SetUpgradeExp.
	/// </summary>
	private List<StoneValue> mSelectList;
	
	private TypeEventHandler mHandler;
	
	private StoneModel mModel;

	protected override void Start ()
	{
		mModel = ModelManager.GetModel<StoneModel>();
		mModel.AddObserver("UpgradeSuccess", new NotificationObserver(OnUpgradeSuccess));
		
		mDescUpgradeRender = UnityHelper.Get<StoneDescUpgradeRender>(transform, "StoneUpgradeDesc");
		// Header and list share EventHandler, so the header's Upgrade request and the list's row
		// clicks take one path.
		mDescUpgradeRender.eventHandler = new TypeEventHandler(this.EventHandler);
		
		mGoBack = UnityHelper.GetButton (this.transform, "GoBack");
		EventDelegate.Add (mGoBack.onClick,new EventDelegate.Callback(OnClose));
				
		AddDescRender ();
		AddListRender ();
		
		mSelectList = new List<StoneValue>();
		base.Start ();
	}
	
	protected void OnDestroy()
	{
		if(mModel != null)
		{
			mModel.RemoveObserver ("UpgradeSuccess",new NotificationObserver(OnUpgradeSuccess));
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
			mDescRenderGO.transform.localPosition = new Vector3(150,-313f,0);
			mDescRenderGO.transform.localScale = Vector3.one;
		}
		
		mDescRender = mDescRenderGO.GetComponent<StoneDescRender>();
		
		mDescRenderGO.SetActive(false);
	}
	
	private void AddListRender()
	{
		if( mListRenderGO == null )
		{
			GameObject assetGo = AssetManager.LoadAtModule("StoneListMutiSelectRender", "Stone");
			mListRenderGO = GameObject.Instantiate(assetGo) as GameObject;
			mListRenderGO.transform.parent = this.transform;
			mListRenderGO.transform.localPosition = new Vector3(0,42,0);
			mListRenderGO.transform.localScale = Vector3.one;
		}
		
		mListRender = mListRenderGO.GetComponent<StoneListMutiSelectRender>();
		mListRender.eventHandler = new TypeEventHandler(this.EventHandler);
	}
	
	//显示数据
	override protected void CommitData()
	{
		if(mData != null)
		{
			// The same mData goes to the header as the target stone and to the list.
			StoneValue value = mData as StoneValue;

			mDescUpgradeRender.Data = value;
			mListRender.Data = mData;
		}
	}
	
	/// OnTriggerEvent
	private void EventHandler(string type,object data)
	{
		if(type == "OnSelected")
		{
			UIStoneItemMutiSelectRender render = data as UIStoneItemMutiSelectRender;
			
			// A click toggles the row. Selecting adds the stone and shows its details, and
			// deselecting removes it and hides the detail panel.
			if(!render.IsSelect)
			{
				render.IsSelect = true;
				
				mDescRender.Data = render.Data;
				mDescRenderGO.SetActive(true);
				
				mSelectList.Add(render.Data as StoneValue);
			}else
			{
				mSelectList.Remove(render.Data as StoneValue);
				render.IsSelect = false;
				mDescRenderGO.SetActive(false);
			}
			SetUpgradeExp();
			
		}if(type == "OnUpgrade")
		{
			// With nothing picked, the request stops at an alert.
			if(mSelectList.Count <= 0)
			{
				LabelAlert.Show("請選擇下方符石進行強化",null);
				return;
			}
			StoneValue value = mData as StoneValue;
			string str = string.Empty;
			for(int i = 0;i < mSelectList.Count;i++)
			{
				str = str + mSelectList[i].etid + ",";
			}
			// The loop always leaves a trailing comma, which is cut off, so stones 11 and 12 give
			// "11,12". Count is at least one here, so the string is never empty.
			str = str.Substring(0,str.Length-1);
			mModel.DoUpStoneLevel(value.etid,str);
		}else if(type == "OnSelectedAll")
		{
			// Select-all replaces the selection with every item in the ListCollection. It marks
			// each one and calls UpdateItem so its row redraws.
			mDescRenderGO.SetActive(false);
			mSelectList.Clear();
			ListCollection list = data as ListCollection;
			int count = list.Count;
			for(int i = 0;i < count;i++)
			{
				StoneValue value = list[i] as StoneValue;
				value.isSelect = true;
				list.UpdateItem(value);
				mSelectList.Add(value);
			}
			SetUpgradeExp();
		}else if(type == "OnCancelSelectedAll")
		{
			// With the list cleared, SetUpgradeExp shows 0.
			mDescRenderGO.SetActive(false);
			mSelectList.Clear();
			SetUpgradeExp();
		}
	}
	
	private void OnUpgradeSuccess(object data)
	{
		StoneValue value = data as StoneValue;
		// The stone sent with the notification becomes the new target through Data. The material
		// picks and the detail panel are reset, and the header plays its effect.
		Data = data ;
		mDescRenderGO.SetActive(false);
		mSelectList.Clear();
		mDescUpgradeRender.PlayEffect();
	}
	
	/// <summary>
	/// Sums cost_exp for each picked stone, looked up by that stone's level and its XmlFushi
	/// quality. An empty list gives 0.
	/// </summary>
	private void SetUpgradeExp()
	{
		int exp = 0;
		for(int i = 0;i < mSelectList.Count;i++)
		{
			XmlFushi xml = XmlModel.Get<XmlFushi>(mSelectList[i].item_id);
			XmlFushiLv xmlLv = mModel.GetXmlStoneLv(mSelectList[i].level,xml.quality);
			exp += xmlLv.cost_exp;
		}
		
		mDescUpgradeRender.SetExp(exp);
	}
	
	private void OnClose()
	{
		if(gameObject != null)UnityEngine.Object.Destroy(gameObject);
		// Only the Formation owner sets Handler; the Stone module leaves it null.
		if (mHandler != null) mHandler("HideStoneSelectRender", null);
	}
	
	/// <summary>
	/// An owner sets this to hear "HideStoneSelectRender" on close. Left unset, closing only
	/// destroys the object.
	/// </summary>
	public TypeEventHandler Handler
	{
		set { mHandler = value; }
		get { return mHandler; }
	}
}
