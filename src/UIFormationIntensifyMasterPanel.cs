/*
 * Runs an NGUI panel that shows master-level bonuses for the equips and treasures at the position
 * held in mData, with four tabs (toggles 0 to 3): equip strengthening, equip refining, treasure
 * strengthening and treasure refining. InitView builds eight pooled item cells and wires the tabs
 * and close button. InitEvent must then fetch the models and split every XmlMaster row into four
 * tier lists. CommitData or UpdateItems reload the items, GetNowLv turns the lowest item level
 * into a master level per tab, and the ChangeTo methods fill the cells and the current and next
 * labels. GetAttributeChange sums tier bonuses and either saves a baseline or compares against it
 * to show a gain tip.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UIFormationIntensifyMasterPanel : UIScriptBehaviour
{

    private UIGrid mGrid;
    private UILabel mAttributeTitleLabel;
    private UILabel mDescription;
    private UILabel mAttributeLeft;
    private UILabel mAttributeRight;
    private UIButton mClose;
    private GlobalModel mGlobalModel;

    private List<EquipValue> mEquips;
    private List<TreasureValue> mTreasure;

    /// <summary>
    /// Cumulative bonus per attribute id for tiers 1 up to the tier passed to GetAttributeChange;
    /// it is cleared and rebuilt on every call.
    /// </summary>
    private Dictionary<int, float> mResult = new Dictionary<int, float>();
    /// <summary>
    /// Only the contribution of the highest tier summed in the last GetAttributeChange call, so
    /// mResult minus this gives the total one tier lower.
    /// </summary>
    private Dictionary<int, float> mNewResult = new Dictionary<int, float>();
    /// <summary>
    /// Snapshot of mResult taken when mIsNeedChange is true; CheckHasAttributeChange compares it
    /// against mOldAttribute.
    /// </summary>
    private Dictionary<int, float> mNewAttribute = new Dictionary<int, float>();
    /// <summary>
    /// Baseline snapshot of mResult taken whenever a tab is rendered with mIsNeedChange false; the
    /// later gain tip is measured against it.
    /// </summary>
    private Dictionary<int, float> mOldAttribute = new Dictionary<int, float>();

    /// <summary>
    /// Renderer components of the eight pooled cells, index-aligned with mGoItems.
    /// </summary>
    private List<UIFormationIntensifyMasterItemRenderer> mItems;
    private List<GameObject> mGoItems;

    private string mAttributeLeftText;
    private string mAttributeRightText;
    /// <summary>
    /// Holds the equip with the lowest refine value while GetNowMasterLevel scans for it; it is
    /// replaced on each scan of a non-empty list.
    /// </summary>
    private EquipValue tempEquip;

    /// <summary>
    /// The level_level of the last row in each tier list, set by GetEquipLastMasterXml; each
    /// ChangeTo method compares the current master level with these values to pick its labels.
    /// </summary>
    private int mMaxEquipLevel;
    private int mMaxTreasureLevel;
    private int mMaxEquipLevelRefine;
    private int mMaxTreasureLevelRefine;
    private int mEachEquipRefineUp;
    private int mEachTreasureRefineUp;
    private int hpos;
    /// <summary>
    /// When true, the next GetAttributeChange compares against the saved baseline and may pop a
    /// gain tip. When false, it only refreshes that baseline. OnChangeToggle clears the flag before
    /// rendering a tab.
    /// </summary>
    private bool mIsNeedChange;
    
    private FormationModel mFormationModel;
    private List<XmlMaster> mXmlsEquip;
    private List<XmlMaster> mXmlsTreasure;
    private List<XmlMaster> mXmlsEquipRefine;
    private List<XmlMaster> mXmlsTreasureRefine;
    
    private int mEquipStrengthLv;
    private int mTreasureStrengthLv;
    private int mEquipRefineLv;
    private int mTreasureRefineLv;

    UIToggle[] mToggles;
    /// <summary>
    /// Index of the last tab that rendered successfully; ResetToggle restores it when a treasure
    /// tab is refused.
    /// </summary>
    private int mToggleSelected;

    protected override void Start()
    {
        InitView();
        base.Start();
    }
    /// <summary>
    /// Needs the "Top", "Equip/Grid", "Attribute/..." and "Close" children to exist under this
    /// transform, since each lookup result is used without a null check.
    /// </summary>
    private void InitView()
    {
        mToggles = UnityHelper.GetObject(this.transform, "Top").GetComponentsInChildren<UIToggle>();
        mGrid = UnityHelper.Get<UIGrid>(this.transform, "Equip/Grid");
        mAttributeTitleLabel = UnityHelper.GetLabel(this.transform, "Attribute/Background/Title/Label");
        mDescription = UnityHelper.GetLabel(this.transform, "Equip/Desctiption");
        mAttributeLeft = UnityHelper.GetLabel(this.transform, "Attribute/AttributeLeft");
        mAttributeRight = UnityHelper.GetLabel(this.transform, "Attribute/AttributeRight");
        mClose = UnityHelper.GetButton(this.transform, "Close");
        mItems = new List<UIFormationIntensifyMasterItemRenderer>();
        mGoItems = new List<GameObject>();
        var resPrefab = AssetManager.LoadAtModule("FormationIntensifyMasterItemRenderer", "Formation");
        // Eight cells are built once and reused; each ChangeTo method activates one cell per item,
        // so the item lists are expected to hold at most eight entries.
        for (var i = 0; i < 8; ++i)
        {
            var goItem = GameObject.Instantiate(resPrefab) as GameObject;
            goItem.transform.parent = this.mGrid.transform;
            goItem.transform.localScale = Vector3.one;
            goItem.transform.localPosition = Vector3.zero;
            mGoItems.Add(goItem);

            var item = goItem.GetComponent<UIFormationIntensifyMasterItemRenderer>();
            mItems.Add(item);

            // Every cell routes clicks to OnClickItem, which reads the cell's Data and maxLevel
            // set by the ChangeTo methods.
            item.onClickLevel = this.OnClickItem;
        }
        mGrid.Reposition();

        // The same handler is bound to all toggles, so it runs for each onChange, including a
        // toggle turning off; OnChangeToggle works out which tab is on from the toggle values.
        for (int i = 0; i < mToggles.Length; i++)
        {
            EventDelegate.Add(mToggles[i].onChange, OnChangeToggle);
        }
        EventDelegate.Add(mClose.onClick, OnClickClose);
    }
    /// <summary>
    /// Adds value to the running total for type, creating the entry on first sight; for example,
    /// adding 100 and then 50 for type 5 leaves 150.
    /// </summary>
    void AddAttribute(Dictionary<int, float> result, int type, float value)
    {
        if(result.ContainsKey(type))
		{
           result[type] += value;
		}
        else
        {
            result.Add(type, value);
        }
    }
    /// <summary>
    /// Same accumulation as AddAttribute; GetAttributeChange uses it for mNewResult, which only
    /// gets the top tier's values.
    /// </summary>
    void AddNewAttribute(Dictionary<int, float> result, int type, float value)
    {
        if (result.ContainsKey(type))
        {
           result[type] += value;
        }
        else
        {
            result.Add(type, value);
        }
    }
    /// <summary>
    /// Must run before ChangeData, CommitData or any ChangeTo method, because those read the two
    /// models and the four tier lists built here. The lists are recreated, so calling it again
    /// rebuilds them instead of appending duplicates.
    /// </summary>
    public void InitEvent()
    {
        mFormationModel = ModelManager.GetModel<FormationModel>();
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mIsNeedChange = false;
        tempEquip = new EquipValue();
        mXmlsEquip = new List<XmlMaster>();
        mXmlsEquipRefine = new List<XmlMaster>();
        mXmlsTreasure = new List<XmlMaster>();
        mXmlsTreasureRefine = new List<XmlMaster>();
        GetEquipLastMasterXml();
    }
    /// <summary>
    /// 到強化裝備
    /// </summary>
    /// <param name="go"></param>
    private void OnClickItem(GameObject go)
    {
        // Data and the tab decide which popup opens. Equip cells only act on tabs 0 and 1, and
        // treasure cells only on tabs 2 and 3. When the item is already at its cap, an alert is
        // shown instead.
        var item = go.GetComponent<UIFormationIntensifyMasterItemRenderer>();

        // If no listener is attached to onTrigger, clicks do nothing at all, not even the cap
        // alerts.
        if (onTrigger != null)
        {
            if (item.Data is EquipValue)
            {
                if (mToggles[0].value)
                {
                    // The equip strengthening cap is twice the user's level (a level-20 user can
                    // strengthen up to 39 before the alert shows); the master tier does not affect
                    // it.
                    if ((item.Data as EquipValue).level < GlobalModel.GetUser().level * 2)
                        EquipPromotePopup.Show(EquipPromoteType.Strengthen, (item.Data as EquipValue), null, (obj) =>
                        {
                            // Raised after the popup's callback, so the listener can refresh this
                            // panel with the changed item.
                            onTrigger("CLICK_INTENSIFT_SHOW_ITEM", item.Data);
                        });
                    else LabelAlert.Show("強化等級已達上限！");
                }
                else if (mToggles[1].value)
                {
                    // The refine cap is the cell's maxLevel, which ChangeToEquipRefine sets to the
                    // next tier's reach_level, or the current tier's at max.
                    if ((item.Data as EquipValue).refine < item.maxLevel)
                    EquipPromotePopup.Show(EquipPromoteType.Succinct, (item.Data as EquipValue), null, (obj) =>
                    {
                        onTrigger("CLICK_INTENSIFT_SHOW_ITEM", item.Data);
                    });
                    else LabelAlert.Show("精煉等級已達上限！");
                }
                
            }
            else if (item.Data is TreasureValue)
            {
                if (mToggles[2].value) {
                    // The treasure strengthening cap comes from Config.TreasureStrengthen, not
                    // from the cell's maxLevel.
                    if ((item.Data as TreasureValue).level < Config.TreasureStrengthen)
                        EquipPromotePopup.Show(EquipPromoteType.TreasureStrengthen, (item.Data as TreasureValue), null, (obj) =>
                        {
                            onTrigger("CLICK_INTENSIFT_SHOW_ITEM", item.Data);
                        });
                    else LabelAlert.Show("強化等級已達上限！");
                }
                else if (mToggles[3].value)
                {
                    // As with equips, the treasure refine cap is the cell's maxLevel set by
                    // ChangeToTreasureRefine.
                    if ((item.Data as TreasureValue).refine < item.maxLevel)
                    EquipPromotePopup.Show(EquipPromoteType.TreasureRefine, (item.Data as TreasureValue), null, (obj) =>
                    {
                        onTrigger("CLICK_INTENSIFT_SHOW_ITEM", item.Data);
                    });
                    else LabelAlert.Show("精煉等級已達上限！");
                }
               
            }
        }
    }

    
    /// <summary>
    /// While the panel is visible, this runs the full CommitData redraw. While it is hidden, it
    /// only reloads items and recomputes master levels through ChangeData, and no label is touched.
    /// </summary>
    public void UpdateItems()
    {
        if (this.gameObject.activeSelf)
        {
            mIsNeedChange = mFormationModel.isNeedShowIntensifyAttribute;
            CommitData();
        }
        else
        {
            mIsNeedChange = mFormationModel.isNeedShowIntensifyAttribute;
            ChangeData(mFormationModel.intensifyType);
        }
    }

    public void ChangeData(int type)
    {
        // mData must hold the position as a boxed int; the cast throws for any other content.
        hpos = (int)mData;
        mEquips = mGlobalModel.GetEquipsByHPos(hpos);
        // Equips are sorted with EquipPositionValueComparer so that cell order stays stable
        // between refreshes.
        mEquips.Sort(EquipPositionValueComparer.Instance);
        mTreasure = mGlobalModel.GetTreasuresByHPos(hpos);
        // With two or more treasures, the list is reversed when the first one's XmlItemTreasure
        // minor_type is 6; for exactly two treasures this swaps their display order.
        if (mTreasure.Count > 1)
        {
            XmlItemTreasure xmlItem= XmlModel.Get<XmlItemTreasure>(mTreasure[0].item_id);
            if (xmlItem.minor_type == 6)
                mTreasure.Reverse();
        }
        // Only the four master levels are refreshed here; the cells and labels keep their old
        // content until a ChangeTo method runs.
        GetNowLv();
    }
    /// <summary>
    /// Turns every tab and its toggled objects off, then turns the last accepted tab back on.
    /// OnChangeToggle uses this to undo a switch to a treasure tab that has fewer than two
    /// treasures.
    /// </summary>
    private void ResetToggle()
    {
        for (int i = 0; i < mToggles.Length; i++)
        {
            mToggles[i].value = false;
            UIToggledObjects toggetObjects = mToggles[i].GetComponent<UIToggledObjects>();
            toggetObjects.Set(false);
        }
        mToggles[mToggleSelected].value = true;
        UIToggledObjects toggetObjectsNow = mToggles[mToggleSelected].GetComponent<UIToggledObjects>();
        toggetObjectsNow.Set(true);
    }

    /// <summary>
    /// Same reload as ChangeData when visible, plus a redraw. All cells are hidden first, then the
    /// equip branch (toggle 0 or 1) and the treasure branch (toggle 2 or 3) are checked separately,
    /// so each on tab gets drawn.
    /// </summary>
    protected override void CommitData()
    {
        if (this.gameObject.activeSelf)
        {
            mIsNeedChange = mFormationModel.isNeedShowIntensifyAttribute;
        }
        else
        {
            // A hidden panel only recomputes levels and returns early, so no label or cell work
            // happens while it is inactive.
            mIsNeedChange = mFormationModel.isNeedShowIntensifyAttribute;
            ChangeData(mFormationModel.intensifyType);
            return;
        }
        hpos = (int)mData;
        mEquips = mGlobalModel.GetEquipsByHPos(hpos);
        mEquips.Sort(EquipPositionValueComparer.Instance);
        mTreasure = mGlobalModel.GetTreasuresByHPos(hpos);

        if (mTreasure.Count > 1)
        {
            XmlItemTreasure xmlItem = XmlModel.Get<XmlItemTreasure>(mTreasure[0].item_id);
            if (xmlItem.minor_type == 6)
                mTreasure.Reverse();
        }
        // Hiding all eight cells first clears cells left from a list that had more items than the
        // current one.
        ResetAllItem();
        if (mToggles[0].value)
        {
            ChangeToEquip();
        }
        else if (mToggles[1].value)
        {
            ChangeToEquipRefine();
        }
        if (mToggles[2].value)
        {
            ChangeToTreasure();
        }
        else if (mToggles[3].value)
        {
            ChangeToTreasureRefine();
        }
    }
    /// <summary>
    /// 得到當前所有裝備的最低等級
    /// </summary>
    private void GetNowLv()
    {
        mEquipStrengthLv = 0;
        // Each master level needs a full set: at least four equips or two treasures; with fewer,
        // the level stays 0 whatever the item levels are.
        if (mEquips.Count < 4)
        {
            mEquipStrengthLv = 0;
        }
        else
        {
            mEquipStrengthLv = GetNowMasterLevel("equip");
        }
        mTreasureStrengthLv = 0;
        if (mTreasure.Count < 2)
        {
            mTreasureStrengthLv = 0;
        }
        else
        {
            mTreasureStrengthLv = GetNowMasterLevel("treasure");
        }
        mEquipRefineLv = 0;
        if (mEquips.Count < 4)
        {
            mEquipRefineLv = 0;
        }
        else
        {
            mEquipRefineLv = GetNowMasterLevel("equipRefine");
        }
        mTreasureRefineLv = 0;
        if (mTreasure.Count < 2)
        {
            mTreasureRefineLv = 0;
        }
        else
        {
            mTreasureRefineLv = GetNowMasterLevel("treasureRefine");
        }
    }
    /// <summary>
    /// Sets each equip cell's cap and fills the two comparison labels. The left label shows the
    /// current tier's requirement and total bonus, and the right label shows the next tier. At
    /// level 0 the left label only shows the first requirement; at max the right label shows the
    /// max-reached text.
    /// </summary>
    private void ChangeToEquip()
    {
        mDescription.text = "點選裝備可直接強化";
        GetNowLv();
        // Unlike the other three tabs, this one looks tiers up by id through XmlModel instead of
        // indexing mXmlsEquip. The next tier is clamped to mMaxEquipLevel, so at max both lookups
        // return the same row.
        XmlMaster xmlNowLevel = XmlModel.Get<XmlMaster>(mEquipStrengthLv);
        XmlMaster xmlNextLevel = XmlModel.Get<XmlMaster>(mEquipStrengthLv + 1 > mMaxEquipLevel ? mMaxEquipLevel : mEquipStrengthLv + 1);
        // Below max, each cell's cap is the next tier's reach_level, so OnClickItem (for refine)
        // and the labels point at the next goal.
        for (var i = 0; i < mEquips.Count; i++)
        {
            if (mEquipStrengthLv == mMaxEquipLevel)
            {
                mItems[i].maxLevel = xmlNowLevel.reach_level;
            }
            else
            {
                mItems[i].maxLevel = xmlNextLevel.reach_level;
            }
            mItems[i].openType = IntensifyMasterType.EquipStrength;
            mItems[i].Data = mEquips[i];
            mGoItems[i].SetActive(true);
        }
        if (mEquipStrengthLv == 0)
        {
            mAttributeLeft.text = "四件裝備強化到" + xmlNextLevel.reach_level + "級\n獲得一次能力提升";
            // Tier 1 is summed so that the right label can show the first tier's bonus; at level 0
            // the left label only gives the requirement.
            GetAttributeChange(1,IntensifyMasterType.EquipStrength);
            mAttributeRight.text = "裝備強化大師" + (mEquipStrengthLv + 1) + "級\n四件裝備強化到" + xmlNextLevel.reach_level + "級" + mAttributeRightText;
            mAttributeTitleLabel.text = "裝備強化大師0級";
        }
        else if (mEquipStrengthLv < mMaxEquipLevel)
        {
            // Summing one tier past the current level lets mNewResult hold exactly the next tier's
            // gain, which the right label shows in green.
            GetAttributeChange(mEquipStrengthLv + 1,IntensifyMasterType.EquipStrength);
            mAttributeLeft.text = "裝備強化大師" + mEquipStrengthLv + "級\n四件裝備強化到" + xmlNowLevel.reach_level + "級" + mAttributeLeftText;
            mAttributeRight.text = "裝備強化大師" + (mEquipStrengthLv + 1) + "級\n四件裝備強化到" + xmlNextLevel.reach_level + "級" + mAttributeRightText;
            mAttributeTitleLabel.text = "裝備強化大師" + mEquipStrengthLv + "級";
        }
        else
        {
            // At max, the sum stops at the last tier. GetAttributeChange then shows the full total
            // on the left, because the level equals the max.
            GetAttributeChange(mMaxEquipLevel,IntensifyMasterType.EquipStrength);
            mAttributeLeft.text = "裝備強化大師" + mEquipStrengthLv + "級\n四件裝備強化到" + xmlNowLevel.reach_level + "級" + mAttributeLeftText;
            mAttributeRight.text = "已達上限";
            mAttributeTitleLabel.text = "裝備強化大師" + this.mMaxEquipLevel + "級";
        }
    }

    private void ChangeToTreasure()
    {
        mDescription.text = "點選寶物可直接強化";
        GetNowLv();
        // List index i holds tier i+1, which matches GetAttributeChange's [i - 1] lookup. For
        // level 0 the current index clamps to 0; at level 2 of 5 the current is index 1 (tier 2)
        // and the next is index 2 (tier 3); at level 5 the next clamps to index 4.
        XmlMaster xmlNowLevel = mXmlsTreasure[mTreasureStrengthLv-1<0?0:mTreasureStrengthLv-1];
        // Index mTreasureStrengthLv is the next tier, because tiers start at 1. When that would
        // pass the max, the last row (mMaxTreasureLevel - 1) is reused.
        XmlMaster xmlNextLevel = mXmlsTreasure[mTreasureStrengthLv + 1 > mMaxTreasureLevel? mMaxTreasureLevel-1: mTreasureStrengthLv];
        for (var i = 0; i < mTreasure.Count; i++)
        {
            if (mTreasureStrengthLv == mMaxTreasureLevel)
            {
                mItems[i].maxLevel = xmlNowLevel.reach_level;
            }
            else
            {
                mItems[i].maxLevel = xmlNextLevel.reach_level;
            }
            mItems[i].openType = IntensifyMasterType.TreasureStrength;
            mItems[i].Data = mTreasure[i];
            mGoItems[i].SetActive(true);
        }
        // The three branches mirror ChangeToEquip: no tier yet, a middle tier with both labels, or
        // max with the max-reached text on the right.
        if (mTreasureStrengthLv == 0)
        {
            GetAttributeChange(1, IntensifyMasterType.TreasureStrength);
            mAttributeLeft.text = "兩件寶物強化到" + xmlNextLevel.reach_level + "級\n獲得一次能力提升";
            mAttributeRight.text = "寶物強化大師" + (mTreasureStrengthLv + 1) + "級\n兩件寶物強化到" + xmlNextLevel.reach_level + "級" + mAttributeRightText;
            mAttributeTitleLabel.text = "寶物強化大師0級";
        }
        else if (mTreasureStrengthLv < mMaxTreasureLevel)
        {
            GetAttributeChange(mTreasureStrengthLv + 1, IntensifyMasterType.TreasureStrength);
            mAttributeLeft.text = "寶物強化大師" + mTreasureStrengthLv + "級\n兩件寶物強化到" + xmlNowLevel.reach_level + "級" + mAttributeLeftText;
            mAttributeRight.text = "寶物強化大師" + (mTreasureStrengthLv + 1) + "級\n兩件寶物強化到" + xmlNextLevel.reach_level + "級" + mAttributeRightText;
            mAttributeTitleLabel.text = "寶物強化大師" + mTreasureStrengthLv + "級";
        }
        else
        {
            GetAttributeChange(mMaxTreasureLevel, IntensifyMasterType.TreasureStrength);
            mAttributeLeft.text = "寶物強化大師" + this.mMaxTreasureLevel + "級\n兩件寶物強化到" + xmlNowLevel.reach_level + "級" + mAttributeLeftText;
            mAttributeRight.text = "已達上限";
            mAttributeTitleLabel.text =  "寶物強化大師" + this.mMaxTreasureLevel + "級";
        }
    }
    private void ChangeToEquipRefine()
    {
        mDescription.text = "點選裝備可直接精煉";
        GetNowLv();
        // Same index scheme as ChangeToTreasure: the current tier is at mEquipRefineLv - 1
        // (clamped to 0), and the next one is at mEquipRefineLv, clamped to the last row at max.
        XmlMaster xmlNowLevel = mXmlsEquipRefine[mEquipRefineLv - 1 < 0 ? 0 : mEquipRefineLv - 1];
        XmlMaster xmlNextLevel = mXmlsEquipRefine[mEquipRefineLv + 1 > mMaxEquipLevelRefine ? mMaxEquipLevelRefine - 1 : mEquipRefineLv];
        // Each equip cell's cap becomes the refine target that OnClickItem checks against the
        // item's refine value.
        for (var i = 0; i < mEquips.Count; i++)
        {
            if (mEquipRefineLv == mMaxEquipLevelRefine)
            {
                mItems[i].maxLevel = xmlNowLevel.reach_level;
            }
            else
            {
                mItems[i].maxLevel = xmlNextLevel.reach_level;
            }
            mItems[i].openType = IntensifyMasterType.EquipRefine;
            mItems[i].Data = mEquips[i];
            mGoItems[i].SetActive(true);
        }
        // The three branches mirror the other tabs: no tier yet, a middle tier, or max, each with
        // its own pair of labels and title.
        if (mEquipRefineLv == 0)
        {
            mAttributeLeft.text = "四件裝備精煉到" + xmlNextLevel.reach_level + "級\n獲得一次能力提升";
            GetAttributeChange(1, IntensifyMasterType.EquipRefine);
            mAttributeRight.text = "裝備精煉大師" + (mEquipRefineLv + 1) + "級\n四件精煉強化到" + xmlNextLevel.reach_level + "級" + mAttributeRightText;
            mAttributeTitleLabel.text = "裝備精煉大師0級";
        }
        else if (mEquipRefineLv < mMaxEquipLevelRefine)
        {
            GetAttributeChange(mEquipRefineLv + 1, IntensifyMasterType.EquipRefine);
            mAttributeLeft.text = "裝備精煉大師" + mEquipRefineLv + "級\n四件裝備精煉到" + xmlNowLevel.reach_level + "級" + mAttributeLeftText;
            mAttributeRight.text = "裝備精煉大師" + (mEquipRefineLv + 1) + "級\n四件裝備精煉到" + xmlNextLevel.reach_level + "級" + mAttributeRightText;
            mAttributeTitleLabel.text = "裝備精煉大師" + mEquipRefineLv + "級";
        }
        else
        {
            GetAttributeChange(mMaxEquipLevelRefine, IntensifyMasterType.EquipRefine);
            mAttributeLeft.text = "裝備精煉大師" + mEquipRefineLv + "級\n四件裝備強化到" + xmlNowLevel.reach_level + "級" + mAttributeLeftText;
            mAttributeRight.text = "已達上限";
            mAttributeTitleLabel.text = "裝備精煉大師" + this.mMaxEquipLevelRefine + "級";
        }
    }
    private void ChangeToTreasureRefine()
    {
        mDescription.text = "點選寶物可直接精煉";
        GetNowLv();
        // Same index scheme as the other list-based tabs; for example, level 1 of 3 reads index 0
        // as current and index 1 as next.
        XmlMaster xmlNowLevel = mXmlsTreasureRefine[mTreasureRefineLv - 1 < 0 ? 0 : mTreasureRefineLv - 1];
        XmlMaster xmlNextLevel = mXmlsTreasureRefine[mTreasureRefineLv + 1 > mMaxTreasureLevelRefine ? mMaxTreasureLevelRefine - 1 : mTreasureRefineLv];
        // Only as many cells as worn treasures are filled; the rest stay hidden from ResetAllItem.
        for (var i = 0; i < mTreasure.Count; i++)
        {
            if (mTreasureRefineLv == mMaxTreasureLevelRefine)
            {
                mItems[i].maxLevel = xmlNowLevel.reach_level;
            }
            else
            {
                mItems[i].maxLevel = xmlNextLevel.reach_level;
            }
            mItems[i].openType = IntensifyMasterType.TreasureRefine;
            mItems[i].Data = mTreasure[i];
            mGoItems[i].SetActive(true);
        }
        // The three branches follow the same pattern as ChangeToTreasure, using the refine tier
        // list and refine max.
        if (mTreasureRefineLv == 0)
        {
            mAttributeLeft.text = "兩件寶物精煉到" + xmlNextLevel.reach_level + "級\n獲得一次能力提升";
            GetAttributeChange(1, IntensifyMasterType.TreasureRefine);
            mAttributeRight.text = "寶物精煉大師" + (mTreasureRefineLv + 1) + "級\n兩件寶物精煉到" + xmlNextLevel.reach_level + "級" + mAttributeRightText;
            mAttributeTitleLabel.text = "寶物精煉大師0級";
        }
        else if (mTreasureRefineLv < mMaxTreasureLevelRefine)
        {
            GetAttributeChange(mTreasureRefineLv + 1, IntensifyMasterType.TreasureRefine);
            mAttributeLeft.text = "寶物精煉大師" + mTreasureRefineLv + "級\n兩件寶物精煉到" + xmlNowLevel.reach_level + "級" + mAttributeLeftText;
            mAttributeRight.text = "寶物精煉大師" + (mTreasureRefineLv + 1) + "級\n兩件寶物精煉到" + xmlNextLevel.reach_level + "級" + mAttributeRightText;
            mAttributeTitleLabel.text = "寶物精煉大師" + mTreasureRefineLv + "級";
        }
        else
        {
            GetAttributeChange(mMaxTreasureLevelRefine, IntensifyMasterType.TreasureRefine);
            mAttributeLeft.text = "寶物精煉大師" + mTreasureRefineLv + "級\n兩件寶物精煉到" + xmlNowLevel.reach_level + "級" + mAttributeLeftText;
            mAttributeRight.text = "已達上限";
            mAttributeTitleLabel.text = "寶物精煉大師" + this.mMaxTreasureLevelRefine + "級";
        }
    }
    /// <summary>
    /// Only the GameObjects are deactivated; the renderers keep their old Data and maxLevel until a
    /// ChangeTo method writes them again.
    /// </summary>
    private void ResetAllItem()
    {
        for (var i = 0; i < mItems.Count; i++)
        {
            mGoItems[i].SetActive(false);
        }
    }
    public void Show()
    {
        // The panel is made active first, so that turning the first tab on also turns off the tab
        // last left on (NGUI's group only reaches enabled toggles).
        this.gameObject.SetActive(true);
        if (mToggles != null && mToggles.Length > 0)
        {
            if (!mToggles[0].value)
            {
                mToggles[0].Set(true);
            }
        }
    }
    public void Hide()
    {
        // Goes through the close handler, so hiding the panel from code also plays the button
        // sound.
        OnClickClose();
    }
    private void OnClickClose()
    {
        AudioManager.PlayButtonSound();
        this.gameObject.SetActive(false);
    }
    private void OnChangeToggle()
    {
        AudioManager.PlayButtonSound();
        // Tabs are checked in the order 0, 2, 1, 3. The first toggle found on decides the branch,
        // because onChange also fires for the toggle that turned off.
        if (mToggles[0].value)
        {
            // Clearing the flag makes GetAttributeChange store a fresh baseline instead of popping
            // a gain tip for a simple tab switch.
            mIsNeedChange = false;
            ResetAllItem();
            ChangeToEquip();
            mToggleSelected = 0;
        }
        else if (mToggles[2].value)
        {
            // A treasure tab needs two worn treasures. With fewer, an alert is shown and the
            // previous tab is restored; mToggleSelected is not updated.
            if (mTreasure.Count < 2)
            {
                LabelAlert.Show("穿戴滿兩件寶物即可開啟寶物強化大師！");
                ResetToggle();
            }
            else
            {
                mIsNeedChange = false;
                ResetAllItem();
                ChangeToTreasure();
                mToggleSelected = 2;
            }
        }
        else if (mToggles[1].value)
        {
            mIsNeedChange = false;
            ResetAllItem();
            ChangeToEquipRefine();
            mToggleSelected = 1;
        }
        else if (mToggles[3].value)
        {

            if (mTreasure.Count < 2)
            {
                LabelAlert.Show("穿戴滿兩件寶物即可開啟寶物精煉大師！");
                ResetToggle();
            }
            else
            {
                mIsNeedChange = false;
                ResetAllItem();
                ChangeToTreasureRefine();
                mToggleSelected = 3;
            }
        }
    }

    /// <summary>
    /// 得到當前所有階段等級之和
    /// </summary>
    /// <param name="masterLevel"></param>
    private void GetAttributeChange(int masterLevel, IntensifyMasterType type)
    {
        mAttributeLeftText = string.Empty;
        mAttributeRightText = string.Empty;
        mResult.Clear();
        mNewResult.Clear();
        for (var i = 1; i <= masterLevel; i++)
        {
            XmlMaster xmlAttr;
            if (type ==  IntensifyMasterType.EquipStrength)
            {
                xmlAttr= mXmlsEquip[i - 1];
            }
            else if (type == IntensifyMasterType.TreasureStrength)
            {
                xmlAttr = mXmlsTreasure[i - 1];
            }
            else if (type == IntensifyMasterType.EquipRefine)
            {
                xmlAttr = mXmlsEquipRefine[i - 1];
            }
            else{
                xmlAttr = mXmlsTreasureRefine[i - 1];
            }
           
            // level_point is parsed as "id,value" pairs joined by "|". For example, "5,100|7,50"
            // adds 100 to attribute 5 and 50 to attribute 7. A malformed pair throws from
            // int.Parse or float.Parse.
            var attrs = xmlAttr.level_point.Split(new char[] { '|' });
            for (var j = 0; j < attrs.Length; j++)
            {
                var attr = attrs[j].Split(new char[] { ',' });
                var attrId = int.Parse(attr[0]);
                var attrValue = float.Parse(attr[1]);

                var xml = XmlModel.Get<XmlNumericBaseCell>(attrId);
                if (xml != null)
                {
                    // If the attribute id is not num_type 1, the raw value is divided by 1000 and
                    // rounded to three decimals, so 125 becomes 0.125, shown later as 12.5 after
                    // the ×100. Ids with no XmlNumericBaseCell keep the raw value.
                    var value = xml.num_type == 1f ? attrValue : float.Parse((attrValue / 1000).ToString("#0.000"));
                    attrValue = value;
                }
                AddAttribute(mResult, attrId, attrValue);
                // Only the last tier in the loop feeds mNewResult. With tiers 1 and 2 each giving
                // "5,100", mResult[5] is 200 and mNewResult[5] is 100.
                if (i == masterLevel)
                {
                    AddNewAttribute(mNewResult, attrId, attrValue);
                }
            }
        }
        // Text is only built while visible, and only for positive totals. Each line is display
        // name, "+", value (×100 unless num_type is 1), and a percent sign for num_type 2 or 3.
        if (this.gameObject.activeSelf)
        {
            foreach (KeyValuePair<int, float> v in mResult)
            {
                var xml = XmlModel.Get<XmlNumericBaseCell>(v.Key);
                if (v.Value > 0)
                {
                    mAttributeLeftText += "\n";
                    mAttributeRightText += "\n";
                    // The left label shows the full total when the active tab is at max. Otherwise
                    // it shows the total minus the top tier, which is the bonus already earned;
                    // with the example above it shows +100.
                    if (mToggles[0].value)
                    {
                        if (mEquipStrengthLv == mMaxEquipLevel)
                            mAttributeLeftText += xml.display + "+" + (xml.num_type == 1 ? v.Value : v.Value * 100) + (xml.num_type == 2 || xml.num_type == 3 ? "%" : string.Empty);
                        else
                            mAttributeLeftText += xml.display + "+" + (xml.num_type == 1 ? v.Value - mNewResult[v.Key] : float.Parse(((v.Value - mNewResult[v.Key]).ToString("#0.000"))) * 100) + (xml.num_type == 2 || xml.num_type == 3 ? "%" : string.Empty);
                    }
                    else if (mToggles[1].value)
                    {
                        if (mEquipRefineLv == mMaxEquipLevelRefine)
                            mAttributeLeftText += xml.display + "+" + (xml.num_type == 1 ? v.Value : v.Value * 100) + (xml.num_type == 2 || xml.num_type == 3 ? "%" : string.Empty);
                        else
                            mAttributeLeftText += xml.display + "+" + (xml.num_type == 1 ? v.Value - mNewResult[v.Key] : float.Parse(((v.Value - mNewResult[v.Key]).ToString("#0.000"))) * 100) + (xml.num_type == 2 || xml.num_type == 3 ? "%" : string.Empty);
                    }
                    else if (mToggles[2].value)
                    {
                        if (mTreasureStrengthLv == mMaxTreasureLevel)
                            mAttributeLeftText += xml.display + "+" + (xml.num_type == 1 ? v.Value : v.Value * 100) + (xml.num_type == 2 || xml.num_type == 3 ? "%" : string.Empty);
                        else
                            mAttributeLeftText += xml.display + "+" + (xml.num_type == 1 ? v.Value - mNewResult[v.Key] : float.Parse(((v.Value - mNewResult[v.Key]).ToString("#0.000"))) * 100) + (xml.num_type == 2 || xml.num_type == 3 ? "%" : string.Empty);
                    }
                    else if (mToggles[3].value)
                    {
                        if (mTreasureRefineLv == mMaxTreasureLevelRefine)
                            mAttributeLeftText += xml.display + "+" + (xml.num_type == 1 ? v.Value : v.Value * 100) + (xml.num_type == 2 || xml.num_type == 3 ? "%" : string.Empty);
                        else
                            mAttributeLeftText += xml.display + "+" + (xml.num_type == 1 ? v.Value - mNewResult[v.Key] : float.Parse(((v.Value - mNewResult[v.Key]).ToString("#0.000"))) * 100) + (xml.num_type == 2 || xml.num_type == 3 ? "%" : string.Empty);
                    }
                   
                    // The right label shows the earned total, then the next tier's gain inside an
                    // NGUI [00FF00]...[-] color tag; for the example above that is
                    // "+100[00FF00](+100)[-]".
                    mAttributeRightText += xml.display + "+" + (xml.num_type == 1 ? v.Value - mNewResult[v.Key] : float.Parse(((v.Value - mNewResult[v.Key]).ToString("#0.000"))) * 100) + (xml.num_type == 2 || xml.num_type == 3 ? "%" : string.Empty)
                        + "[00FF00](+" + (xml.num_type == 1 ? mNewResult[v.Key] : mNewResult[v.Key] * 100) + (xml.num_type == 2 || xml.num_type == 3 ? "%)[-]" : ")[-]");
                }
            }
        }
        // mIsNeedChange is only true after UpdateItems or CommitData pick up
        // isNeedShowIntensifyAttribute, and OnChangeToggle clears it. So only refreshes triggered
        // from the model compare against the baseline; tab switches reset the baseline.
        if (mIsNeedChange)
        {
            mNewAttribute.Clear();
            foreach (var newValue in mResult)
            {
                if (mNewAttribute.ContainsKey(newValue.Key))
                {
                    mNewAttribute[newValue.Key] = newValue.Value;
                }
                else
                {
                    mNewAttribute.Add(newValue.Key, newValue.Value);
                }
            }
            CheckHasAttributeChange();
        }
        else
        {
            mOldAttribute.Clear();
            foreach (var oldValue in mResult)
            {
                if (mOldAttribute.ContainsKey(oldValue.Key))
                {
                    mOldAttribute[oldValue.Key] = oldValue.Value;
                }
                else
                {
                    mOldAttribute.Add(oldValue.Key, oldValue.Value);
                }
            }
        }

    }

    /// <summary>
    /// 值域變化提示
    /// </summary>
    private void CheckHasAttributeChange()
    {
        string label = string.Empty;
        // Stays true until the first line is written, so the newline separator only goes between
        // lines, never before the first.
        var isNotStart = true;
        foreach (KeyValuePair<int, float> newValue in mNewAttribute)
        {
            var xml = XmlModel.Get<XmlNumericBaseCell>(newValue.Key);
            if (newValue.Value > 0)
            {
                if (!mOldAttribute.ContainsKey(newValue.Key))
                {
                    if (newValue.Value > 0)
                    {
                        if (!isNotStart)
                        {
                            label += "\n";
                        }
                        label += xml.display + "+" + (xml.num_type == 1 ? newValue.Value : newValue.Value * 100) + (xml.num_type == 2 || xml.num_type == 3 ? "%" : string.Empty);
                        isNotStart = false;
                    }
                }
                // 數值為正,新舊並存
                else
                {
                    // Only increases count. For example, an old 200 and a new 300 for a num_type 1
                    // attribute adds "+100"; a drop or no change adds nothing.
                    if (newValue.Value - mOldAttribute[newValue.Key] > 0)
                    {
                        if (!isNotStart)
                        {
                            label += "\n";
                        }
                        label += xml.display + "+" + (xml.num_type == 1 ? newValue.Value - mOldAttribute[newValue.Key] : (newValue.Value - mOldAttribute[newValue.Key]) * 100) + (xml.num_type == 2 || xml.num_type == 3 ? "%" : string.Empty);
                        isNotStart = false;
                    }
                }
            }
        }
        if (label != string.Empty)
        {
            string updateTips = "強化大師等級提升\n" + label;
            // After a one-key intensify, the tip waits 1.5 seconds instead of 0.1, and the flag is
            // cleared so that only the first tip after it gets the longer delay.
            if (mFormationModel.isAfterOneKeyIntensify)
            {
                UpdateManager.GetInstance().DelayCall(() => { LabelPopup.Show(updateTips); }, 1.5f);
            }
            else
            {
                UpdateManager.GetInstance().DelayCall(() => { LabelPopup.Show(updateTips); }, .1f);
            }
            mFormationModel.isAfterOneKeyIntensify = false;
        }
    }
    /// <summary>
    /// Splits every XmlMaster row into the four tier lists by reach_target 1 to 4, keeping the
    /// order GetAll returns; other values are ignored. Each list's max level is the level_level of
    /// its last row, so all four lists must be non-empty or the index throws.
    /// </summary>
    private void GetEquipLastMasterXml()
    {
        var masters = XmlModel.GetAll<XmlMaster>();
        for (var i = 0; i < masters.Count; i++)
        {
            if (masters[i].reach_target == 1)
            {
                mXmlsEquip.Add(masters[i]);
            }
            else if (masters[i].reach_target == 2)
            {
                mXmlsTreasure.Add(masters[i]);
            }
            else if (masters[i].reach_target == 3)
            {
                mXmlsEquipRefine.Add(masters[i]);
            }
            else if (masters[i].reach_target == 4)
            {
                mXmlsTreasureRefine.Add(masters[i]);
            }
        }
        mMaxEquipLevel = mXmlsEquip[mXmlsEquip.Count - 1].level_level;
        mMaxTreasureLevel = mXmlsTreasure[mXmlsTreasure.Count - 1].level_level;
        mMaxEquipLevelRefine = mXmlsEquipRefine[mXmlsEquipRefine.Count-1].level_level;
        mMaxTreasureLevelRefine = mXmlsTreasureRefine[mXmlsTreasureRefine.Count - 1].level_level;
    }
    //type=equip treasure
    private int GetNowMasterLevel(string type)
    {
        if (type == "equip")
        {
            int level = 0;
            // Example: equip levels 30, 42, 25 and 40 give a minimum of 25. With reach levels 20,
            // 40 and 60 at level_level 1, 2 and 3, the scan from the end skips 60 and 40 and
            // returns 1.
            for (var i = 0; i < mEquips.Count; i++)
            {
                if (i == 0)
                {
                    level = mEquips[0].level;
                }
                else
                {
                    if (level > mEquips[i].level)
                        level = mEquips[i].level;
                }
            }
            int result = 0;
            for (var i = mXmlsEquip.Count - 1; i >= 0; i--)
            {
                if (level >= mXmlsEquip[i].reach_level)
                {
                    return mXmlsEquip[i].level_level;
                }
            }
            return result;
        }
        else if (type == "treasure")
        {
            int level = 0;
            for (var i = 0; i < mTreasure.Count; i++)
            {
                if (i == 0)
                {
                    level = mTreasure[0].level;
                }
                else
                {
                    if (level > mTreasure[i].level)
                        level = mTreasure[i].level;
                }
            }
            int result = 0;
            for (var i = mXmlsTreasure.Count - 1; i >= 0; i--)
            {
                if (level >= mXmlsTreasure[i].reach_level)
                {
                    return mXmlsTreasure[i].level_level;
                }
            }
            return result;
        }
        else if (type == "equipRefine")
        {
            // This branch tracks the whole equip with the lowest refine in tempEquip rather than
            // an int. An empty equip list leaves tempEquip as it was, but GetNowLv only calls this
            // branch with four or more equips.
            for (var i = 0; i < mEquips.Count; i++)
            {
                if (i == 0)
                {
                    tempEquip = mEquips[0];
                }
                else
                {
                    if (tempEquip.refine > mEquips[i].refine)
                        tempEquip = mEquips[i];
                }
            }
            int result = 0;
            for (var i = mXmlsEquipRefine.Count - 1; i >= 0; i--)
            {
                if (tempEquip.refine >= mXmlsEquipRefine[i].reach_level)
                {
                    return mXmlsEquipRefine[i].level_level;
                }
            }
            return result;
        }
        else if (type == "treasureRefine")
        {
            // Treasure refine uses the same minimum scan as treasure level, but on the refine
            // field and the refine tier list.
            int level = 0;
            for (var i = 0; i < mTreasure.Count; i++)
            {
                if (i == 0)
                {
                    level = mTreasure[0].refine;
                }
                else
                {
                    if (level > mTreasure[i].refine)
                        level = mTreasure[i].refine;
                }
            }
            int result = 0;
            for (var i = mXmlsTreasureRefine.Count - 1; i >= 0; i--)
            {
                if (level >= mXmlsTreasureRefine[i].reach_level)
                {
                    return mXmlsTreasureRefine[i].level_level;
                }
            }
            return result;
        }
        return 0;
    }
}
