/*
 * Shows a dialog listing the dungeon model's coin values. Confirming passes the stored dungeonId
 * to eventHandler and then destroys the dialog, while cancel only destroys it. Start finds the
 * child widgets by path, gives the list its item renderer and wires both buttons before base.Start
 * runs.
 */
using UnityEngine;

public class DungeonFarmFight : UIAutoCommitBehaviour {
	
	
	private UIButton comfirm;
	private UIButton cancel;
	private UIPanel scrollView;
	private UIListContent mListContent;
	private DungeonModel mModel;
	
	public EventHandler eventHandler;
	
	private int dungeonId;
	
	protected override void  Start()
	{
		comfirm = UnityHelper.GetButton(transform, "StarButton");
		cancel = UnityHelper.GetButton(transform, "Background/Close");
		scrollView = UnityHelper.Get<UIPanel>(transform,"Background/DescBackground/ValueBackground/ScrollView");
		mListContent = scrollView.GetComponentInChildren<UIListContent>();
		mListContent.ItemRenderer = AssetManager.LoadAtModule("DungeonFarmValueItemRenderer","Dungeon");
		EventDelegate.Add(comfirm.onClick, OnClickComfirm);
		EventDelegate.Add(cancel.onClick, OnClickCancel);
		mModel = ModelManager.GetModel<DungeonModel>();
		base.Start();
	}
	
	private void OnDestroy()
	{
		if (comfirm != null)
		{
			EventDelegate.Remove(comfirm.onClick, OnClickComfirm);
		}
		if (cancel != null)
		{
			EventDelegate.Remove(cancel.onClick, OnClickCancel);
		}
	}
	
	/// <summary>
	/// Write-only. Storing the id also calls InvalidNow. The id is read back only when confirm is
	/// clicked.
	/// </summary>
	public int DungeonId
	{
		set
		{
			dungeonId = value;
			InvalidNow();
		}
	}
	

	protected override void  CommitData()
	{
		// A null coin list leaves the list showing whatever it already had.
		if (mModel.mDungeonCoinsList != null)
		{
			mListContent.DataProvider = mModel.mDungeonCoinsList;
		}
	}
	
	protected void OnClickComfirm()
	{
		if (eventHandler != null)
		{
			eventHandler(dungeonId);
		}
		// Confirm always ends by destroying the dialog, whether or not a handler was set.
		OnClickCancel();
	} 
	
	protected void OnClickCancel()
	{
		if (gameObject != null)
		{
			Destroy(gameObject);
		}
	}
}
