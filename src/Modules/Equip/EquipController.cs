/*
 * Runs the equipment bag screen with three tabs: equipment, equipment fragments and a collection
 * panel. Selecting a tab sets mBagFlag, loads a matching item renderer and asks EquipModel for
 * data. The model's list notifications arrive in OnSetList, which fills the list, stores the
 * source in mData and updates the carry-count label and expansion button. Item clicks reach
 * OnTriggerEvent, which opens popups or asks the model to combine fragments. Selling, buying bag
 * space and the count label all read mData, so they depend on a list having arrived first.
 */
using Protocols;
using System;
using UnityEngine;
using System.Collections.Generic;

namespace Modules.Equip
{
	public class EquipController : MonoBehaviour
	{
		private UISprite mBackground;
		private UIToggle mTabEquip;
		private UIToggle mTabEquipChip;
		private UIToggle mTabFashion;

		private UIPanel mPanel;
		private UIPanel mPlaidNumPanel;	//花格的攜帶數
		private UIButton mExpansionBtn;
		private UIButton mSellBtn;
		private SellItemWin mSellItemWin;
		private EquipBuffController EquipBuff;

		private GameObject mFragmentFlag;
		private GameObject mCollectFlag;

		private GameObject mMenu;
		private EquipModel mModel;
		private UILabel mNumLabel;

		protected CopyEquipDressValue mSelectDressData;
		protected CopyEquipFragmentValue mFragData;
		protected object mData;
		/// <summary>
		/// 1 after the equipment tab is selected, 2 after the fragment tab. The collection tab
		/// leaves it unchanged, so OnFashionTab can return to the previous tab, and OnExpansionYes
		/// sends it as the bag type.
		/// </summary>
		protected int mBagFlag;
		protected UIListContent mEquipListContent;

		#region Mono

		private void Start()
		{
			InitializeView();
			mModel = ModelManager.GetModel<EquipModel>();
			mModel.AddObserver("Set_arm", OnSetList);
			mModel.AddObserver("Get_tfragment_list", OnSetList);
			mModel.AddObserver("Get_dress_list", OnSetList);
			mModel.AddObserver("Buy_bag_succ", OnBuyBagSucc);
			EventDelegate.Add(mTabEquip.onChange, OnChangeEquipTab);
            EventDelegate.Add(mTabEquipChip.onChange, OnChangeEquipChipTab);
			EventDelegate.Add(mTabFashion.onChange, OnFashionTab);

			EventDelegate.Add(mExpansionBtn.onClick, OnExpansion);
			EventDelegate.Add(mSellBtn.onClick, OnSell);
			mSellItemWin.CloseHandler = OnCloseSellWin;
			// When ShowType is 1, the Succinct popup opens at once for the model's EquipData.
			// ShowType is then reset to 0 so the next opening does not repeat it.
			if (mModel.ShowType == 1)
			{
				OnShowSuccinct(mModel.EquipData);
				mModel.ShowType = 0;
			}

			// Red dots on the fragment and collection tabs are checked only while this module's
			// navigation flag is set; OnDestroy clears that flag.
			if (NavigationHelper.HasFlag("Equip")){
				CheckFragmentFlag();
				CheckCollectFlag();
			}
		}
		/// <summary>
		/// Shows the fragment tab's dot when any owned fragment has at least its config's need_part
		/// count. Fragments with no config entry are skipped, and the loop stops at the first
		/// match.
		/// </summary>
		void CheckFragmentFlag(){
			GlobalModel gModel = ModelManager.GetModel<GlobalModel>();
			List<EquipFragmentValue> fragData = gModel.EquipFragments;
			for(int i=0; i<fragData.Count; i++){
				XmlItemFragment xml = XmlModel.Get<XmlItemFragment>(fragData[i].item_id);
				if(xml!=null){
					if(fragData[i].num>=xml.need_part){
						mFragmentFlag.SetActive(true);
						break;
					}
				}
			}
		}
		void CheckCollectFlag(){
			GlobalModel gModel = ModelManager.GetModel<GlobalModel>();
			DirectValue direct = gModel.GetDirectByID(12093);
			// The collection dot is considered only if direct entry 12093 exists with num of at
			// least 8, the EquipCollect condition exists, and the user's level reaches its
			// open_point. Then the first entry with activate or redDot equal to 1 shows it.
			if(direct==null||direct.num<8)return;
			XmlOpenConditions xmlOpen = XmlModel.Get<XmlOpenConditions>("EquipCollect");

			if(xmlOpen != null&&gModel.User.level>= xmlOpen.open_point){
				var infoVO = gModel.EquipCollect;
				for(int i=0; i<infoVO.Count; i++){ 
					if(infoVO[i].activate==1 || infoVO[i].redDot==1){
						mCollectFlag.SetActive(true);
						break;
					}			
				}
			}
		}
		private void OnDestroy()
		{
			// Cleanup runs only if Start got as far as fetching the model. mModel is set to null
			// afterwards, so a second call does nothing.
			if (mModel != null)
			{
				if (NavigationHelper.HasFlag("Equip"))
					NavigationHelper.RemoveFlag ("Equip");
				if(NavigationHelper.HasNewFlag("Equip"))
					NavigationHelper.RemoveNew("Equip");
				NavigationHelper.RemoveEquipNew();
				mModel.RemoveObserver("Set_arm", OnSetList);
				mModel.RemoveObserver("Get_tfragment_list", OnSetList);
				mModel.RemoveObserver("Get_dress_list", OnSetList);
				mModel.RemoveObserver("Buy_bag_succ", OnBuyBagSucc);

				mModel = null;
			}
		}
		#endregion

		private void InitializeView()
		{
			mMenu = UnityHelper.GetObject(transform, "Menu");
			UIGrid grid = UnityHelper.Get<UIGrid>(mMenu, "Tab");
			mTabEquip = ToggleTabController.Show(grid.transform, "裝備", 1, 156, 66);
			mTabEquipChip = ToggleTabController.Show(grid.transform, "裝備碎片", 1, 156, 66);
			mTabFashion = ToggleTabController.Show(grid.transform, "神兵圖鑑", 1, 156, 66);
			mTabFashion.gameObject.SetActive(Config.IsHideNewModules);
			grid.repositionNow = true;

			mTabEquip.value = true;
			mPanel = UnityHelper.Get<UIPanel>(transform, "ScrollView");
			mPlaidNumPanel = UnityHelper.Get<UIPanel>(transform, "PlaidNumPanel");
			mExpansionBtn = UnityHelper.Get<UIButton>(mMenu, "ExpansionBtn");
			mSellBtn = UnityHelper.Get<UIButton>(mMenu, "SellBtn");
			mSellItemWin = UnityHelper.Get<SellItemWin>(transform, "SellItemWin");

			// Clip height follows the screen aspect ratio. With DesignWidth 640 on a 640x1136
			// screen, height is 1136, so the region is 1136 - 426 + 35 = 745 tall and centred at y
			// = -372.5, which keeps its top edge at the panel origin.
			float height = Config.DesignWidth * Screen.height / Screen.width;
			Vector4 mPanelRegion = new Vector4();
			Vector4 tmp = mPanel.baseClipRegion;
			mPanelRegion.x = tmp.x;
			mPanelRegion.z = tmp.z;
			mPanelRegion.w = height - 426 + 35;
			mPanelRegion.y = -mPanelRegion.w / 2;
			mPanel.baseClipRegion = mPanelRegion;

			mEquipListContent = gameObject.GetComponentInChildren<UIListContent>();
			// List items raise their events through OnTriggerEvent.
			mEquipListContent.eventHandler = OnTriggerEvent;

			mNumLabel = mPlaidNumPanel.GetComponentInChildren<UILabel>();

			mFragmentFlag = UnityHelper.GetObject(mTabEquipChip,"Flag");
			mCollectFlag = UnityHelper.GetObject(mTabFashion,"Flag");

			EquipBuff = UnityHelper.Get<EquipBuffController>(transform,"EquipCollectfPanel");
			EquipBuff.gameObject.SetActive(false);
		}

		private void OnChangeEquipTab()
		{
			// onChange fires when the toggle is both checked and unchecked, so work is done only
			// for the tab that became selected.
			if (mTabEquip.value)
			{
				mPanel.gameObject.SetActive(true);
				mBagFlag = 1;
				mSellBtn.gameObject.SetActive(true);
				mEquipListContent.ItemRenderer = AssetManager.LoadAtModule("EquipItemRenderer", "Equip") as GameObject;
				mModel.DoCopyEquipValue();
				mPlaidNumPanel.gameObject.SetActive(true);
				EquipBuff.gameObject.SetActive(false);
			}
		}

		private void OnChangeEquipChipTab()
		{
			if (mTabEquipChip.value)
			{
				mPanel.gameObject.SetActive(true);
				mBagFlag = 2;
				mSellBtn.gameObject.SetActive(true);
				mEquipListContent.ItemRenderer = AssetManager.LoadAtModule("EquipFragmentItemRenderer", "Equip") as GameObject;
				mModel.DoCopyEquipFragmentValue();
				mPlaidNumPanel.gameObject.SetActive(false);
				EquipBuff.gameObject.SetActive(false);
				mFragmentFlag.SetActive(false);
			}
		}

		/// <summary>
		/// 神兵鉴定开启开关
		/// </summary>
		private void OnFashionTab()
		{
			if (mTabFashion.value)
			{
				XmlOpenConditions xml = XmlModel.Get<XmlOpenConditions>("EquipCollect");
				// Below the required level, the tab refuses selection. It shows the condition
				// text, unchecks its own toggled objects and re-checks whichever tab mBagFlag
				// records, so the previous list stays on screen.
				if (xml.open_point > GlobalModel.GetUser().level)
				{
					LabelAlert.Show(xml.name + xml.point_out); 
					UIToggledObjects toggle = mTabFashion.GetComponent<UIToggledObjects>();
					toggle.Set(false);
					if (mBagFlag == 1)
					{
						toggle = mTabEquip.GetComponent<UIToggledObjects>();
						toggle.Set(true);
						mTabEquip.value = true;
					}
					if (mBagFlag == 2)
					{
						toggle = mTabEquipChip.GetComponent<UIToggledObjects>();
						toggle.Set(true);
						mTabEquipChip.value = true;
					}

					return;
				}
				// Hides the list, sell, count and expand controls and shows the collection panel,
				// which refreshes through InvalidNow. Selecting another tab restores all of these
				// except the expand button, which OnShowExpansionBtn sets when the next list
				// arrives.
				mPanel.gameObject.SetActive(false);
                mSellBtn.gameObject.SetActive(false);
                mPlaidNumPanel.gameObject.SetActive(false);
                mExpansionBtn.gameObject.SetActive(false);
				EquipBuff.gameObject.SetActive(true);
				EquipBuff.InvalidNow();
				mCollectFlag.SetActive(false);
			}
		} 

		private void OnTriggerEvent(string type, object data)
		{
			switch (type)
			{
			case "Show_equip_item":
				// forge_able decides which actions the popup offers: a non-zero value adds Forge
				// next to Strengthen. The popup's callback routes the chosen action through
				// OnShowStrengthenWin.
				if (XmlModel.Get<XmlItemArm> ((data as CopyEquipValue).item_id).forge_able != 0) {
					EquipPopup.Show((data as CopyEquipValue).GetEquipValue(), "Forge|Strengthen", OnShowStrengthenWin, EquipPopup.Type.Owner);
				} else {
					EquipPopup.Show((data as CopyEquipValue).GetEquipValue(), "Strengthen", OnShowStrengthenWin, EquipPopup.Type.Owner);
				}
				break;
			case "Show_fragment_item":
				EquipPopup.Show((data as CopyEquipValue).GetEquipValue(), "Back", null, EquipPopup.Type.Owner);
				break;
			case "Open_strengthen_win":
				EquipPromotePopup.Show(EquipPromoteType.Strengthen, (data as CopyEquipValue).GetEquipValue(), null, null, System.Convert.ToInt32(0));
				break;
			case "Open_succinct_win":
				XmlOpenConditions xml = XmlModel.Get<XmlOpenConditions>("EquipSuccinct");
				// The level check applies only when the EquipSuccinct condition exists. Past it,
				// items with forge_able 0 get a message instead of the popup. Here data is an
				// EquipValue, because OnShowSuccinct passes the model's EquipData.
				if (null != xml && GlobalModel.GetUser().level < xml.open_point)
				{
                    LabelAlert.Show(xml.name + xml.point_out);
                    
				} else {
					if (XmlModel.Get<XmlItemArm> ((data as EquipValue).item_id).forge_able != 0) {
						EquipPromotePopup.Show(EquipPromoteType.Succinct, data as EquipValue, null, null, System.Convert.ToInt32(0));
					} else {
						LabelAlert.Show ("4星以下的裝備不能精煉！");
					}
					break;
				}
				break;
			case "Frag_composite":
				// The fragment is kept in mFragData while the model combines it by etid.
				mFragData = data as CopyEquipFragmentValue;
				mModel.DoFragmentCombine((data as CopyEquipFragmentValue).etid);
				break;
			case "Show_dress_item":
				DressPopup.Show((data as CopyEquipDressValue).GetEquipDressValue(), 8, null);
				break;
			}
		}

		/// <summary>
		/// Copies an updated item into every list entry with the same etid and redraws that entry.
		/// If the model marks the screen as opened from formation, the flag is cleared and
		/// Formation is shown.
		/// </summary>
		private void OnSucc(object obj)
		{
			for (int i = 0; i < mEquipListContent.DataProvider.Count; i++) {
				if ((obj as EquipValue).etid == (mEquipListContent.DataProvider[i] as CopyEquipValue).etid) {
					(mEquipListContent.DataProvider[i] as CopyEquipValue).copy(obj);
					mEquipListContent.DataProvider.UpdateItem(mEquipListContent.DataProvider[i]);
				}
			}
			if (mModel.isShowFromFormation) {
				mModel.isShowFromFormation = false;
				ModuleManager.Show("Formation");
			}
		}

		private void OnShowStrengthenWin(string type, object obj)
		{
			// Maps the popup's action name to a promote type; any other name does nothing.
			if (type == "EquipStrengthen") {
                EquipPromotePopup.Show(EquipPromoteType.Strengthen, obj, null, null, Convert.ToInt32(0));
			} else if (type == "EquipForce") {
                EquipPromotePopup.Show(EquipPromoteType.Succinct, obj, null, null, Convert.ToInt32(0));
			}
		}

		private void OnShowExpansionBtn()
		{
			if (mTabEquip.value)
			{
				// The expand button is hidden once the current limit reaches the expandable
				// maximum; the fragment tab never shows it.
				if (GlobalModel.GetUser().max_equip >= GlobalModel.GetUser().max_equip_expand){
					mExpansionBtn.gameObject.SetActive(false);
					} 
				else {
					mExpansionBtn.gameObject.SetActive(true);
					} 
			} else if (mTabEquipChip.value) {
				mExpansionBtn.gameObject.SetActive(false);
			} else if (mTabFashion.value) {
				if (GlobalModel.GetUser().max_dress >= GlobalModel.GetUser().max_dress_expand){
					mExpansionBtn.gameObject.SetActive(false);
				} else {
					mExpansionBtn.gameObject.SetActive(true);
				} 
			}
		}
		
		private void OnSetList(object data)
		{
			ItemModelValue itemSource = data as ItemModelValue;
			mData = itemSource;
			mEquipListContent.DataProvider = itemSource.item;
			mEquipListContent.InvalidAnimateNow(1);
			// Shows used/max from the list data; for example, 37 items with a max of 50 reads
			// 37/50.
			mNumLabel.text = "攜帶數:[00CC00]" + itemSource.item.Count + "/" + itemSource.max;
			OnShowExpansionBtn();
            // On the collection tab, mSelectDressData becomes the first dress with hpos above 0,
            // or stays null. The scan stops at the first entry that is not a dress copy.
            if (this.mTabFashion.value)
            {
                this.mSelectDressData = null;
                foreach (object obj in this.mEquipListContent.DataProvider)
                {
                    CopyEquipDressValue copyEquipDressValue = obj as CopyEquipDressValue;
                    if (copyEquipDressValue == null)
                    {
                        break;
                    }
                    if (copyEquipDressValue.hpos > 0)
                    {
                        this.mSelectDressData = (obj as CopyEquipDressValue);
                    }
                    if (this.mSelectDressData != null)
                    {
                        break;
                    }
                }
            }
        }

		private void OnExpansion()
		{
			AudioManager.PlayButtonSound();
			// Each tab reads its XmlBagAdd row (1 for equipment, 2 for fragments, 5 for
			// collection). Expand entries are "size,cost" strings; the entry whose size equals the
			// current limit plus each gives the price. For example, with limit 50 and each 5,
			// entry "55,100" asks 100 to add 5, and confirming (detail 1) calls OnExpansionYes.
			string type = string.Empty;
			var user = GlobalModel.GetUser();
			if(mTabEquip.value)
			{
				type = mTabEquip.GetComponentInChildren<UILabel>().text;
				var xml = XmlModel.Get<XmlBagAdd>(1);

				if( user.max_equip >= xml.max )
				{
					LabelAlert.Show("攜帶數量已達上限，無法繼續購買");
					return;
				}
				for( int i = 0; i < xml.expand.Length; i++ )
				{
					if( xml.expand[i] == string.Empty )
					{
						continue;
					}
					var char1 = new char[]{','};
					var split = xml.expand[i].Split(char1);
					if( int.Parse(split[0]) == user.max_equip + xml.each )
					{
						Alert.Show("購買" + xml.each + "個" + type + "背包攜帶數量\n需要花費" +  int.Parse(split[1]) + "元寶" , string.Empty, 3, null, (detail) =>
						{ 
							if(detail == 1)
							{ 
								OnExpansionYes(); 
							} 
						});
					}
				}
			}
			else if(mTabEquipChip.value)
			{
				type = mTabEquipChip.GetComponentInChildren<UILabel>().text;
				var xml = XmlModel.Get<XmlBagAdd>(2);

				if ( user.max_equip_fragment >= xml.max)
				{
					LabelAlert.Show("攜帶數量已達上限，無法繼續購買");
					return;
				}
				
				for( int i = 0; i < xml.expand.Length; i++ )
				{
					if( xml.expand[i] == string.Empty )
					{
						continue;
					}
					var char1 = new char[]{','};
					var split = xml.expand[i].Split(char1);
					if( int.Parse( split[0] )== user.max_equip_fragment + xml.each )
					{
						Alert.Show("購買" + xml.each + "個" + type + "背包攜帶數量\n需要花費" +  int.Parse(split[1]) + "元寶" , string.Empty, 3, null, (detail) =>
						{ 
							if(detail == 1)
							{ 
								OnExpansionYes(); 
							} 
						});
					}
				}
				
			}
			else if(mTabFashion.value)
			{
				type = mTabFashion.GetComponentInChildren<UILabel>().text;
				var xml = XmlModel.Get<XmlBagAdd>(5);
				if ( user.max_dress >= xml.max )
				{
					LabelAlert.Show("攜帶數量已達上限，無法繼續購買");
					return;
				}

				for( int i = 0; i < xml.expand.Length; i++ )
				{
					if( xml.expand[i] == string.Empty )
					{
						continue;
					}
					var char1 = new char[]{','};
					var split = xml.expand[i].Split(char1);
					if( int.Parse(split[0]) == user.max_dress + xml.each )
					{
						Alert.Show("購買" + xml.each + "個" + type + "背包攜帶數量\n需要花費" +  int.Parse(split[1]) + "元寶" , string.Empty, 3, null, (detail) =>
						{ 
							if(detail == 1)
							{ 
								OnExpansionYes(); 
							} 
						});
					}
				}
			}
		}

		private void OnSell()
		{
			AudioManager.PlayButtonSound();
			// Hands the current list to the sell window and hides the menu, list and count.
			// OnCloseSellWin shows them again and rebuilds the label from mData.
			mSellItemWin.Data = (mData as ItemModelValue).item;
			mSellItemWin.gameObject.SetActive(true);
            mMenu.SetActive(false);
            mEquipListContent.gameObject.SetActive(false);
			mPlaidNumPanel.gameObject.SetActive(false);
		}

		private void OnExpansionYes()
		{
			// The bag type sent is mBagFlag, as last set by a tab change.
			mModel.DoExpansionBag(mBagFlag);
		}

		private void OnBuyBagSucc(object data)
		{
			// Only the limit changes here, so the item count still comes from mData while the new
			// maximum is read from the user.
			ItemModelValue itemSource = mData as ItemModelValue;
			if (mTabEquip.value )
			{
				mNumLabel.text = "攜帶數:[00CC00]" + itemSource.item.Count + "/" + GlobalModel.GetUser().max_equip;
			}
			else if (mTabEquipChip.value )
			{
				mNumLabel.text = "攜帶數:[00CC00]" + itemSource.item.Count + "/" + GlobalModel.GetUser().max_equip_fragment;
			}
			else if (mTabFashion.value)
			{
				mNumLabel.text = "攜帶數:[00CC00]" + itemSource.item.Count + "/" + GlobalModel.GetUser().max_dress;
			}
			OnShowExpansionBtn();
		}

		private void OnCloseSellWin(object data)
		{
			mMenu.gameObject.SetActive(true);
			mEquipListContent.gameObject.SetActive(true);
			mPlaidNumPanel.gameObject.SetActive(true);
			ItemModelValue itemSource = mData as ItemModelValue;
			mNumLabel.text = "攜帶數:[00CC00]" + itemSource.item.Count + "/" + itemSource.max;
		}

		private void OnShowSuccinct(object data)
		{
			// Reuses the list-event path so the same level and forge_able checks apply.
			OnTriggerEvent("Open_succinct_win", data as object);
		}
	}
}
