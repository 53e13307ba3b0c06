/*
 * Asks whether to pay gold or use one held token to reset a dungeon node's challenge count, and
 * reports the answer as YES or NO. Show loads the prefab, parents it under the first UIRoot when
 * no parent is given, resets its transform and puts it at panel depth 888. It then sets the close
 * handler before the data. Confirm reports YES, and cancel and close both report NO, each through
 * Close, which calls the handler and then destroys the dialog.
 */
using UnityEngine;

public class DungeonGoldBuyFightNum : UIAutoCommitBehaviour 
{
	public const uint YES = 1u;
	public const uint NO = 2u;
	
	private UILabel payGoldDescLabel;
	private UILabel goldLabel;
	private UIButton comfirm;
	private UIButton cancel;
	private UIButton close;
	
	private CloseEventHandler mCloseHandler;
	private DungeonGoldBuyFightData mData;

	protected override void  Start ()
	{
		payGoldDescLabel= UnityHelper.GetLabel(transform,"DescBackground/PayGoldDescLabel");
		goldLabel= UnityHelper.GetLabel(transform,"DescBackground/GoldIcon/Label");
		comfirm = UnityHelper.GetButton(transform, "Cofirm");
		cancel = UnityHelper.GetButton(transform, "Cancel");
		close = UnityHelper.GetButton(transform, "Close");
		EventDelegate.Add(comfirm.onClick, OnClickComfirm);
		EventDelegate.Add(cancel.onClick, OnClickCancel);
		EventDelegate.Add(close.onClick, OnClickClose);
		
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
		
		if (close != null)
		{
			EventDelegate.Remove(close.onClick, OnClickClose);
		}
	}
	
    protected override void CommitData ()
	{
		if (mData != null)
	    {
			// The NGUI colour tags [ffff00] and [ffffff] highlight the gold cost and the held
			// token count mData.num inside the prompt.
			payGoldDescLabel.text = "是否花費[ffff00]"+mData.gold.ToString()+"元寶[ffffff]或消耗[ffff00]1個強攻牌(當前擁有:"+mData.num+")[ffffff]可將該關卡挑戰次數重置。";
			goldLabel.text = mData.gold.ToString();    
		}
	}
	
	public CloseEventHandler CloseHandler
	{
		set
		{
			mCloseHandler = value;
		}
	}
	
	public DungeonGoldBuyFightData vipBuyData
	{
		set
		{
			mData =value;
			InvalidNow();
		}
	}
	
	protected void OnClickComfirm()
	{
		Close(YES);
	}
	
	protected void OnClickCancel()
	{
		Close(NO);
	}
	
	protected void OnClickClose()
	{
		Close(NO);
	}
	
	private void Close(uint detail)
	{
		// The handler runs before Destroy, so the caller receives the answer while the dialog
		// still exists.
		if(mCloseHandler != null)
			mCloseHandler(detail);

		GameObject.Destroy(gameObject);
	}
	
	public static DungeonGoldBuyFightNum Show(DungeonGoldBuyFightData data, uint flags = 1, Transform parent = null, CloseEventHandler closeHandler = null)
	{
		GameObject prefab = AssetManager.LoadAtModule("DungeonGoldBuyFightNum","Dungeon");
		// A missing prefab makes Show return null without creating anything.
		if(prefab == null) return null;
		// With no parent passed and no UIRoot present, the dialog stays unparented.
		if(parent == null && UIRoot.list.Count > 0) {
			parent = UIRoot.list[0].transform;
		}
		
		GameObject prefabInst = (GameObject)Instantiate(prefab);
		prefabInst.transform.parent = parent;
		prefabInst.transform.localPosition = Vector3.zero;
		prefabInst.transform.localRotation = Quaternion.identity;
		prefabInst.transform.localScale = Vector3.one;
		UIPanel panel = prefabInst.GetComponent<UIPanel>();
		panel.depth = 888;
		
		DungeonGoldBuyFightNum dialog = prefabInst.GetComponent<DungeonGoldBuyFightNum>();
		dialog.CloseHandler = closeHandler;
		dialog.vipBuyData = data;
		
		// A 640x1280 collider is added unless bit 0x8000 is set in flags. The default of 1 and the
		// 3 passed by DungeonFightController both leave that bit clear.
		if ((flags & 0x8000u) == 0) {
			BoxCollider c = prefabInst.AddComponent<BoxCollider>();
			c.size = new Vector3(640, 1280, 0);
		}
		
		return dialog;
	}
}
