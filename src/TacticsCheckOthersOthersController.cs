/*
 * Displays one formation that belongs to another player. InitView builds a single body render
 * under the scroll view's wrap content and hands it the value stored by SetTactics. That value
 * also becomes this script's Data, which CommitData uses to fill the name, level and hint labels
 * from the formation's XML entry. Clicking the body opens TacticsPopup. SetTactics must run before
 * Start reaches InitView, because InitView reads the stored value only once.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 陣法他人查看控制脚本 
/// </summary>
public class TacticsCheckOthersOthersController : UIScriptBehaviour
{
	private UILabel mName;
	private UILabel mLevel;
	private UILabel mTipsLabel;
	private UIScrollView mScrollView;
	private UIWrapContent mWrapContent;
	private UITacticsCatalog mCatalog;
	private UITacticsBodyRender mSelectRender;
	private List<TacticsValue> mTactics;
	private TacticsModel mModel;
	private GlobalModel mGlobalModel;
	private TacticsValue mTacticsValue;

	protected override void Start ()
	{
		InitView ();
		InitEvent ();
		base.Start ();
	}

	private void InitView ()
	{
		mTipsLabel=UnityHelper.GetLabel (transform, "Bottom/Tips");
		mName = UnityHelper.GetLabel (transform, "Bottom/Name/Label");
		mLevel = UnityHelper.GetLabel (transform, "Bottom/Name/Level");

		mScrollView = UnityHelper.Get<UIScrollView> (transform, "Center/ScrollView");
		mWrapContent = UnityHelper.Get<UIWrapContent> (mScrollView, "Content");

		// The loaded asset is a prefab. The copy is placed under the wrap content with unit scale
		// and zero local position, so it sits at the content origin.
		GameObject catelogGo = AssetManager.LoadAtModule("TacticsBodyRender","Tactics");
		GameObject tacticsGo = Instantiate (catelogGo)as GameObject;
		tacticsGo.transform.parent = mWrapContent.transform;
		tacticsGo.transform.localScale = Vector3.one;
		tacticsGo.transform.localPosition = Vector3.zero;
		UITacticsBodyRender render = tacticsGo.GetComponent<UITacticsBodyRender> ();
		render.eventHandler = new TypeEventHandler (OnClickBody);
		mSelectRender = render;
		mSelectRender.Data = mTacticsValue;
		Data = mTacticsValue;

	}

	private void InitEvent ()
	{
	
	}

	public void SetTactics(TacticsValue value){
		mTacticsValue = value;
	}

	protected override void CommitData ()
	{
		TacticsValue value = mData as TacticsValue;
		// Returns early, leaving the labels untouched, when Data is not a TacticsValue or when no
		// XmlFormation entry exists for its fid.
		if (value == null) {
			return;
		}
		XmlFormation xml = XmlModel.Get<XmlFormation> (value.fid);
		if (xml == null) {
			return;
		}
		mName.text = xml.name;
		mName.color = ColorConfig.GetColor (xml.quality);
		mName.MakePixelPerfect ();
		// The level is wrapped in NGUI colour tags, so level 7 becomes "[00ff00]lv.7[-]" and shows
		// in green.
		mLevel.text ="[00ff00]lv."+value.level+"[-]";
		mTipsLabel.text = "點選陣法可以檢視具體屬性";
	}

	private void OnClickBody(string type, object data){
		// data is whatever the render passes to its handler. A value that is not a TacticsValue
		// reaches the popup as null.
		TacticsPopup.Show (data as TacticsValue);
	}

}
