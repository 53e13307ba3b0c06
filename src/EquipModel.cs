/*
 * Client-side model for equipment actions. Each public Do method packs an ASObject and pushes it
 * through the shared SocketManager under command group 3 with its own sub-command number, and the
 * constructor registers a matching callback for each of those numbers. Callbacks check the
 * server's actionResult. On success they update GlobalModel where needed and broadcast a named
 * notification to observers; on failure they may show an alert. The DoCopy methods snapshot
 * GlobalModel's equipment, fragment or dress lists into an ItemModelValue for views. ShowSuccinct
 * opens the Equip module and stores state that the module reads back through the properties.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class EquipModel : Model
{
	private SocketManager mSocketManager;
	/// <summary>
	/// Set to 1 by ShowSuccinct; read and overwritten by others through ShowType.
	/// </summary>
	private int mShowType;
	private EquipValue mEquipData;
	public bool mIsShowFromFormation;
	
	/// <summary>
	/// Each (3, n) pair pairs a Do method's PushMessage with its reply handler, so the sub-command
	/// numbers here and in the Do methods must match.
	/// </summary>
	public EquipModel ()
	{
		mSocketManager = SocketManager.GetInstance ();
		mSocketManager.RegisterCallback (3, 2, UpItemLevelCallback, true);
		mSocketManager.RegisterCallback (3, 3, WashItemCallback, true);
		mSocketManager.RegisterCallback (3, 4, ReplaceWashCallback, true);
		mSocketManager.RegisterCallback (3, 5, SellItemCallback, true);
		mSocketManager.RegisterCallback (3, 7, FragmentCombineCallback, true);
		mSocketManager.RegisterCallback (3, 8, ExpansionBagCallback, true);
		mSocketManager.RegisterCallback (3, 20, AutoUpItemLevelCallback, true);
		mSocketManager.RegisterCallback (3, 48, EquipSuccinctCallback, true);
	}
	
	//粉碎装备请求返回
	public void DoEquipSuccinct (int etid, string itemStr)
	{
		ASObject param = new ASObject ();
		param ["etid"] = etid;
		param ["item_str"] = itemStr;
		// Sub-command 48 is answered by EquipSuccinctCallback.
		mSocketManager.PushMessage (3, 48, param);
	}
	
	//粉碎装备侦听
	private void EquipSuccinctCallback (ASObject response, ASObject request)
	{
		// Only the success path does anything here; a failed reply sends no notification.
		if (ActionResult.Check (response ["actionResult"]) == true) {
			EquipValue itemData = ObjectHelper.Get<EquipValue> (response ["itemvo"]);				
			NotifyAnObserver ("Equip_Succinct", itemData);
		}
	}
	
	public void DoUpItemLevel (int etid, int num = 1)
	{
		ASObject param = new ASObject ();
		param ["etid"] = etid;
		// num defaults to 1, so callers that omit it request a single level-up.
		param ["num"] = num;

		mSocketManager.PushMessage (3, 2, param);
	}
	
	private void UpItemLevelCallback (ASObject response, ASObject request)
	{
		if (ActionResult.Check (response ["actionResult"], false)) {
			// The whole response is forwarded rather than a parsed value, so observers read the
			// fields they need themselves.
			NotifyAnObserver ("Up_item_level", response);
		} else {			
			// On failure the server message is shown directly, and observers are not notified.
			ActionResult ar = ObjectHelper.Get<ActionResult> (response ["actionResult"]);
			LabelAlert.Show (ar.msg);
		}
	}
	
	public void DoAutoUpItemLevel (int etid)
	{
		ASObject param = new ASObject ();
		param ["etid"] = etid;
		
		mSocketManager.PushMessage (3, 20, param);
	}
	
	private void AutoUpItemLevelCallback (ASObject response, ASObject request)
	{
		if (ActionResult.Check (response ["actionResult"], false)) {
			// Same pattern as UpItemLevelCallback, under a different notification name.
			NotifyAnObserver ("Auto_up_item_level", response);
		} else {			
			ActionResult ar = ObjectHelper.Get<ActionResult> (response ["actionResult"]);
			LabelAlert.Show (ar.msg);
		}
	}
	
	public void DoWash (int etid, int wtype, int proc)
	{
		ASObject param = new ASObject ();
		param ["etid"] = etid;
		param ["wtype"] = wtype;
		param ["proc"] = proc;
		
		mSocketManager.PushMessage (3, 3, param);
	}
	
	private void WashItemCallback (ASObject response, ASObject request)
	{
		// Parsed up front so the else branch can read status without parsing again.
		ActionResult result = ObjectHelper.Get<ActionResult> (response ["actionResult"]);
		if (ActionResult.Check (result, false, true)) {
			EquipValue beforeData = ObjectHelper.Get<EquipValue> (response ["washData"]);
			
			NotifyAnObserver ("Wash", beforeData);
		} else if (result.status != 99902) {//装备洗练
			LabelAlert.Show (result.msg);
		}
	}
	
	public void DoReplaceWash (int etid)
	{
		ASObject param = new ASObject ();
		param ["etid"] = etid;
		
		mSocketManager.PushMessage (3, 4, param);
	}
	
	private void ReplaceWashCallback (ASObject response, ASObject request)
	{
		
		ActionResult result = ObjectHelper.Get<ActionResult> (response ["actionResult"]);
		
		// On failure an alert appears only when status is 0; other failed statuses are silent
		// here.
		if (ActionResult.Check (response ["actionResult"], false)) {
			EquipValue equipData = ObjectHelper.Get<EquipValue> (response ["washData"]);
			GlobalModel globalModel = ModelManager.GetModel<GlobalModel> ();
			// GlobalModel is updated before observers are notified, so an observer that re-reads
			// GlobalModel sees the replaced values.
			globalModel.UpdateEquip (equipData);
			NotifyAnObserver ("Replace_wash", equipData);
		} else if (result.status == 0) {
			LabelAlert.Show (result.msg);
		}
	}
	
	/// <summary>
	/// Holds the etid of the most recent DoFragmentCombine so the reply knows which fragment stack
	/// to refresh; a second request sent before the first reply overwrites it.
	/// </summary>
	private int mFragmentEtid;
	
	public void DoFragmentCombine (int etid)
	{
		ASObject param = new ASObject ();
		param ["etid"] = etid;
		
		mSocketManager.PushMessage (3, 7, param);
		
		mFragmentEtid = etid;
	}
	
	private void FragmentCombineCallback (ASObject response, ASObject request)
	{
		ActionResult result = ObjectHelper.Get<ActionResult> (response ["actionResult"]);
		if (ActionResult.Check (response ["actionResult"], false)) {
			GlobalModel globalModel = ModelManager.GetModel<GlobalModel> ();
			
			// A fragment that is missing or has num 0 or less goes to RemoveEquipFragment; any
			// other fragment goes to UpdateEquipFragment.
			EquipFragmentValue curFragment = globalModel.GetEquipFragmentByTID (mFragmentEtid);
			if (curFragment == null || curFragment.num <= 0) {
				globalModel.RemoveEquipFragment (curFragment);
			} else {
				globalModel.UpdateEquipFragment (curFragment);
			}
			// The fragment list is republished as Get_tfragment_list after the change.
			DoCopyEquipFragmentValue ();
			
			EquipValue curEquip = ObjectHelper.Get<EquipValue> (response ["itemvo"]);
			// The alert's item name comes from the XmlItemArm table, keyed by the item_id of the
			// returned itemvo.
			XmlItemArm xmlArm = XmlModel.Get<XmlItemArm> (curEquip.item_id);
			
			LabelAlert.Show ("恭喜你獲得" + xmlArm.name);
			
		} else if (result.status == 0) {
			LabelAlert.Show (result.msg);
		}
	}
	
		
	//    ----------------- Implementation  --------------------
	//扩展背包请求
	public void DoExpansionBag (int bid)
	{
		ASObject obj = new ASObject ();
		obj ["bid"] = bid;
		mSocketManager.PushMessage (3, 8, obj);
	}
	
	//扩展背包侦听
	private void ExpansionBagCallback (ASObject response, ASObject request)
	{
		// bid is taken from the original request, not the response. Only bids 1, 2 and 5 are
		// handled; any other bid returns with no feedback.
		int bid = (int)request ["bid"];
		
		if (bid != 1 && bid != 2 && bid != 5)
			return;
		
		// Unlike the equip callbacks, the ActionResult here is read from the response object
		// itself.
		ActionResult actionResult = ObjectHelper.Get<ActionResult> (response);
		
		if (ActionResult.Check (response, false)) {
			GlobalModel globalData = ModelManager.GetModel<GlobalModel> ();
			
			LabelAlert.Show ("擴儲成功");
			
			// The capacity is raised locally by the configured step: bid 1 adds XmlBagAdd(1).each
			// to max_equip, bid 2 adds XmlBagAdd(2).each to max_equip_fragment, and bid 5 adds
			// XmlBagAdd(5).each to max_dress.
			if (bid == 1) {
				XmlBagAdd xmlBagAdd = XmlModel.Get<XmlBagAdd> (1);
				globalData.User.max_equip += xmlBagAdd.each;
			} else if (bid == 2) {		
				XmlBagAdd xmlBagAdd = XmlModel.Get<XmlBagAdd> (2);
				globalData.User.max_equip_fragment += xmlBagAdd.each;
			} else if (bid == 5) {
				XmlBagAdd xmlBagAdd = XmlModel.Get<XmlBagAdd> (5);
				globalData.User.max_dress += xmlBagAdd.each;
			}
			
			NotifyAnObserver ("Buy_bag_succ", null);
			
		} else if (actionResult.status == 0) {
			LabelAlert.Show (actionResult.msg);
		}
	}
	
	public void DoSellItem (int bid, string istr)
	{
		ASObject obj = new ASObject ();
		obj ["bid"] = bid;
		obj ["istr"] = istr;
		mSocketManager.PushMessage (3, 5, obj);
	}
	
	private void SellItemCallback (ASObject response, ASObject request)
	{
		int bid = (int)request ["bid"];
		
		// Same bid filter as ExpansionBagCallback.
		if (bid != 1 && bid != 2 && bid != 5)
			return;
		
		ActionResult actionResult = ObjectHelper.Get<ActionResult> (response);
		
		if (ActionResult.Check (response, false)) {
			// Success shows the server's msg too, before observers are notified.
			LabelAlert.Show (actionResult.msg);
			
			
			NotifyAnObserver ("Sell_item_succ", null);
		} else if (actionResult.status == 0) {
			LabelAlert.Show (actionResult.msg);
		}
	}
	
	//    ----------------- Implementation end -----------
	
	public void DoCopyEquipValue ()
	{
		ItemModelValue itemModelValue = new ItemModelValue ();
		// max carries the user's equip capacity alongside the items.
		itemModelValue.max = GlobalModel.GetUser ().max_equip;
		
		GlobalModel globalData = ModelManager.GetModel<GlobalModel> ();
		for (int i = 0; i < globalData.Equips.Count; i++) {
			CopyEquipValue temp = new CopyEquipValue ();
			temp.copy (globalData.Equips [i]);
			itemModelValue.item.Add (temp);
		}
		// The sort reorders itemModelValue.item, leaving GlobalModel.Equips in its stored order.
		itemModelValue.item.Sort (new EquipReverserClass ());
		
		NotifyAnObserver ("Set_arm", itemModelValue);
	}
	
	public void DoCopyEquipFragmentValue ()
	{
		ItemModelValue itemModelValue = new ItemModelValue ();
		itemModelValue.max = GlobalModel.GetUser ().max_equip_fragment;

		GlobalModel globalData = ModelManager.GetModel<GlobalModel> ();
		for (int i = 0; i < globalData.EquipFragments.Count; i++) {
			CopyEquipFragmentValue temp = new CopyEquipFragmentValue ();
			temp.copy (globalData.EquipFragments [i]);
			itemModelValue.item.Add (temp);
		}
		itemModelValue.item.Sort (new FragmentReverserClass ());		
		
		NotifyAnObserver ("Get_tfragment_list", itemModelValue);
	}
	
	/// <summary>
	/// The dress list is not sorted, so it keeps GlobalModel's order.
	/// </summary>
	public void DoCopyEquipDressValue ()
	{
		ItemModelValue itemModelValue = new ItemModelValue ();
		itemModelValue.max = GlobalModel.GetUser ().max_dress;

		GlobalModel globalData = ModelManager.GetModel<GlobalModel> ();
		for (int i = 0; i < globalData.EquipDresses.Count; i++) {
			CopyEquipDressValue temp = new CopyEquipDressValue ();
			temp.copy (globalData.EquipDresses [i]);
			itemModelValue.item.Add (temp);
		}
		
		NotifyAnObserver ("Get_dress_list", itemModelValue);
	}
	
	public void ShowSuccinct (EquipValue data, bool isShowFromFormation = false)
	{
		// The module is shown first, then the equip, show type 1 and the formation flag are stored
		// for it to read through the properties.
		ModuleManager.Show ("Equip");
		
		mEquipData = data;
		mShowType = 1;
		mIsShowFromFormation = isShowFromFormation;
	}
	
	public EquipValue EquipData { get { return mEquipData; } }
	
	public int ShowType {
		get{ return mShowType; }
		set{ mShowType = value; }
	}
	
	/// <summary>
	/// Reads and writes the same storage as the public field mIsShowFromFormation.
	/// </summary>
	public bool isShowFromFormation {
		get { return mIsShowFromFormation; }
		set { mIsShowFromFormation = value; }
	}
	
	/// <summary>
	/// Sort order: equipped items (hpos not 0) first, then higher quality, then higher
	/// qualifications, then lower id.
	/// </summary>
	public class EquipReverserClass : IComparer
	{
		int IComparer.Compare (object x, object y)
		{
			XmlItemArm xmlItem_x = XmlModel.Get<XmlItemArm> ((x as CopyEquipValue).item_id);
			
			XmlItemArm xmlItem_y = XmlModel.Get<XmlItemArm> ((y as CopyEquipValue).item_id);
			
			int result = 0;
			
			
			
			// Example: x with hpos 3 and y with hpos 0 gives -1, so x sorts first.
			if ((y as CopyEquipValue).hpos != 0 && (x as CopyEquipValue).hpos == 0) {
				result = 1;
			} else if ((y as CopyEquipValue).hpos == 0 && (x as CopyEquipValue).hpos != 0) {
				result = -1;
			}			
	
			if (result == 0) {
				result = xmlItem_y.quality.CompareTo (xmlItem_x.quality);
				
				if (result == 0) {
					result = xmlItem_y.qualifications.CompareTo (xmlItem_x.qualifications);
					
					if (result == 0) {
						// Final tie-break is ascending id, so two items with equal quality and
						// qualifications sort by id.
						result = xmlItem_x.id.CompareTo (xmlItem_y.id);
						
					}
				}
			}
			
			return result;
		}
	}
	
	
	/// <summary>
	/// Sort order: stacks with enough parts to combine (num at least need_part) first, then higher
	/// quality, then larger num, then lower id.
	/// </summary>
	private class FragmentReverserClass : IComparer
	{
		
		
		int IComparer.Compare (object x, object y)
		{
			XmlItemFragment xmlItem_x = XmlModel.Get<XmlItemFragment> ((x as CopyEquipFragmentValue).item_id);
			
			XmlItemFragment xmlItem_y = XmlModel.Get<XmlItemFragment> ((y as CopyEquipFragmentValue).item_id);
			
			int result = 0;
			
			
			// Example: with need_part 10, x at num 12 and y at num 5 gives -1, so x sorts first.
			if ((y as CopyEquipFragmentValue).num >= xmlItem_y.need_part && (x as CopyEquipFragmentValue).num < xmlItem_x.need_part) {
				result = 1;
			} else if ((y as CopyEquipFragmentValue).num < xmlItem_y.need_part && (x as CopyEquipFragmentValue).num >= xmlItem_x.need_part) {
				result = -1;
			}			
	
			if (result == 0) {
				result = xmlItem_y.quality.CompareTo (xmlItem_x.quality);
				
				if (result == 0) {
					// Compares y to x, so larger stacks come first.
					result = (y as CopyEquipFragmentValue).num.CompareTo ((x as CopyEquipFragmentValue).num);
					
					if (result == 0) {
						result = xmlItem_x.id.CompareTo (xmlItem_y.id);
						
					}
				}
			}
			
			return result;
		}
	}
}
