/*
 * Lets the player pick heroes, equipment, treasures or dresses in one of two modes, "Smelt" (up to
 * ten picks) or "Recast" (a single pick), and passes the picks to a callback. Show creates or
 * reuses the single popup and stores the callback, the mode, a starting tab code and a copy of the
 * preselected items. Start then lays out the screen from Config.RealHeight and opens that tab
 * through SetTab. Each tab builder filters the player's items for the mode, ticks rows already in
 * mSelectItems and hands the list to SetData, which also records the tab code in mMajorType. List
 * "Change" events are routed by mMajorType to a Change method that edits mSelectItems and mNum,
 * and OK sends only the picks matching the open tab.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DragonSelectController : Controller {
    UIGrid Tab;

    UIToggle mTabHero;

    UIToggle mTabEquip;

    UIToggle mTabTreasure;

    UIToggle mTabDress;

    UILabel mTitle;

    UIPanel mPnlList;

    UIListContent mListContent;

    ListCollection mListCollection;

    UILabel mLblDesc;

    UILabel mLblNum;

    UIButton mBtnOK;

    GlobalModel mGlobalModel;

    UIButton mBtnClose;

    /// <summary>
    /// Callback that OnClickOK calls with the mode, the tab code and the filtered picks.
    /// </summary>
    DataTypeEventHandler Handler;

    /// <summary>
    /// Mode string. The code acts only on "Smelt" and "Recast"; any other value gives empty tab
    /// lists and a maximum of 0 in the counter label.
    /// </summary>
    string mType;

    /// <summary>
    /// Starting tab code passed to SetTab, using the same codes SetData stores in mMajorType.
    /// </summary>
    int mIndex;

    /// <summary>
    /// Code of the list now shown: 7 heroes, 1 equipment, 3 treasures, 5 dresses. Only SetData sets
    /// it, and OK and list events dispatch on it.
    /// </summary>
    int mMajorType;

    /// <summary>
    /// Picked model objects (HeroValue, CopyEquipValue, TreasureValue or EquipDressValue), matched
    /// to list rows by htid or etid.
    /// </summary>
    ArrayList mSelectItems;

    /// <summary>
    /// Count of picks for the open tab, shown against the mode's maximum. Each tab builder resets
    /// it and recounts it from mSelectItems.
    /// </summary>
    int mNum;

    static DragonSelectController mInstance = null;

    /// <summary>
    /// Start reads mType and mIndex, which Show assigns right after instantiating. Unity calls
    /// Start later, before the first update, so those values are already in place.
    /// </summary>
    protected override void Start() {
        base.Start();
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        Transform bord = UnityHelper.Get<Transform>(this.transform, "Border");
        // The border is anchored 145 units below the top edge of the screen height.
        bord.localPosition = new Vector3(0, ((Config.RealHeight / 2f) 
                        - 145), 0);
        this.mTitle = UnityHelper.GetLabel(bord, "Title");
        this.Tab = UnityHelper.Get<UIGrid>(bord, "Tab");
        this.mTabHero = ToggleTabController.Show(this.Tab.transform, "英雄", 2, 156, 66);
        EventDelegate.Add(this.mTabHero.onChange, new EventDelegate.Callback(this.OnHero));
        this.mTabEquip = ToggleTabController.Show(this.Tab.transform, "裝備", 2, 156, 66);
        EventDelegate.Add(this.mTabEquip.onChange, new EventDelegate.Callback(this.OnEquip));
        this.mTabTreasure = ToggleTabController.Show(this.Tab.transform, "寶物", 2, 156, 66);
        EventDelegate.Add(this.mTabTreasure.onChange, new EventDelegate.Callback(this.OnTreasure));
        this.mTabDress = ToggleTabController.Show(this.Tab.transform, "時裝", 2, 156, 66);
        EventDelegate.Add(this.mTabDress.onChange, new EventDelegate.Callback(this.OnDress));
        this.Tab.repositionNow = true;
        this.mPnlList = UnityHelper.Get<UIPanel>(this.transform, "ListPanel");
        // The clip height is the screen height less 225, and its centre is half that height down,
        // so the clip's top edge is at the panel origin. The panel is then raised by that half
        // less 42. With RealHeight 1136, w is 911, y is -455.5 and the panel sits at 413.5, so the
        // list spans 413.5 down to -497.5.
        Vector4 p = this.mPnlList.baseClipRegion;
        p.w = (Config.RealHeight - 225);
        p.y = (0 - (p.w / 2));
        this.mPnlList.baseClipRegion = p;
        this.mPnlList.transform.localPosition = new Vector3(0, ((0 - p.y) 
                        - 42), 0);
        this.mListContent = this.mPnlList.GetComponentInChildren<UIListContent>();
        this.mListContent.eventHandler = new TypeEventHandler(this.OnListTrigger);
        this.mListContent.itemSize = 158;
        Transform bottom = UnityHelper.Get<Transform>(this.transform, "Bottom/Bottom");
        // Pins the bottom bar 2 units above the bottom edge of the screen.
        bottom.localPosition = new Vector3(0, ((0 - (Config.RealHeight / 2f)) 
                        + 2), 0);
        this.mLblDesc = UnityHelper.GetLabel(bottom, "LabelDesc");
        this.mLblNum = UnityHelper.GetLabel(bottom, "LabelNum");
        this.mBtnOK = UnityHelper.GetButton(bottom, "BtnOK");
        EventDelegate.Add(this.mBtnOK.onClick, new EventDelegate.Callback(this.OnClickOK));
        this.mBtnClose = UnityHelper.GetButton(bottom, "BtnClose");
        EventDelegate.Add(this.mBtnClose.onClick, new EventDelegate.Callback(this.OnClickClose));
        // The dress tab exists only for Recast; in Smelt the whole tab bar is hidden later by
        // SetTab.
        if ((this.mType == "Recast")) {
            this.mTabDress.gameObject.SetActive(true);
        }
        else {
            this.mTabDress.gameObject.SetActive(false);
        }
        SetTab(this.mIndex);
    }

    /// <summary>
    /// Clears the picks and the shared instance before removing the popup, so the next Show builds
    /// a fresh one.
    /// </summary>
    void OnClickClose() {
        AudioManager.PlayButtonSound();
        this.Clear();
        mInstance = null;
        PopupManager.RemovePopup(this.gameObject, true);
    }

    /// <summary>
    /// Only picks whose type matches mMajorType are passed on, so items of another kind still in
    /// mSelectItems are dropped. Example: on the equipment tab (1), only CopyEquipValue entries are
    /// sent. The handler gets the mode, the tab code and the filtered list, then the popup closes.
    /// </summary>
    void OnClickOK() {
        AudioManager.PlayButtonSound();
        ArrayList saleItems = new ArrayList();
        for (int i = 0; (i < mSelectItems.Count); i = (i + 1)) {
            if (((this.mMajorType == 7) 
                        && (mSelectItems[i] is HeroValue))) {
                saleItems.Add(mSelectItems[i]);
            }
            if (((this.mMajorType == 1) 
                        && (mSelectItems[i] is CopyEquipValue))) {
                saleItems.Add(mSelectItems[i]);
            }
            if (((this.mMajorType == 3) 
                        && (mSelectItems[i] is TreasureValue))) {
                saleItems.Add(mSelectItems[i]);
            }
            if (((this.mMajorType == 5) 
                        && (mSelectItems[i] is EquipDressValue))) {
                saleItems.Add(mSelectItems[i]);
            }
        }
        this.Handler(this.mType, this.mMajorType, saleItems);
        this.OnClickClose();
    }

    /// <summary>
    /// Only "Change" events are handled. The data is the clicked row's check value, whose type
    /// follows the current tab code.
    /// </summary>
    void OnListTrigger(string type, object data) {
        if ((type == "Change")) {
            if ((this.mMajorType == 7)) {
                this.ChangeHero((data as HeroCheckValue));
                return;
            }
            if ((this.mMajorType == 1)) {
                this.ChangeEquip((data as EquipSaleValue));
                return;
            }
            if ((this.mMajorType == 3)) {
                this.ChangeTreasure((data as TreasureCheckValue));
                return;
            }
            if ((this.mMajorType == 5)) {
                this.ChangeDress((data as EquipDressSaleValue));
                return;
            }
        }
    }

    /// <summary>
    /// Runs on every change of the dress toggle and builds only when it turns on. Smelt lists
    /// dresses whose decompose_able is 1; Recast lists those whose can_recast is 1 and whose level
    /// is above 0. Dresses keep the order GetBackupDresses returns, with no sort.
    /// </summary>
    void OnDress() {
        if (this.mTabDress.value) {
            this.mNum = 0;
            ListCollection collection = new ListCollection();
            List<EquipDressSaleValue> sales = new List<EquipDressSaleValue>();
            List<EquipDressValue> backupDresses = this.mGlobalModel.GetBackupDresses();
            foreach (EquipDressValue dress in backupDresses) {
                if (((this.mType == "Smelt") 
                            && (XmlModel.Get<XmlDress>(dress.item_id).decompose_able == 1))) {
                    EquipDressSaleValue sale = new EquipDressSaleValue();
                    sale.dress = dress;
                    sale.selectFalg = false;
                    sales.Add(sale);
                }
                if (((this.mType == "Recast") 
                            && ((XmlModel.Get<XmlDress>(dress.item_id).can_recast == 1) 
                            && (dress.level > 0)))) {
                    EquipDressSaleValue sale = new EquipDressSaleValue();
                    sale.dress = dress;
                    sale.selectFalg = false;
                    sales.Add(sale);
                }
            }
            // Rows whose etid matches a stored dress are ticked and counted. The row's dress is
            // swapped for the stored object, so row and mSelectItems refer to the same object,
            // which ChangeDress looks up with IndexOf and Remove. Writing t back keeps the change
            // even if the entry type is a struct.
            for (int saleIndex = 0; (saleIndex < sales.Count); saleIndex = (saleIndex + 1)) {
                EquipDressSaleValue t = sales[saleIndex];
                for (int i = 0; (i < mSelectItems.Count); i = (i + 1)) {
                    if ((mSelectItems[i] is EquipDressValue)) {
                        EquipDressValue select = ((EquipDressValue)(mSelectItems[i]));
                        if ((select.etid == t.dress.etid)) {
                            t.selectFalg = true;
                            t.dress = select;
                            sales[saleIndex] = t;
                            this.mNum = (this.mNum + 1);
                        }
                    }
                }
            }
            foreach(EquipDressSaleValue i in sales) {
                collection.Add(i);
            }
            GameObject renderer = AssetManager.LoadAtModule("DragonDressItemRenderer", "Dragon");
            this.SetData(collection, renderer, 5);
            this.mLblDesc.text = "已選擇時裝";
            this.SetLblNum();
        }
    }

    /// <summary>
    /// Ticking acts only when the dress is not stored yet. Smelt appends while fewer than ten are
    /// picked. Recast clears every pick, unticks every other row and keeps only this one, so mNum
    /// ends at 1. Unticking removes the dress only if it is stored.
    /// </summary>
    void ChangeDress(EquipDressSaleValue value) {
        if (value.selectFalg) {
            if ((mSelectItems.IndexOf(value.dress) == -1)) {
                if ((this.mNum < 10)) {
                    if ((this.mType == "Smelt")) {
                        this.mSelectItems.Add(value.dress);
                        this.mNum = (this.mNum + 1);
                    }
                    if ((this.mType == "Recast")) {
                        this.mSelectItems.Clear();
                        this.mNum = 0;
                        for (int i = 0; (i < this.mListContent.DataProvider.Count); i = (i + 1)) {
                            EquipDressSaleValue t = ((EquipDressSaleValue)(this.mListContent.DataProvider[i]));
                            t.selectFalg = false;
                            if ((value.dress.etid == t.dress.etid)) {
                                t.selectFalg = true;
                            }
                            this.mListContent.DataProvider.UpdateItem(t);
                        }
                        this.mSelectItems.Add(value.dress);
                        this.mNum = (this.mNum + 1);
                    }
                }
                else {
                    // At the limit the tick is undone, an alert shows the current count (10) as
                    // the maximum, and the matching row is refreshed so its checkbox appears
                    // cleared.
                    value.selectFalg = false;
                    this.SetPopup(this.mNum);
                    for (int i = 0; (i < this.mListContent.DataProvider.Count); i = (i + 1)) {
                        EquipDressSaleValue t = ((EquipDressSaleValue)(this.mListContent.DataProvider[i]));
                        if ((value.dress.etid == t.dress.etid)) {
                            this.mListContent.DataProvider.UpdateItem(value);
                        }
                    }
                }
            }
        }
        else {
            if ((mSelectItems.IndexOf(value.dress) != -1)) {
                this.mSelectItems.Remove(value.dress);
                this.mNum = (this.mNum - 1);
            }
        }
        this.SetLblNum();
    }

    /// <summary>
    /// Builds only when the hero toggle turns on. Smelt lists heroes with relive_level 0, is_on 8
    /// and decompose_able 1. Recast lists heroes with is_on 8 that have hero_level 2 or more with
    /// quality 4 or more, or have daoheng_lv or race_type above 0.
    /// </summary>
    void OnHero() {
        if (this.mTabHero.value) {
            this.mNum = 0;
            ListCollection collection = new ListCollection();
            List<HeroCheckValue> heros = new List<HeroCheckValue>();
            List<HeroValue> selfHeros = this.mGlobalModel.Heroes;
            foreach (HeroValue hero in selfHeros) {
                if ((this.mType == "Smelt")) {
                    XmlHero xmlHero = XmlModel.Get<XmlHero>(hero.hero_id);
                    if (((hero.relive_level == 0) 
                                && ((hero.is_on == 8) 
                                && (xmlHero.decompose_able == 1)))) {
                        HeroCheckValue heroCheck = new HeroCheckValue();
                        heroCheck.hero = hero;
                        heroCheck.isSelected = false;
                        heros.Add(heroCheck);
                    }
                }
                if ((this.mType == "Recast")) {
                    XmlHero xmlHero = XmlModel.Get<XmlHero>(hero.hero_id);
                    if ((hero.is_on == 8)) {
                        if ((((hero.hero_level >= 2) 
                                        && (xmlHero.quality >= 4)) 
                                    || ((hero.daoheng_lv > 0) 
                                    || (hero.race_type > 0)))) {
                            HeroCheckValue heroCheck = new HeroCheckValue();
                            heroCheck.hero = hero;
                            heroCheck.isSelected = false;
                            heros.Add(heroCheck);
                        }
                    }
                }
            }
            // Rows are ticked by htid and counted. Unlike the equipment and dress rows, each row
            // keeps the model's own hero object, not the stored one.
            for (int heroIndex = 0; (heroIndex < heros.Count); heroIndex = (heroIndex + 1)) {
                HeroCheckValue t = heros[heroIndex];
                for (int i = 0; (i < mSelectItems.Count); i = (i + 1)) {
                    if ((mSelectItems[i] is HeroValue)) {
                        HeroValue select = ((HeroValue)(mSelectItems[i]));
                        if ((select.htid == t.hero.htid)) {
                            t.isSelected = true;
                            heros[heroIndex] = t;
                            this.mNum = (this.mNum + 1);
                        }
                    }
                }
            }
            // Sorting happens after ticking, so the comparer sees each row's isSelected.
            heros.Sort(DragonHeroValueComparer.Instance);
            foreach(HeroCheckValue i in heros) {
                collection.Add(i);
            }
            GameObject renderer = AssetManager.LoadAtModule("DragonHeroSellItemRenderer", "Dragon");
            this.SetData(collection, renderer, 7);
            this.mLblDesc.text = "已選擇英雄";
            this.SetLblNum();
        }
    }

    /// <summary>
    /// Same rules as ChangeDress, keyed on the hero's htid. In Recast, ticking one hero unticks
    /// every other row and leaves only it in mSelectItems. In Smelt, a tick beyond ten is reverted
    /// with the limit alert.
    /// </summary>
    void ChangeHero(HeroCheckValue value) {
        if (value.isSelected) {
            if ((mSelectItems.IndexOf(value.hero) == -1)) {
                if ((this.mNum < 10)) {
                    if ((this.mType == "Smelt")) {
                        this.mSelectItems.Add(value.hero);
                        this.mNum = (this.mNum + 1);
                    }
                    if ((this.mType == "Recast")) {
                        this.mSelectItems.Clear();
                        this.mNum = 0;
                        for (int i = 0; (i < this.mListContent.DataProvider.Count); i = (i + 1)) {
                            HeroCheckValue t = ((HeroCheckValue)(this.mListContent.DataProvider[i]));
                            t.isSelected = false;
                            if ((value.hero.htid == t.hero.htid)) {
                                t.isSelected = true;
                            }
                            this.mListContent.DataProvider.UpdateItem(t);
                        }
                        this.mSelectItems.Add(value.hero);
                        this.mNum = (this.mNum + 1);
                    }
                }
                else {
                    value.isSelected = false;
                    this.SetPopup(this.mNum);
                    for (int i = 0; (i < this.mListContent.DataProvider.Count); i = (i + 1)) {
                        HeroCheckValue t = ((HeroCheckValue)(this.mListContent.DataProvider[i]));
                        if ((value.hero.htid == t.hero.htid)) {
                            this.mListContent.DataProvider.UpdateItem(value);
                        }
                    }
                }
            }
        }
        else {
            if ((mSelectItems.IndexOf(value.hero) != -1)) {
                this.mSelectItems.Remove(value.hero);
                this.mNum = (this.mNum - 1);
            }
        }
        this.SetLblNum();
    }

    /// <summary>
    /// Builds only when the equipment toggle turns on. Each listed item is a new CopyEquipValue
    /// filled from the model's equip, so rows never hold the model's own objects. Smelt keeps items
    /// whose decompose_able is 1; Recast keeps those with can_smelt 1 and level above 1.
    /// </summary>
    void OnEquip() {
        if (this.mTabEquip.value) {
            this.mNum = 0;
            ListCollection collection = new ListCollection();
            List<EquipSaleValue> sales = new List<EquipSaleValue>();
            List<EquipValue> backupEquips = this.mGlobalModel.GetBackupEquips();
            foreach (EquipValue equip in backupEquips) {
                if (((this.mType == "Smelt") 
                            && (XmlModel.Get<XmlItemArm>(equip.item_id).decompose_able == 1))) {
                    CopyEquipValue copyEquip = new CopyEquipValue();
                    copyEquip.copy(equip);
                    EquipSaleValue sale = new EquipSaleValue();
                    sale.equip = copyEquip;
                    sale.selectFalg = false;
                    sales.Add(sale);
                }
                if (((this.mType == "Recast") 
                            && ((XmlModel.Get<XmlItemArm>(equip.item_id).can_smelt == 1) 
                            && (equip.level > 1)))) {
                    CopyEquipValue copyEquip = new CopyEquipValue();
                    copyEquip.copy(equip);
                    EquipSaleValue sale = new EquipSaleValue();
                    sale.equip = copyEquip;
                    sale.selectFalg = false;
                    sales.Add(sale);
                }
            }
            for (int saleIndex = 0; (saleIndex < sales.Count); saleIndex = (saleIndex + 1)) {
                EquipSaleValue t = sales[saleIndex];
                for (int i = 0; (i < mSelectItems.Count); i = (i + 1)) {
                    if ((mSelectItems[i] is CopyEquipValue)) {
                        CopyEquipValue select = ((CopyEquipValue)(mSelectItems[i]));
                        if ((select.etid == t.equip.etid)) {
                            t.selectFalg = true;
                            // The copies built above are new objects. Swapping in the stored copy
                            // makes row and mSelectItems share one object, which ChangeEquip then
                            // finds with IndexOf and Remove.
                            t.equip = select;
                            sales[saleIndex] = t;
                            this.mNum = (this.mNum + 1);
                        }
                    }
                }
            }
            // Sorted after ticking, so the comparer sees the final selection flags.
            sales.Sort(DragonEquipValueComparer.Instance);
            foreach(EquipSaleValue i in sales) {
                collection.Add(i);
            }
            GameObject renderer = AssetManager.LoadAtModule("DragonEquipSellItemRenderer", "Dragon");
            this.SetData(collection, renderer, 1);
            this.mLblDesc.text = "已選擇裝備";
            this.SetLblNum();
        }
    }

    /// <summary>
    /// Same pattern as ChangeDress, keyed on the equip's etid. A Recast pick rewrites every row
    /// through UpdateItem so only the chosen one stays ticked.
    /// </summary>
    void ChangeEquip(EquipSaleValue value) {
        if (value.selectFalg) {
            if ((mSelectItems.IndexOf(value.equip) == -1)) {
                if ((this.mNum < 10)) {
                    if ((this.mType == "Smelt")) {
                        this.mSelectItems.Add(value.equip);
                        this.mNum = (this.mNum + 1);
                    }
                    if ((this.mType == "Recast")) {
                        this.mSelectItems.Clear();
                        this.mNum = 0;
                        for (int i = 0; (i < this.mListContent.DataProvider.Count); i = (i + 1)) {
                            EquipSaleValue t = ((EquipSaleValue)(this.mListContent.DataProvider[i]));
                            t.selectFalg = false;
                            if ((value.equip.etid == t.equip.etid)) {
                                t.selectFalg = true;
                            }
                            this.mListContent.DataProvider.UpdateItem(t);
                        }
                        this.mSelectItems.Add(value.equip);
                        this.mNum = (this.mNum + 1);
                    }
                }
                else {
                    value.selectFalg = false;
                    this.SetPopup(this.mNum);
                    for (int i = 0; (i < this.mListContent.DataProvider.Count); i = (i + 1)) {
                        EquipSaleValue t = ((EquipSaleValue)(this.mListContent.DataProvider[i]));
                        if ((value.equip.etid == t.equip.etid)) {
                            this.mListContent.DataProvider.UpdateItem(value);
                        }
                    }
                }
            }
        }
        else {
            if ((mSelectItems.IndexOf(value.equip) != -1)) {
                this.mSelectItems.Remove(value.equip);
                this.mNum = (this.mNum - 1);
            }
        }
        this.SetLblNum();
    }

    /// <summary>
    /// Builds only when the treasure toggle turns on. Both modes require hpos 0. Smelt also
    /// requires refine 0 and can_smelt 1. Recast requires quality 4 or more, can_reborn 1, and
    /// refine or level above 0.
    /// </summary>
    void OnTreasure() {
        if (this.mTabTreasure.value) {
            this.mNum = 0;
            ListCollection collection = new ListCollection();
            List<TreasureCheckValue> checkValues = new List<TreasureCheckValue>();
            List<TreasureValue> treasures = this.mGlobalModel.Treasures;
            foreach (TreasureValue treasure in treasures) {
                if (((((this.mType == "Smelt") 
                                && (treasure.hpos == 0)) 
                                && (treasure.refine == 0)) 
                                && (XmlModel.Get<XmlItemTreasure>(treasure.item_id).can_smelt == 1))) {
                    TreasureCheckValue value = new TreasureCheckValue();
                    value.treasure = treasure;
                    value.isSelected = false;
                    checkValues.Add(value);
                }
                if (((((this.mType == "Recast") 
                                && (treasure.hpos == 0)) 
                                && (XmlModel.Get<XmlItemTreasure>(treasure.item_id).quality >= 4)) 
                                && (XmlModel.Get<XmlItemTreasure>(treasure.item_id).can_reborn == 1))) {
                    if (((treasure.refine > 0) 
                                || (treasure.level > 0))) {
                        TreasureCheckValue value = new TreasureCheckValue();
                        value.treasure = treasure;
                        value.isSelected = false;
                        checkValues.Add(value);
                    }
                }
            }
            // Rows are ticked and counted by etid; like heroes, they keep the model's own treasure
            // object.
            for (int v = 0; (v < checkValues.Count); v = (v + 1)) {
                TreasureCheckValue t = checkValues[v];
                for (int i = 0; (i < mSelectItems.Count); i = (i + 1)) {
                    if ((mSelectItems[i] is TreasureValue)) {
                        TreasureValue select = ((TreasureValue)(mSelectItems[i]));
                        if ((select.etid == t.treasure.etid)) {
                            t.isSelected = true;
                            checkValues[v] = t;
                            this.mNum = (this.mNum + 1);
                        }
                    }
                }
            }
            checkValues.Sort(DragonTreasureValueComparer.Instance);
            foreach(TreasureCheckValue i in checkValues) {
                collection.Add(i);
            }
            GameObject renderer = AssetManager.LoadAtModule("DragonTreasureSellRenderer", "Dragon");
            this.SetData(collection, renderer, 3);
            this.mLblDesc.text = "已選擇寶物";
            this.SetLblNum();
        }
    }

    /// <summary>
    /// Same rules as ChangeDress, keyed on the treasure's etid. A tick that is reverted at the
    /// limit is pushed back to its row with UpdateItem.
    /// </summary>
    void ChangeTreasure(TreasureCheckValue value) {
        if (value.isSelected) {
            if ((mSelectItems.IndexOf(value.treasure) == -1)) {
                if ((this.mNum < 10)) {
                    if ((this.mType == "Smelt")) {
                        this.mSelectItems.Add(value.treasure);
                        this.mNum = (this.mNum + 1);
                    }
                    if ((this.mType == "Recast")) {
                        this.mSelectItems.Clear();
                        this.mNum = 0;
                        for (int i = 0; (i < this.mListContent.DataProvider.Count); i = (i + 1)) {
                            TreasureCheckValue t = ((TreasureCheckValue)(this.mListContent.DataProvider[i]));
                            t.isSelected = false;
                            if ((value.treasure.etid == t.treasure.etid)) {
                                t.isSelected = true;
                            }
                            this.mListContent.DataProvider.UpdateItem(t);
                        }
                        this.mSelectItems.Add(value.treasure);
                        this.mNum = (this.mNum + 1);
                    }
                }
                else {
                    value.isSelected = false;
                    this.SetPopup(this.mNum);
                    for (int i = 0; (i < this.mListContent.DataProvider.Count); i = (i + 1)) {
                        TreasureCheckValue t = ((TreasureCheckValue)(this.mListContent.DataProvider[i]));
                        if ((value.treasure.etid == t.treasure.etid)) {
                            this.mListContent.DataProvider.UpdateItem(value);
                        }
                    }
                }
            }
        }
        else {
            if ((mSelectItems.IndexOf(value.treasure) != -1)) {
                this.mSelectItems.Remove(value.treasure);
                this.mNum = (this.mNum - 1);
            }
        }
        this.SetLblNum();
    }

    /// <summary>
    /// Callers pass mNum, which is 10 when this shows.
    /// </summary>
    void SetPopup(int value) {
        LabelAlert.Show(("最多選擇" + (value + "個")), null);
    }

    /// <summary>
    /// The only place mMajorType changes, so it always names the list that was just built.
    /// </summary>
    void SetData(ListCollection dataProvider, GameObject renderer, int majorType) {
        this.mMajorType = majorType;
        this.mListContent.ItemRenderer = renderer;
        this.mListContent.DataProvider = dataProvider;
        this.mListContent.InvalidAnimateNow(1);
    }

    /// <summary>
    /// Empties the shared pick list. Because Show copied the caller's list, that list is not
    /// affected.
    /// </summary>
    void Clear() {
        this.mNum = 0;
        this.mSelectItems.Clear();
    }

    /// <summary>
    /// The maximum follows the mode: Smelt shows, for example, "3/10", Recast "1/1", and any other
    /// mode "n/0".
    /// </summary>
    void SetLblNum() {
        int max = 0;
        if ((this.mType == "Smelt")) {
            max = 10;
        }
        if ((this.mType == "Recast")) {
            max = 1;
        }
        this.mLblNum.text = ((this.mNum + "/") 
                    + max);
    }

    /// <summary>
    /// The items list passed in is copied, so picks and a cancel leave the caller's list as it was.
    /// </summary>
    public static void Show(int value = 7, DataTypeEventHandler handler = null, string type = "", ArrayList items = null) {
        // Registration happens only for a new instance. When one already exists, only the handler,
        // mode, tab code and picks are replaced; Start does not run again, so the shown list is
        // not rebuilt here.
        if ((mInstance == null)) {
            GameObject o = AssetManager.LoadAtModule("DragonSelect", "Dragon");
            GameObject obj = ((GameObject)(GameObject.Instantiate(o)));
            mInstance = obj.GetComponent<DragonSelectController>();
            PopupManager.AddPopup(mInstance.gameObject, true, false, null);
        }
        mInstance.Handler = handler;
        mInstance.mType = type;
        mInstance.mIndex = value;
        if ((items == null)) {
            mInstance.mSelectItems = new ArrayList();
        }
        else {
            mInstance.mSelectItems = new ArrayList(items);
        }
    }

    /// <summary>
    /// The hero, equipment and treasure toggles are turned off first. Smelt hides the tab bar,
    /// shows the title and builds the hero or equipment list directly for codes 7 or 1. Recast
    /// shows the tab bar and only switches on the toggle for 7, 1 or 3, leaving the list to that
    /// toggle's onChange handler. Any other code builds no list.
    /// </summary>
    void SetTab(int value) {
        this.mTabHero.value = false;
        this.mTabEquip.value = false;
        this.mTabTreasure.value = false;
        if ((this.mType == "Smelt")) {
            this.Tab.gameObject.SetActive(false);
            this.mTitle.gameObject.SetActive(true);
            if ((value == 7)) {
                this.mTitle.text = "選擇英雄";
                this.mTabHero.value = true;
                this.OnHero();
            }
            if ((value == 1)) {
                this.mTitle.text = "選擇裝備";
                this.mTabEquip.value = true;
                this.OnEquip();
            }
        }
        else {
            if ((this.mType == "Recast")) {
                this.Tab.gameObject.SetActive(true);
                this.mTitle.gameObject.SetActive(false);
                if ((value == 7)) {
                    this.mTabHero.value = true;
                }
                if ((value == 1)) {
                    this.mTabEquip.value = true;
                }
                if ((value == 3)) {
                    this.mTabTreasure.value = true;
                }
            }
        }
    }
}
