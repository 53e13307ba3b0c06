/*
 * A window that lists the fighting battle-info entries. Start finds the controls, subscribes to
 * "FightingMailInfoResult" and then asks the model for the list. When the reply leaves at least
 * one entry, the handler calls InvalidNow, and CommitData binds the model's list to the list
 * content. OnDestroy removes the observer.
 */
using UnityEngine;

public class FightingTodayDescWin : UIScriptBehaviour
{
	private UIButton close;
	private UIListContent listContent;
	public VoidEventHandler closeEventHandler;
	private FightingModel mModel;

	protected override void Start()
	{
		initView();
		initEvent();
		initData();
		
		base.Start();
	}
	private void initView()
	{
		close = UnityHelper.GetButton(transform,"Background/Close");
		listContent = UnityHelper.Get<UIListContent>(transform,"ScrollView/ListContent");
		listContent.ItemRenderer = AssetManager.LoadAtModule("FightingDescItemRenderer","Fighting");
		mModel = ModelManager.GetModel<FightingModel>();
		// The observer is added before initData sends the request, so the reply cannot arrive
		// unobserved.
		mModel.AddObserver ("FightingMailInfoResult", OnFightingMailInfoResult);
	}
	
	private void initEvent()
	{
		EventDelegate.Add(close.onClick,OnClose);
	}

	private void initData(object data = null)
	{
		if (null != mModel)
		{
			mModel.DoInitializeFightingMailInfo ();
		}
	}

	private void OnFightingMailInfoResult (object data = null)
	{
		if (mModel.mFightingMailInfoListContent.Count > 0)
		{
			InvalidNow ();
		}
	}

	protected override void CommitData ()
	{
		listContent.DataProvider = mModel.mFightingMailInfoListContent;
	}

	private void OnClose()
	{
		// closeEventHandler must be set by the owner before Close is clicked.
		closeEventHandler();
	}

	private void OnDestroy ()
	{
		if (null != mModel)
		{
			mModel.RemoveObserver ("FightingMailInfoResult", OnFightingMailInfoResult);
			mModel = null;
		}
	}
}
