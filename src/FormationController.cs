/*
 * Runs the formation screen: it turns clicks from the lineup view into selections, popups and
 * model requests, and turns model success notifications back into view refreshes. Each click
 * handler first records the target slot in mSelectedType, selectedHPos and mSelectedMinorType. It
 * then opens a detail popup for an occupied slot or the backup list (OnShowBackup) for an empty
 * one. Backup picks reach OnOpeateBackup, which sends Do* requests to the models using that
 * recorded slot. The models' notifications refresh the lineup and hide the backup list through
 * OnShowLineup. Observers added in Start must be removed with the same delegates in OnDestroy.
 */
using Mu3.Foundation;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FormationController : Controller
{
	/// <summary>
	/// Start assigns callbacks on both controllers without null checks, so both fields must be set
	/// before Start runs.
	/// </summary>
	public FormationLineupController lineupController;
	public FormationBackupController backupController;

	FormationModel mFormationModel;
	BagModel mBagModel;
	HeroModel mHeroModel;

    /// <summary>
    /// Together with selectedHPos this is the current target slot, which OnShowBackup and
    /// OnOpeateBackup read. The click handlers must set it before either of those runs.
    /// </summary>
    FormationBackupType mSelectedType;   //类型
    /// <summary>
    /// For equipment and treasure cells this is the number parsed from the cell's name. For genuine
    /// items it is the item's hpos.
    /// </summary>
    int mSelectedMinorType;              //位置
	/// <summary>
	/// Static, so the value survives across controller instances and can be read without a
	/// reference to one.
	/// </summary>
	public static int selectedHPos;
	/// <summary>
	/// Kept when the genuine alert opens, so that the "yes" branch of OnChange can pass it on after
	/// the alert closes.
	/// </summary>
	private GenuineValue mSelectedGenuine;
    private GlobalModel mGlobalModel;

    UIScriptBehaviour mFormationIntensifyMasterPanel;

	/// <summary>
	/// Set to true only when the hero popup comes from the partner view. In that case relive and
	/// strengthen close that view first, and Handler refreshes partner attributes.
	/// </summary>
	bool mIsStrengthenPartner = false;

	#region Event

	/// <summary>
	/// The bag and hero models each have their own "StrengthenSucceed" notification and handler, so
	/// the shared name does not cross-wire them.
	/// </summary>
	protected override void Start()
    {
        mFormationModel = ModelManager.GetModel<FormationModel>();
        mFormationModel.AddObserver("LineupHeroSucceed", OnLineupHeroSucceed);
        mFormationModel.AddObserver("SetupItemSucceed", OnSetupItemSucceed);
        mFormationModel.AddObserver("lineupPartnerSucceed", OnLineupPartnerSucceed);
		mFormationModel.AddObserver("SetupGenuineSucceed", OnSetupGenuineSucceed);
		mFormationModel.AddObserver("UpdateSeletedHero", OnUpdateSelecetedHero);
		mFormationModel.AddObserver("ShowIntensifyMasterLevelUp", OnShowIntensifyMasterLevelUp);

        mBagModel = ModelManager.GetModel<BagModel>();
        mBagModel.AddObserver("StrengthenSucceed", OnStrengthenTreasureSucceed);
        mBagModel.AddObserver("RefineSucceed", OnRefineTreasureSucceed);

		mHeroModel = ModelManager.GetModel<HeroModel>();
		mHeroModel.AddObserver("StrengthenSucceed", OnStrengthenHeroSucceed);
		mHeroModel.AddObserver("ReliveSucceed", OnReliveHeroSucceed);

        // No observer is added here. This model is only queried for heroes and for equipment and
        // treasure counts by position.
        mGlobalModel = ModelManager.GetModel<GlobalModel>();

		lineupController.onClickBody = OnClickBody;
		lineupController.onClickCell = OnClickCell;
		lineupController.onClickPartnerHead = OnClickPartnerHead;
		lineupController.onClickHeroGenuine = OnClickHeroGenuine;
		lineupController.onClickIntensifyMaster = OnClickIntensifyMaster;

		lineupController.OnPartnerEventType = OnPartnerEventType;
		lineupController.OnClickOtherBody = OnClickOtherBody;
		lineupController.onClickChange = OnClickChange;

		// Every pick made in the backup list comes back through OnOpeateBackup.
		backupController.Handler = OnOpeateBackup;

		// 强化大师相关
		if(mFormationIntensifyMasterPanel == null)
		{
			GameObject prefab = LoadAtModule("FormationIntensifyMasterPanel", "Formation");
			GameObject go = NGUITools.AddChild(this.gameObject, prefab);
			go.SetActive(false);
			// The panel is anchored near the bottom edge. With RealHeight 1280, wide screens put
			// it at y = -640 + 70 = -570, and others at -620.
			if (Config.Aspect > 0.7f)
			{
				go.transform.localPosition = new Vector3(0f, -Config.RealHeight / 2f + 70f, 0f);
			}
			else
			{
				go.transform.localPosition = new Vector3(0f, -Config.RealHeight / 2f + 20f, 0f);
			}
			mFormationIntensifyMasterPanel = ScriptManager.AddScript(go, "UIFormationIntensifyMasterPanel");
			// The panel's triggers go to UpdateHeroEquip, which refreshes cells and may update the
			// panel again.
			mFormationIntensifyMasterPanel.onTrigger = OnIntensifyMasterTrigger;
			mFormationIntensifyMasterPanel.Call("InitEvent");
		}

		SubUserInfoController.Show(this.gameObject.transform, 60, -32, SubUserInfoType.Normal, 0, 0, 0);

		// The base Start runs last, after every observer and callback is in place.
		base.Start();
    }

    /// <summary>
    /// The null checks cover destruction before Start has run, when the model fields are still
    /// unset.
    /// </summary>
    protected override void OnDestroy()
    {
        if (mFormationModel != null)
        {
            mFormationModel.RemoveObserver("LineupHeroSucceed", OnLineupHeroSucceed);
            mFormationModel.RemoveObserver("SetupItemSucceed", OnSetupItemSucceed);
            mFormationModel.RemoveObserver("lineupPartnerSucceed", OnLineupPartnerSucceed);
			mFormationModel.RemoveObserver("SetupGenuineSucceed", OnSetupGenuineSucceed);
			mFormationModel.RemoveObserver("UpdateSeletedHero", OnUpdateSelecetedHero);
			mFormationModel.RemoveObserver("ShowIntensifyMasterLevelUp", OnShowIntensifyMasterLevelUp);
		}

        if (mBagModel != null)
        {
            mBagModel.RemoveObserver("StrengthenSucceed", OnStrengthenTreasureSucceed);
            mBagModel.RemoveObserver("RefineSucceed", OnRefineTreasureSucceed);
        }

		if (mHeroModel != null)
		{
			mHeroModel.RemoveObserver("StrengthenSucceed", OnStrengthenHeroSucceed);
			mHeroModel.RemoveObserver("ReliveSucceed", OnReliveHeroSucceed);
		}

    }
	#endregion

	#region MVC Event

	/// <summary>
	/// The trigger type is ignored, and every trigger leads to the same refresh.
	/// </summary>
	private void OnIntensifyMasterTrigger(string type, object data)
	{
		UpdateHeroEquip(data);
	}

	/// <summary>
	/// Once a hero is placed, this refreshes cells, attributes and the toggle, hides the backup
	/// list, updates the others-view popup and red dots, then announces unions the hero activates.
	/// </summary>
	private void OnLineupHeroSucceed(object data)
    {
		lineupController.UpdateEquipCellRender();
		lineupController.UpdateTreasureCellRender();
		lineupController.UpdateAttribute();
		lineupController.OnChangeToggle();
		OnShowLineup();
		FormationOthersViewPopup.UpdateHero(mFormationModel.selectHero);
		mFormationModel.UpdateLineUpHeroRedDot();
		ShowUnionActive(mFormationModel.selectHero.hero);
	}

	/// <summary>
	/// Builds one green "啟用-" line per active union key, each name taken from the union table. For
	/// two keys the result is line A, newline, line B. Only the dictionary keys are used and the
	/// bool values are ignored. With a null hero or no unions, no popup is shown.
	/// </summary>
	private void ShowUnionActive(HeroValue hero)
	{
		string msg = string.Empty;
		if (hero != null)
		{
			Dictionary<int, bool> activeUnions = HeroHelper.GetActiveUnion(hero);
			if (activeUnions.Count > 0)
			{
				foreach (var item in activeUnions.Keys)
				{
					XmlUnion union = XmlModel.Get<XmlUnion>(item);
					// The newline goes only between entries, never before the first one.
					if (msg != string.Empty)
					{
						msg += "\n";
					}
					msg += ColorConfig.GreenString + "啟用-" + union.name;
				}
			}
		}
		if (msg != string.Empty)
		{
			LabelPopup.Show(msg);
		}
	}

    private void OnLineupPartnerSucceed(object data)
    {
		// Unboxing cast, so data has to be a boxed int position.
		int hpos = (int)data;
		// Positions above 6 are the ones OnClickPartnerHead maps to partner table rows through
		// hpos - 6. Only for those is the union message shown here.
		if (hpos > 6)
		{
			HeroValue hero = mGlobalModel.GetHeroByHPos(hpos);
			if (hero != null)
			{
				ShowUnionActive(hero);
			}
		}
		OnShowLineup();
        lineupController.UpdatePartnerHead();
		lineupController.UpdatePartnerUnion();
        FormationOthersViewPopup.UpdateHero(mFormationModel.selectHero);
    }

    private void OnSetupItemSucceed(object data)
    {
		// A false payload does nothing, so the backup list stays open.
		if((bool)data)
		{
			mFormationModel.isNeedShowIntensifyAttribute = true;
			// Data must be set before Call("UpdateItems") so that the panel reads the current
			// hero's position.
			mFormationIntensifyMasterPanel.Data = mFormationModel.selectHero.hpos;
			mFormationIntensifyMasterPanel.Call("UpdateItems");
			lineupController.UpdateAttribute();
			mFormationModel.UpdateLineUpHeroRedDot();
			lineupController.OnChangeToggle();
			OnShowLineup();
		}
    }


	private void OnSetupGenuineSucceed(object data)
	{
		lineupController.UpdateAttribute();
		OnShowLineup();
	}

    private void OnStrengthenTreasureSucceed(object data)
    {
		lineupController.UpdateAttribute();
        EquipPromotePopup.Update(data);
		mFormationModel.UpdateLineUpHeroRedDot();
	}

    private void OnRefineTreasureSucceed(object data)
    {
		lineupController.UpdateAttribute();
        TreasureValue npcvaluetemp = data as TreasureValue;
		// Attributes refresh at once, but the success popup and the promote-popup update wait for
		// the effect's callback.
		TreasureRefineSuccPopup.ShowEffect(
			() =>{
				TreasureRefineSuccPopup.Show(npcvaluetemp);
				EquipPromotePopup.Update(npcvaluetemp);
			}
		);
    }

	private void OnReliveHeroSucceed(object data)
	{
		lineupController.UpdateAttribute();
		mFormationModel.UpdateLineUpHeroRedDot();
		HeroValue heroValue = data as HeroValue;
		HeroReliveSuccPopup.ShowEffect(
			() =>
			{
				HeroReliveSuccPopup.Show(heroValue, "Hero");
				HeroRelivePopup.Reset(heroValue);
			}
		);
	}

	private void OnUpdateSelecetedHero(object data)
	{
		// A hero change clears the intensify context. Value 3 matches neither 1 nor 2, so neither
		// count check in UpdateHeroEquip or OnShowIntensifyMasterLevelUp applies until an equip or
		// treasure action sets it again.
		mFormationModel.isNeedShowIntensifyAttribute = false;
		mFormationModel.intensifyType = 3;
		if (mFormationIntensifyMasterPanel != null)
		{
			mFormationIntensifyMasterPanel.Data = mFormationModel.selectHero.hpos;
			mFormationIntensifyMasterPanel.Call("UpdateItems");
		}
	}

	private void OnStrengthenHeroSucceed(object data)
	{
		// The payload is an ASObject carrying an int "type", which picks the effect, and a "hero",
		// which is reset after the effect.
		ASObject args = data as ASObject;
		lineupController.UpdateAttribute();
		HeroStrengthenPopup.ShowEffect((int)args["type"],
			() =>
			{
				HeroStrengthenPopup.Reset(args["hero"] as HeroValue);
			}
		);
	}
	#endregion


	#region Event Handler

	//阵型点击
	private void OnClickBody(GameObject go)
	{
		// If the slot's hero is the user's own hero, the popup offers only "Back", so that hero
		// cannot be replaced. An empty slot skips the popup and opens the backup list.
		UIFormationBodyRenderer render = go.GetComponent<UIFormationBodyRenderer>();
		FormationItemValue item = render.Data as FormationItemValue;
		mSelectedType = FormationBackupType.Hero;
		selectedHPos = item.hpos;
		if (item.hero != null)
		{
			string dialog = (item.hero.hero_id == GlobalModel.GetUser().hero_id) ? "Back" : "Replace";
			mIsStrengthenPartner = false;
			HeroPopup.Show(item.hero, dialog, OnOperateLineupHero);
		}
		else
		{
			OnShowBackup();
		}
    }

	private void OnClickPartnerHead(string type, object data)
	{
		FormationItemValue item = data as FormationItemValue;
		if (type == "BUY_PARTNER_POS")
		{
			// Partner table rows are keyed by hpos - 6, so position 7 reads row 1. The third
			// comma-separated field of spend is shown as the cost, so spend needs at least three
			// fields.
			XmlLittleFriend xmllittlefriend = XmlModel.Get<XmlLittleFriend>(item.hpos - 6);
			string[] spendform = xmllittlefriend.spend.Split(',');

			string content = "是否花費元寶 {daoju_05}" + spendform[2] + "\n提前開啟額外小夥伴格位";
			BuyConfirmPopup.Show(item, content, OnBuyHandler);
		}
		else if (type == "ClickHead")
		{
			// A locked partner slot ignores the click and leaves the previous selection untouched.
			if (item.isLock)
			{
				return;
			}
			mSelectedType = FormationBackupType.Parner;
			selectedHPos = item.hpos;
			if (item.hero != null)
			{
				string dialog = "Replace|Setdown";
				mIsStrengthenPartner = false;
				HeroPopup.Show(item.hero, dialog, OnOperateLineupHero);
			}
			else
			{
				OnShowBackup();
			}
		}
	}

	/// <summary>
	/// BuyConfirmPopup hands back the same item it was shown with.
	/// </summary>
	private void OnBuyHandler(object data)
	{
		FormationItemValue item = data as FormationItemValue;
		mFormationModel.DoBuyPartnerPos(item.hpos);
	}

	private void OnPartnerEventType(string type, object data)
	{
		if (type == "ON_CLOSE_PARTNER")
		{
			// The false argument passed here contrasts with the true passed by the relive and
			// strengthen branches of OnOperateLineupHero.
			lineupController.OnClickOutPantner(false);
		}
		else if (type == "SHOW_HERO_FROM_PARTNER")
		{
			HeroValue value = data as HeroValue;
			string dialog = "Back|Strengthen|Relive";
			// Marks the partner context so that the later relive or strengthen steps refresh
			// partner attributes.
			mIsStrengthenPartner = true;
			HeroPopup.Show(value, dialog, OnOperateLineupHero);
		}
	}

	//强化大师点击
    private void OnClickIntensifyMaster(GameObject go)
    {
		AudioManager.PlayButtonSound();
        // The panel opens only when the hero has exactly four equipment pieces. With three, it
        // shows the alert instead.
        if (mGlobalModel.GetEquipsByHPos(mFormationModel.selectHero.hpos).Count == 4)
        {
			mFormationModel.isNeedShowIntensifyAttribute = false;
            mFormationIntensifyMasterPanel.Call("Show");
			mFormationIntensifyMasterPanel.Data = mFormationModel.selectHero.hpos;
        }
        else
        {
            LabelAlert.Show("穿戴滿四件裝備即可開啟強化大師!");
        }
    }

	//天命
    private void OnClickHeroGenuine(GameObject go)
    {
        if (mFormationModel.selectHero.hero == null)
        {
            LabelAlert.Show("請先上陣英雄");
            return;
        }
		UIFormationGenuineItemRenderer render = go.GetComponent<UIFormationGenuineItemRenderer>();
		FormationGenuineItemValue item = render.Data as FormationGenuineItemValue;
		// The selection fields are overwritten before the lock check, so clicking a locked item
		// still changes the recorded slot.
		selectedHPos = mFormationModel.selectHero.hpos;
		mSelectedType = FormationBackupType.Genuine;
		mSelectedMinorType = item.hpos;
		if (item.isLock)
        {
			return;
        }

		if (item.genuine != null)
        {
			mSelectedGenuine = item.genuine;
			// OnChange handles the alert's result: "yes" opens genuine strengthening, "no" opens
			// the backup list and "more1" removes the genuine.
			GenuineAlert.Show(item.genuine, OnChange, "升級", "更換", true, "卸下");
        }
        else
        {
            OnShowBackup();
        }
    }

	private void OnChange(string type, object data)
	{
		if (type == "yes")
		{
			GenuineStrengController.Show(mSelectedGenuine, OnCloseGenuineStreng, 1);
		}
		if (type == "no")
		{
			OnShowBackup();
		}
		if (type == "more1")
		{
			GenuineValue value = data as GenuineValue;
			// Removal uses the etid from the callback's data, together with the position and slot
			// recorded on the click.
			mFormationModel.DoSetdownGenuine(selectedHPos, value.etid, mSelectedMinorType);
		}
	}

	private void OnCloseGenuineStreng(uint flags)
	{
		// When genuine strengthening closes, the Formation module is shown again. The flags are
		// ignored.
		ModuleManager.Show("Formation");
	}

	private void UpdateGenuine(uint e)
	{
		if(e == 1)
		{
			lineupController.UpdateGenuineCellRender();
			HeroHelper.InvalidateAttributeCache(mFormationModel.selectHero.hero.htid);
			lineupController.UpdateAttribute();
		}
	}

	//装备|宝物点击
	private void OnClickCell(GameObject go)
	{
		if (mFormationModel.selectHero.hero == null)
		{
			LabelAlert.Show("請先上陣英雄");
			return;
		}

		UIFormationBaseCellRenderer render = go.GetComponent<UIFormationBaseCellRenderer>();
		selectedHPos = mFormationModel.selectHero.hpos;
		// The slot number comes from the GameObject name with "Equip" removed, so "Equip3" gives
		// 3. This applies to treasure cells as well. A name that is not "Equip" plus an integer
		// makes int.Parse throw FormatException.
		mSelectedMinorType = int.Parse(render.name.Replace("Equip", string.Empty));
		if (render is UIFormationEquipCellRenderer)
		{
			mSelectedType = FormationBackupType.Equip;

			EquipValue equip = render.Data as EquipValue;
			if (equip != null)
			{
				EquipPopup.Show(equip, "Replace|Setdown|Strengthen|Forge", OnOperateLineupEquip, EquipPopup.Type.Owner);
			}
			else
			{
				OnShowBackup();
			}
		}
		else if (render is UIFormationTreasureCellRenderer)
		{
			mSelectedType = FormationBackupType.Treasure;

			TreasureValue treasure = render.Data as TreasureValue;
			if (treasure != null)
			{
				TreasurePopup.Show(treasure, "Replace|Setdown|Strengthen|Refine", OnOperateLineupTreasure);
			}
			else
			{
				OnShowBackup();
			}
		}
	}

	private void OnOperateLineupEquip(string type, object data)
	{
		EquipValue value = data as EquipValue;
		if (type == "EquipReplace")
		{
			// intensifyType 1 marks the equipment context, so UpdateHeroEquip later requires four
			// equipment pieces before it updates the master panel.
			mFormationModel.intensifyType = 1;
			OnShowBackup();
		}
		else if (type == "EquipSetdown")
		{
			mFormationModel.DoSetdownItem(selectedHPos,value.etid,mSelectedMinorType);
		}
		else if (type == "EquipStrengthen")
		{
			mFormationModel.intensifyType = 1;
			// The toggle is hidden while the promote popup is open. The callback restores it and
			// refreshes cells only if Formation is still the current module.
			lineupController.hideToggle(false);
			EquipPromotePopup.Show(EquipPromoteType.Strengthen, value, null, (a) =>
			{
				if (ModuleManager.Current != null && ModuleManager.Current.name.Equals("Formation"))
				{
					lineupController.UpdateEquipCellRender();
					lineupController.UpdateTreasureCellRender();
					lineupController.UpdateAttribute();
					lineupController.hideToggle(true);
				}
			});
		}
		else if (type == "EquipForce")
		{
			lineupController.hideToggle(false);
			EquipPromotePopup.Show(EquipPromoteType.Succinct, value, null, (a) =>
			{
				if (ModuleManager.Current != null && ModuleManager.Current.name.Equals("Formation"))
				{
					lineupController.UpdateEquipCellRender();
					lineupController.UpdateTreasureCellRender();
					lineupController.UpdateAttribute();
					lineupController.hideToggle(true);
				}
			});
		}
	}

	//寶物
	private void OnOperateLineupTreasure(string type, object data)
	{
		TreasureValue treasure = data as TreasureValue;
		if (type == "TreasureReplace")
		{
			// intensifyType 2 marks the treasure context, whose master-panel update needs two
			// treasures on the hero.
			mFormationModel.intensifyType = 2;
			OnShowBackup();
		}
		else if (type == "TreasureSetdown")
		{
			mFormationModel.intensifyType = 2;
			mFormationModel.DoSetdownItem(selectedHPos,treasure.etid,mSelectedMinorType);
		}
		else if (type == "TreasureStrengthen")
		{
			XmlItemTreasure xmlTreasure = XmlModel.Get<XmlItemTreasure>(treasure.item_id);
			// If the treasure's level has reached level_max in its table row, an alert is shown
			// and no popup opens.
			if (treasure.level >= xmlTreasure.level_max)
			{
				LabelAlert.Show("該寶物強化已達上限");
				return;
			}
			mFormationModel.intensifyType = 2;
			lineupController.hideToggle(false);
			EquipPromotePopup.Show(EquipPromoteType.TreasureStrengthen, treasure, null, (a)=>
			{
				if (ModuleManager.Current != null && ModuleManager.Current.name.Equals("Formation"))
				{
					lineupController.UpdateEquipCellRender();
					lineupController.UpdateTreasureCellRender();
					lineupController.hideToggle(true);
				}
			});
		}		
		else if (type == "TreasureRefine")
		{
			XmlItemTreasure xmlTreasure = XmlModel.Get<XmlItemTreasure>(treasure.item_id);
			// A refine_able value of 1, or refine already at refine_limitlv, stops with an alert
			// before the popup opens.
			if (xmlTreasure.refine_able == 1)
			{
				LabelAlert.Show("該寶物不能進行精煉");
				return;
			}
			if (treasure.refine >= xmlTreasure.refine_limitlv)
			{
				LabelAlert.Show("該寶物精煉已達上限");
				return;
			}
			lineupController.hideToggle(false);
			EquipPromotePopup.Show(EquipPromoteType.TreasureRefine, treasure, null, (a)=>
			{
				if (ModuleManager.Current != null && ModuleManager.Current.name.Equals("Formation"))
				{
					lineupController.UpdateEquipCellRender();
					lineupController.UpdateTreasureCellRender();
					lineupController.hideToggle(true);
				}
			});
		}
	}
	private void OnStrengthenTreasure(object sender, object data)
    {
        TreasureValue aimValue = sender as TreasureValue;
        ArrayList updateTempData = data as ArrayList;
        string materialValues = (updateTempData[0] as TreasureValue).etid.ToString();
        for (int j = 1; j < updateTempData.Count; j++)
        {
            materialValues += ",";
            materialValues += (updateTempData[j] as TreasureValue).etid;
        }
       
        mBagModel.DoStrengthen(aimValue.etid, materialValues);
    }

    private void OnRefineTreasure(object data)
    {
		TreasureValue aimValue = data as TreasureValue;
        mBagModel.DoRefine(aimValue.etid);
    }

    //英雄
    private void OnOperateLineupHero(string type, object data)
    {
        // Replace reuses the slot recorded by the click that opened the popup.
        if (type == "HeroReplace")
        {
			OnShowBackup();
        }
		else if (type == "HeroRelive")
		{
			// In the partner context the partner view is closed with true before the promote popup
			// opens. Handler refreshes partner attributes when the popup calls back.
			if (mIsStrengthenPartner)
			{
				lineupController.OnClickOutPantner(true);
			}
			HeroPromotePopup.Show(FormationPromoteType.Relive, data as HeroValue, transform, Handler);
		}
		else if (type == "HeroStrengthen")
		{
			if (mIsStrengthenPartner)
			{
				lineupController.OnClickOutPantner(true);
			}
			HeroPromotePopup.Show(FormationPromoteType.Strengthen, data as HeroValue, transform, Handler);
		}
        else if (type == "HeroSetdown")
        {
            // Removes the hero at the recorded position, identified by the popup's hero htid.
            mFormationModel.DoLineDownParner(selectedHPos, (data as HeroValue).htid);
        }
    }
	/// <summary>
	/// Callback for HeroPromotePopup. Its arguments are ignored, and the refresh happens only in
	/// the partner context.
	/// </summary>
	void Handler(string name,object data)
	{
		if (mIsStrengthenPartner)
		{
			lineupController.UpdatePartnerAttribute();
		}
	}
    private void OnReliveHero(object data)
    {
		if (data == null)
		{
			if (mIsStrengthenPartner)
			{
				lineupController.UpdatePartnerAttribute();
			}
			return;
		}
		HeroValue value = data as HeroValue;
        mHeroModel.DoRelive(value.htid);
    }

    private void OnStrengthenHero(string type, object sender, object data)
    {
		if (type == "DoHeroStrengthen")
		{
			HeroValue aim = sender as HeroValue;
			ArrayList materials = data as ArrayList;
			string materialValues = (materials[0] as HeroValue).htid.ToString();
			for (int j = 1; j < materials.Count; j++)
			{
				materialValues += ",";
				materialValues += (materials[j] as HeroValue).htid;
			}
			mHeroModel.DoStrengthen(aim.htid, materialValues);
		}
		else if (type == "DoHeroStrengthenSoul")
		{
			HeroValue hero = sender as HeroValue;
			int opType = (int)data;
			mHeroModel.DoSoulStrengthen(hero.htid, 1, opType);
		}
		else if (type == "DoHeroStrengthenSoulFive")
		{
			HeroValue hero = sender as HeroValue;
			mHeroModel.DoSoulStrengthen(hero.htid, 5);
		}
		else if (type == "CloseHeroStrengthen")
		{
			if (mIsStrengthenPartner)
			{
				lineupController.UpdatePartnerAttribute();
			}
		}
    }

    //背包
    private void OnOpeateBackup(string type, object data)
    {
        // These checks are independent ifs, not else-ifs. Each type string matches one branch, and
        // every setup or setdown uses the slot recorded before the backup list opened.
        if (type == "LineupHero")
        {
            HeroValue value = data as HeroValue;
            mFormationModel.DoLineupHero(selectedHPos,value.htid);
        }
        if (type == "CheckHero")
        {
            HeroValue value = data as HeroValue;
            HeroPopup.Show(value, "Back");
        }
        if (type == "SetupEquip")
        {
            EquipValue value = data as EquipValue;
			// The intensify context is set before the request, so that the resulting notifications
			// check equipment counts (1) or treasure counts (2).
			mFormationModel.intensifyType = 1;
            mFormationModel.DoSetupItem(selectedHPos, value.etid, mSelectedMinorType);
        }
        if (type == "SetupTreasure")
        {
            TreasureValue value = data as TreasureValue;
			mFormationModel.intensifyType = 2;
            mFormationModel.DoSetupItem(selectedHPos,value.etid, mSelectedMinorType);
        }
		if (type == "SetupGenuine")
		{
			GenuineValue value = data as GenuineValue;
			mFormationModel.DoSetupGenuine(selectedHPos, value.etid, mSelectedMinorType);
		}
		if (type == "SetdownGenuine")
		{
			GenuineValue value = data as GenuineValue;
			mFormationModel.DoSetdownGenuine(selectedHPos, value.etid, mSelectedMinorType);
		}
        if (type == "updateBackupGenuine")
        {
            // Re-sends the current selection and then refreshes the list contents.
            backupController.ChangeType(mSelectedType, selectedHPos, mSelectedMinorType);
            backupController.UpdateChange();
        }
        if (type == "Show_equip_item")
        {
            // The payload is a copy value, which is converted to an EquipValue for display.
            EquipPopup.Show((data as CopyEquipValue).GetEquipValue(), "Back");
        }
        if (type == "ClickTreasure")
        {
			TreasurePopup.Show(data as TreasureValue, "Strengthen|Refine");
        }
    }

	/// <summary>
	/// Called after each successful change. It resets the partner button, hides the backup list and
	/// refreshes attributes.
	/// </summary>
	public void OnShowLineup()
	{
		backupController.ResetPartnerButtonState();
		backupController.gameObject.SetActive(false);
		lineupController.UpdateAttribute();
	}

	public void OnShowBackup()
	{
		// The type and slot are passed before activation, so the list shows candidates for the
		// recorded slot.
		backupController.ChangeType(mSelectedType, selectedHPos, mSelectedMinorType);
		backupController.gameObject.SetActive(true);
	}

	/// <summary>
	/// Cells and attributes always refresh. The master panel updates only when the current set is
	/// full: in the equipment context (1), fewer than four pieces returns early, and in the
	/// treasure context (2), fewer than two does. With one treasure under context 2, the method
	/// returns after the refresh, while context 3 skips both checks.
	/// </summary>
	private void UpdateHeroEquip(object obj)
	{
		lineupController.UpdateEquipCellRender();
		lineupController.UpdateTreasureCellRender();
		lineupController.UpdateAttribute();
		if (mFormationModel.intensifyType == 1 && mGlobalModel.GetEquipsByHPos(mFormationModel.selectHero.hpos).Count < 4)
		{
			return;
		}
		if (mFormationModel.intensifyType == 2 && mGlobalModel.GetTreasuresByHPos(mFormationModel.selectHero.hpos).Count < 2)
		{
			return;
		}
		if (mFormationIntensifyMasterPanel != null)
		{
			mFormationModel.isNeedShowIntensifyAttribute = true;
			mFormationModel.isAfterOneKeyIntensify = false;
			mFormationIntensifyMasterPanel.Call("UpdateItems");
		}
	}

	/// <summary>
	/// Only a true payload acts. It refreshes the lineup and then applies the same equipment and
	/// treasure count gating as UpdateHeroEquip before updating the panel.
	/// </summary>
	private void OnShowIntensifyMasterLevelUp(object data)
	{
		if((bool)data)
		{
			lineupController.UpdateAttribute();
			OnShowLineup();
			if (mFormationModel.intensifyType == 1 && mGlobalModel.GetEquipsByHPos(mFormationModel.selectHero.hpos).Count < 4)
			{
				return;
			}
			if (mFormationModel.intensifyType == 2 && mGlobalModel.GetTreasuresByHPos(mFormationModel.selectHero.hpos).Count < 2)
			{
				return;
			}
			mFormationModel.isNeedShowIntensifyAttribute = true;
			mFormationIntensifyMasterPanel.Call("UpdateItems");
		}
	}

	private void OnClickOtherBody(string name, object data)
	{
		// "OnClickBody" repeats OnClickBody using the item passed in the data. "OnClickBodyChange"
		// opens the backup list even for an occupied slot, and "OnClickClose" only refreshes
		// attributes.
		if(name == "OnClickBody")
		{
			FormationItemValue item = data as FormationItemValue;
			mSelectedType = FormationBackupType.Hero;
			selectedHPos = item.hpos;
			if (item.hero != null)
			{
				string dialog = (item.hero.hero_id == GlobalModel.GetUser().hero_id) ? "Back" : "Replace";
				mIsStrengthenPartner = false;
				HeroPopup.Show(item.hero, dialog, OnOperateLineupHero);
			}
			else
			{
				OnShowBackup();
			}
		}
		else if (name == "OnClickBodyChange")
		{
			FormationItemValue item = data as FormationItemValue;
			mSelectedType = FormationBackupType.Hero;
			selectedHPos = item.hpos;
			OnShowBackup();
		}
		else if (name == "OnClickClose")
		{
			lineupController.UpdateAttribute();
		}
	}

	private void OnClickChange(string name, object data)
	{
		// The name argument is ignored, and the backup list always opens for the item's position.
		FormationItemValue item = data as FormationItemValue;
		mSelectedType = FormationBackupType.Hero;
		selectedHPos = item.hpos;
		OnShowBackup();
	}
	#endregion
}
