/*
 * A window that shows the battle list FightingModel already holds; it sends no request and
 * observes nothing. It depends on an initialize reply having filled mFightingBattleListContent
 * beforehand.
 */
using UnityEngine;

public class FightingTodayInfoWin : UIScriptBehaviour
{
	private UIButton close;
	private UIListContent listContent;
	public VoidEventHandler closeEventHandler;
	private FightingModel mModel;

	protected override void Start ()
	{
		initView ();
		initEvent ();
		initData ();
		
		base.Start ();
	}

	private void initView ()
	{
		close = UnityHelper.GetButton (transform, "Background/Close");
		listContent = UnityHelper.Get<UIListContent> (transform, "ScrollView/ListContent");
		listContent.ItemRenderer = AssetManager.LoadAtModule ("FightingInfoItemRenderer", "Fighting");
		mModel = ModelManager.GetModel<FightingModel> ();
	}
	
	private void initEvent ()
	{
		EventDelegate.Add (close.onClick, OnClose);
	}

	private void initData (object data = null)
	{
		// InvalidNow is called once at start, so the list shows whatever the model holds at that
		// moment.
		InvalidNow ();
	}
	
	protected override void CommitData ()
	{
		// An empty list leaves the DataProvider unset.
		if (mModel.mFightingBattleListContent.Count > 0) {
			listContent.DataProvider = mModel.mFightingBattleListContent;
		}		
	}
	private void OnClose ()
	{
		closeEventHandler ();
	}
}
