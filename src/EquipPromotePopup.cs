/*
 * Single-instance popup for strengthening, refining or forging the equipment or treasures worn by
 * one hero. Show creates the popup from its prefab once, stores the open type, the selected item
 * and the close handler, and invalidates it. CommitData builds the head list, with the hero first
 * and then that hero's equips or treasures, the selected one flagged. It then calls ChangeView,
 * which activates the one sub-view that matches mOpenType. A toggle change must pass level and
 * item checks before mOpenType switches, and Handler receives item clicks and refresh events from
 * the list and the sub-views.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class EquipPromotePopup : UIAutoCommitBehaviour {
	
	/// <summary>
	/// Shared by the static Show, Update and Hide; Update and Hide do nothing while it is null.
	/// </summary>
	private static EquipPromotePopup mInstance = null;
	private GameObject mGoHeadPanel;
	private GameObject mGoTabPanel;
	private UIToggle[] mToggles;
	private UIButton mBtnBack;
	/// <summary>
	/// Decides both what the list holds (equips or treasures) and which sub-view ChangeView
	/// activates.
	/// </summary>
	private EquipPromoteType mOpenType;
	private HeroValue mHero;
	private List<EquipValue> mListEquip;
	private List<TreasureValue> mListTreasure;
	/// <summary>
	/// The selected item: an EquipValue for equip types and a TreasureValue for treasure types. The
	/// casts below depend on this pairing.
	/// </summary>
	private object mData;
	private EquipStrengthenController mEquipStrengthenController;
	private EquipSuccinctController mEquipSuccinctController;
	private ForgeEquipController mForgeEquipController;
	private TreasureStrengthenPopup mTreasureStrengthenController;
	private TreasureRefinePopup mTreasureRefineController;
	private FormationModel mFormationModel;
	private GlobalModel mGlobalModel;
	private UIListContent mListContent;
	private ListCollection mListCollection;
	private EventHandler mHandler;
	/// <summary>
	/// Index of the last accepted tab. ResetToggle restores it after a refused switch, and it
	/// starts at 0.
	/// </summary>
	private int mToggleSelected;
	
	
	protected override void Start ()
	{
		SubUserInfoController.Show(transform, 60, (int)(Config.RealHeight/2)-32, SubUserInfoType.Normal,0,0,0);
		mGoHeadPanel = UnityHelper.GetObject (transform, "HeadPanel");
		mGoTabPanel = UnityHelper.GetObject (transform, "TabPanel");		
		mListContent = UnityHelper.Get<UIListContent> (mGoHeadPanel, "ScrollView/ListContent");
		mListContent.ItemRenderer = AssetManager.LoadAtModule ("EquipPromoteHeadItemRender","Equip");
		// List item events are routed to Handler.
		mListContent.eventHandler = Handler;
		mBtnBack = UnityHelper.GetButton(transform,"HeadPanel/Back");		      
		EventDelegate.Add(mBtnBack.onClick, OnClickBack);
		// Tabs are indexed in child order: 0 is strengthen, 1 is refine, 2 is forge, as
		// OnChangeToggle expects.
		mToggles = UnityHelper.GetObject (transform, "TabPanel").GetComponentsInChildren<UIToggle> ();
		for (int i = 0; i < mToggles.Length; i++) {
			EventDelegate.Add (mToggles [i].onChange, OnChangeToggle);
		}
		mEquipStrengthenController = UnityHelper.Get<EquipStrengthenController> (transform, "EquipStrengthenView");
		// Each sub-controller gets the same Handler, so their events, such as UpdateEquipItemCell,
		// come back to this popup.
		mEquipStrengthenController.Handler = Handler;
		mEquipSuccinctController = UnityHelper.Get<EquipSuccinctController> (transform, "EquipSuccinctView");
		mEquipSuccinctController.Handler = Handler;
		mForgeEquipController = UnityHelper.Get<ForgeEquipController> (transform, "ForgeEquipView");		
		mForgeEquipController.Handler = Handler;
		mTreasureStrengthenController = UnityHelper.Get<TreasureStrengthenPopup> (transform, "TreasureStrengthenView");		
		mTreasureStrengthenController.Handler = Handler;
		mTreasureRefineController = UnityHelper.Get<TreasureRefinePopup> (transform, "TreasureRefineView");
		mTreasureRefineController.Handler = Handler;
		mFormationModel = ModelManager.GetModel<FormationModel> ();		
		mGlobalModel = ModelManager.GetModel<GlobalModel> ();		
		base.Start ();
	}
	
	private void OnClickBack()
	{
		
		// The handler is null-checked and called with null before closing, the same as in Hide.
		if (mHandler != null) {
			mHandler (null);
		}
		
		OnClose ();
	}
	
	protected override void CommitData ()
	{
		// Treasure types hide every tab from index 2 up, which leaves the forge tab unreachable.
		if (mOpenType == EquipPromoteType.TreasureRefine || mOpenType == EquipPromoteType.TreasureStrengthen) {
			for (int i = 2; i < mToggles.Length; i++) {
				mToggles [i].gameObject.SetActive (false);
			}
		}
		// Created on the first commit, then reused and cleared on each later commit.
		if (mListCollection == null) {
			mListCollection = new ListCollection ();
		}
		mListCollection.Clear ();
		// The hero comes from the hpos of mData, so mData must be one of the two value types.
		if (mData is EquipValue) {
			mHero = mGlobalModel.GetHeroByHPos ((mData as EquipValue).hpos);
		} else {
			mHero = mGlobalModel.GetHeroByHPos ((mData as TreasureValue).hpos);
		}
		// The hero is the first entry; for equip types the comparer also keeps it ahead of the
		// items.
		mListCollection.Add (mHero);
		
		if (mOpenType == EquipPromoteType.Forge || mOpenType == EquipPromoteType.Strengthen || mOpenType == EquipPromoteType.Succinct) {
			mListEquip = mGlobalModel.GetEquipsByHPos (mHero.hpos);
			if (mListEquip != null && mListEquip.Count > 0) {
				for (int i = 0; i < mListEquip.Count; i++) {
					EquipPromoteItemValue itemValue = new EquipPromoteItemValue ();
					itemValue.equip = mListEquip [i];
					// Only the entry whose etid equals the current selection is flagged.
					itemValue.isSelected = (mData as EquipValue).etid == mListEquip [i].etid ? true : false;
					mListCollection.Add (itemValue);
				}
			}
		} else {
			mListTreasure = mGlobalModel.GetTreasuresByHPos (mHero.hpos);
			if (mListTreasure != null && mListTreasure.Count > 0) {
				for (int i = 0; i < mListTreasure.Count; i++) {
					EquipPromoteItemValue itemValue = new EquipPromoteItemValue ();
					itemValue.equip = mListTreasure [i];
					itemValue.isSelected = (mData as TreasureValue).etid == mListTreasure [i].etid ? true : false;
					mListCollection.Add (itemValue);
				}
			}
		}
		// Only equip types are sorted, because EquipPromoteComparer casts items to EquipValue.
		// Treasures keep the order from GetTreasuresByHPos.
		if (mOpenType == EquipPromoteType.Strengthen || mOpenType == EquipPromoteType.Succinct || mOpenType == EquipPromoteType.Forge) {
			mListCollection.Sort (EquipPromoteComparer.Instance);
		}
		mListContent.DataProvider = mListCollection;
		// ChangeView runs after the list is built, so the active sub-view receives the current
		// mData.
		ChangeView ();
		base.CommitData ();
	}
	
	private void Handler (string name, object data)
	{
		// An item click selects the matching etid and deselects the rest, passes the item to any
		// active sub-view, and then makes it mData.
		if (name == UIGoodsItemRenderer.ITEM_CLICK) {
			if (data is EquipValue) {
				EquipValue tempData = data as EquipValue;
				for (int i = 0; i < mListContent.DataProvider.Count; i++) {
					// The type check skips the hero entry at the head of the list.
					if (mListContent.DataProvider [i] is EquipPromoteItemValue) {
						EquipPromoteItemValue item = mListContent.DataProvider [i] as EquipPromoteItemValue;
						if ((item.equip as EquipValue).etid == tempData.etid) {
							if (mEquipStrengthenController.gameObject.activeSelf) {
								mEquipStrengthenController.Data = item.equip;
							}
							if (mForgeEquipController.gameObject.activeSelf) {
								mForgeEquipController.Data = item.equip;
							}
							if (mEquipSuccinctController.gameObject.activeSelf) {
								mEquipSuccinctController.Data = item.equip;
							}
							item.isSelected = true;
						} else {
							item.isSelected = false;
						}
						// Every entry is updated, so the renderers redraw both the new selection
						// and the old one.
						mListContent.DataProvider.UpdateItem (item);
					}
				}
				// mData is updated after the loop, so later tab checks validate the newly clicked
				// item.
				mData = data;
			} else if (data is TreasureValue) {
				TreasureValue tempData = data as TreasureValue;
				for (int i = 0; i < mListContent.DataProvider.Count; i++) {
					if (mListContent.DataProvider [i] is EquipPromoteItemValue) {
						EquipPromoteItemValue item = mListContent.DataProvider [i] as EquipPromoteItemValue;
						if ((item.equip as TreasureValue).etid == tempData.etid) {
							if (mEquipStrengthenController.gameObject.activeSelf) {
								mEquipStrengthenController.Data = item.equip;
							}
							if (mForgeEquipController.gameObject.activeSelf) {
								mForgeEquipController.Data = item.equip;
							}
							if (mEquipSuccinctController.gameObject.activeSelf) {
								mEquipSuccinctController.Data = item.equip;
							}
							if (mTreasureRefineController.gameObject.activeSelf) {
								mTreasureRefineController.TreasureValue = item.equip as TreasureValue;
							}
							if (mTreasureStrengthenController.gameObject.activeSelf) {
								// Strengthen materials are cleared before the new treasure is
								// assigned.
								mTreasureStrengthenController.CleanMaterial();
								mTreasureStrengthenController.TreasureValue = item.equip as TreasureValue;
							}
							item.isSelected = true;
						} else {
							item.isSelected = false;
						}
						mListContent.DataProvider.UpdateItem (item);
					}
				}
				mData = data;
			}
		} else if (name == "UpdateEquipItemCell") {
			// data is the etid of the changed item; the cast requires an int.
			int backPack_id = (int)data;			
			for (int i = 0; i < mListContent.DataProvider.Count; i++) {
				if (mListContent.DataProvider [i] is EquipPromoteItemValue) {					
					EquipPromoteItemValue item = mListContent.DataProvider [i] as EquipPromoteItemValue;
					if (item.equip is EquipValue) {
						// For equips, the match is by slot. The list entry whose minor_type equals
						// that of the equip with this etid is removed, and whatever the hero now
						// wears in that slot is added, selected and sorted in, and becomes mData.
						XmlItemArm backValue = XmlModel.Get<XmlItemArm> ((mGlobalModel.GetEquipByTID (backPack_id) as EquipValue).item_id);
						XmlItemArm itemValue = XmlModel.Get<XmlItemArm> ((item.equip as EquipValue).item_id);
						if (backValue.minor_type == itemValue.minor_type) {
							mListContent.DataProvider.Remove (item);
							EquipPromoteItemValue v = new EquipPromoteItemValue ();
							XmlItemArm xmlItem = XmlModel.Get<XmlItemArm> ((item.equip as EquipValue).item_id);
							EquipValue equipItem = mGlobalModel.GetEquipsByHPosAndType ((item.equip as EquipValue).hpos, xmlItem.minor_type);
							// If the slot is now empty, the old entry stays removed and nothing
							// replaces it.
							if (equipItem != null) {
								v.equip = equipItem;
								v.isSelected = true;
								mListContent.DataProvider.Add (v);
								mListCollection.Sort (EquipPromoteComparer.Instance);
								mListContent.DataProvider = mListCollection;
								mData = equipItem;
							}
							// The loop stops at the first slot match, whether or not a replacement
							// was found.
							break;
						}
					} else if (item.equip is TreasureValue) {
						// Treasures match on etid itself and are replaced in place, which keeps
						// the entry's position.
						if ((item.equip as TreasureValue).etid == backPack_id) {
							XmlItemTreasure xmlItem=XmlModel.Get<XmlItemTreasure>((item.equip as TreasureValue).item_id);													
							TreasureValue treasureItem=mGlobalModel.GetTreasureByHPosAndType((item.equip as TreasureValue).hpos,xmlItem.minor_type);
							if(treasureItem!=null){								
								item.equip=treasureItem;								
								mListContent.DataProvider.UpdateItem(item);
							}							
							break;
						}
					}
				}
			}
		}
	}
	
	private void OnChangeToggle ()
	{
		if (mToggles [0].value)//强化
		{ 
			// An open treasure type keeps the tab in the treasure family, so the treasure
			// conditions apply.
			if (mOpenType == EquipPromoteType.TreasureStrengthen || mOpenType == EquipPromoteType.TreasureRefine) {
				XmlOpenConditions xmlOpen = XmlModel.Get<XmlOpenConditions>("TreasureStrengthen");	
				// A missing XmlOpenConditions entry means no level gate.
				if (xmlOpen != null && GlobalModel.GetUser().level < xmlOpen.open_point) {//开启限制
					LabelAlert.Show(xmlOpen.name +xmlOpen.point_out);
					ResetToggle();
					return;
				}
				XmlItemTreasure xmlItem=XmlModel.Get<XmlItemTreasure>((mData as TreasureValue).item_id);
				// Strengthen is blocked once the treasure's level reaches level_max.
				if((mData as TreasureValue).level >= xmlItem.level_max){
					LabelAlert.Show("該寶物強化已達上限");
					ResetToggle();
					return;
				}
				
				mOpenType = EquipPromoteType.TreasureStrengthen;
			}
			else {
				XmlOpenConditions xmlOpen = XmlModel.Get<XmlOpenConditions>("EquipStrengthen");	
				if (xmlOpen != null && GlobalModel.GetUser().level < xmlOpen.open_point) {//开启限制
					LabelAlert.Show(xmlOpen.name +xmlOpen.point_out);
					ResetToggle();
					return;
				}
				mOpenType = EquipPromoteType.Strengthen;
			}
			mToggleSelected = 0;
			ChangeView ();
		} else if (mToggles [1].value)//精煉
		{ 
			if (mOpenType == EquipPromoteType.TreasureStrengthen || mOpenType == EquipPromoteType.TreasureRefine) {
				XmlOpenConditions xmlOpen = XmlModel.Get<XmlOpenConditions>("TreasureRefine");	
				if (xmlOpen != null && GlobalModel.GetUser().level < xmlOpen.open_point) {//开启限制
					LabelAlert.Show(xmlOpen.name +xmlOpen.point_out);
					ResetToggle();
					return;
				}
				XmlItemTreasure xmlItem=XmlModel.Get<XmlItemTreasure>((mData as TreasureValue).item_id);
				// A refine_able value of 1 refuses refining, as does a refine value at or above
				// refine_limitlv.
				if(xmlItem.refine_able == 1){
					LabelAlert.Show("該寶物不能進行精煉");
					ResetToggle();
					return;
				}
				if((mData as TreasureValue).refine >= xmlItem.refine_limitlv){
					LabelAlert.Show("該寶物精煉已達上限");
					ResetToggle();
					return;
				}
				mOpenType = EquipPromoteType.TreasureRefine;
			}
			else {
				XmlOpenConditions xmlOpen = XmlModel.Get<XmlOpenConditions>("EquipSuccinct");	
				if (xmlOpen != null && GlobalModel.GetUser().level < xmlOpen.open_point) {//开启限制
					LabelAlert.Show(xmlOpen.name +xmlOpen.point_out);
					ResetToggle();
					return;
				}
				mOpenType = EquipPromoteType.Succinct;
			}
			mToggleSelected = 1;
			ChangeView ();
		} else if (mToggles [2].value)//鍛造
		{ 
			
			// Forge checks run only for EquipValue; treasure data skips them and sets Forge
			// directly.
			if (mData is EquipValue) {
				XmlOpenConditions xmlOpen = XmlModel.Get<XmlOpenConditions>("ForgeEquip");	
				if (xmlOpen != null && GlobalModel.GetUser().level < xmlOpen.open_point) {//开启限制
					LabelAlert.Show(xmlOpen.name +xmlOpen.point_out);
					ResetToggle();
					return;
				}
				XmlItemArm xmlItem=XmlModel.Get<XmlItemArm>((mData as EquipValue).item_id);
				if(xmlItem.evolve_id<=0){
					LabelAlert.Show("該裝備不能鍛造");
					// ChangeView, rather than ResetToggle, sets the toggles back to the current
					// mOpenType.
					ChangeView();
					return;
				}
			}
			mOpenType = EquipPromoteType.Forge;
			mToggleSelected = 2;
			ChangeView ();
		}
	}
	
	private void ChangeView ()
	{
		// All five views are turned off first, so at most one is active afterwards.
		mForgeEquipController.gameObject.SetActive (false);
		mEquipStrengthenController.gameObject.SetActive (false);
		mEquipSuccinctController.gameObject.SetActive (false);
		mTreasureStrengthenController.gameObject.SetActive (false);
		mTreasureRefineController.gameObject.SetActive (false);
		if (mOpenType == EquipPromoteType.Strengthen) {
			mEquipStrengthenController.gameObject.SetActive (true);
			mEquipStrengthenController.Data = mData;
			mToggles [0].value = true;
			mToggles [1].value = false;
			mToggles [2].value = false;
		} else if (mOpenType == EquipPromoteType.Succinct) {
			mEquipSuccinctController.gameObject.SetActive (true);
			mEquipSuccinctController.Data = mData;
			mToggles [0].value = false;
			mToggles [1].value = true;
			mToggles [2].value = false;
		} else if (mOpenType == EquipPromoteType.Forge) {
			ForgeEquipModel forgeModel = ModelManager.GetModel<ForgeEquipModel> ();
			// Forge receives its item through ForgeEquipModel rather than a Data property; a
			// treasure in mData yields null here.
			forgeModel.SelectedEquip = mData as EquipValue;
			forgeModel.IsSelectedEquip = true;
			mForgeEquipController.gameObject.SetActive (true);
			mToggles [0].value = false;
			mToggles [1].value = false;
			mToggles [2].value = true;
		} else if (mOpenType == EquipPromoteType.TreasureStrengthen) {
			mTreasureStrengthenController.gameObject.SetActive (true);
			mTreasureStrengthenController.TreasureValue = mData as TreasureValue;
			mToggles [0].value = true;
			mToggles [1].value = false;
			mToggles [2].value = false;
		} else if (mOpenType == EquipPromoteType.TreasureRefine) {
			mTreasureRefineController.gameObject.SetActive (true);
			mTreasureRefineController.TreasureValue = mData as TreasureValue;
			// Showing the refine view clears any strengthen materials left over.
			if(mTreasureStrengthenController!=null){
				mTreasureStrengthenController.CleanMaterial();
			}			
			mToggles [0].value = false;
			mToggles [1].value = true;
			mToggles [2].value = false;
		}
	}

	/// <summary>
	/// The prefab is instantiated only while mInstance is null; later calls reuse the popup and
	/// overwrite its type, data and handler. ypos sets its vertical position.
	/// </summary>
	public static void Show (EquipPromoteType type, object data, Transform parent = null, EventHandler handler = null, int ypos = 0)
	{
		if (mInstance == null) {
			GameObject prefab = AssetManager.LoadAtModule ("EquipPromotePopup","Equip");
			GameObject go = Instantiate (prefab) as GameObject;
			PopupManager.AddPopup (go, true, true,parent);
			mInstance = go.GetComponent<EquipPromotePopup> ();
		}
		mInstance.mOpenType = type;
		mInstance.mData = data;
		mInstance.mHandler = handler;
		mInstance.transform.localPosition = new Vector3 (0, ypos);
		mInstance.InvalidNow ();
	}
	
	/// <summary>
	/// Replaces mData and rebuilds the list at once; mOpenType is unchanged, so the new data must
	/// belong to the same family.
	/// </summary>
	public static void Update (object data)
	{
		if (mInstance != null) {
			mInstance.mData = data;
			mInstance.CommitData ();
		}
	}
	
	/// <summary>
	/// Clears every toggle and its UIToggledObjects, then reselects mToggleSelected, which restores
	/// the previous tab after a refused switch.
	/// </summary>
	private void ResetToggle ()
	{
		for (int i = 0; i < mToggles.Length; i++) {
			mToggles [i].value = false;
			UIToggledObjects toggle = mToggles [i].GetComponent<UIToggledObjects> ();
			toggle.Set (false);
		}
		mToggles [mToggleSelected].value = true;
		UIToggledObjects temp = mToggles [mToggleSelected].GetComponent<UIToggledObjects> ();
		temp.Set (true);
	}
	
	/// <summary>
	/// Calls the handler with null before closing, the same as the back button.
	/// </summary>
	public static void Hide ()
	{
		if (mInstance != null) {
			if (mInstance.mHandler != null) {
				mInstance.mHandler (null);
			}
			mInstance.OnClose ();
		}
	}

	private void OnClose ()
	{
		PopupManager.RemovePopup (gameObject, true);
	}
	
}

/// <summary>
/// Orders the head list: the hero first, then items by ascending minor_type.
/// </summary>
public class EquipPromoteComparer : IComparer
{
	private static EquipPromoteComparer mInstance = null;
	
	/// <summary>
	/// A single shared comparer, created on first use.
	/// </summary>
	public static EquipPromoteComparer Instance {
		get{
			if (mInstance == null) {
				mInstance = new EquipPromoteComparer ();
			}
			return mInstance;
		}
	}
	
	public int Compare (object objA, object objB)
	{
		int result = 0;
		
		// Example: a HeroValue against an item gives -1, so the hero sorts first.
		if (objA is HeroValue && objB is EquipPromoteItemValue) {
			result = -1;
		} else if (objA is EquipPromoteItemValue && objB is HeroValue) {
			result = 1;
		} else if (objA is EquipPromoteItemValue && objB is EquipPromoteItemValue) {
			EquipPromoteItemValue value1 = objA as EquipPromoteItemValue;
			EquipPromoteItemValue value2 = objB as EquipPromoteItemValue;
			XmlItemArm xmlItem_1 = XmlModel.Get<XmlItemArm> ((value1.equip as EquipValue).item_id);
			XmlItemArm xmlItem_2 = XmlModel.Get<XmlItemArm> ((value2.equip as EquipValue).item_id);
			// Items are ordered by ascending minor_type; any other pairing compares equal.
			result = xmlItem_1.minor_type.CompareTo (xmlItem_2.minor_type);
		}
		
		return result;
	}
}
