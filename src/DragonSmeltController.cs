/*
 * Drives a dismantling screen that fills up to ten material slots with heroes or equipment, or up
 * to five with treasures, and sends the chosen ids to the server. Each category handler gathers
 * eligible items from GlobalModel, sorts them by quality, appends them to the shared mSelectItems
 * list, and redraws the slots through SetMaterial. SetMaterial also sets mNeedTip and builds the
 * tip strings through SetTips. OnClickSmelt then either confirms through an Alert or calls DoSmelt
 * directly. DoSmelt sends mType and the comma-joined mSmelt_list through DragonModel. A manual
 * pick from DragonSelectController returns through OnSmelt, and Clean resets the slots and tip
 * state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class DragonSmeltController : Controller
{
    /// <summary>
    /// Category codes held in mMajorType and passed to DragonSelectController; mType uses its own
    /// codes 1, 2 and 3 for the request.
    /// </summary>
    private const int ObdenixType_Hero = 7;
    private const int ObdenixType_Equip = 1;
    private const int ObdenixType_Treasure = 3;

    private UIButton mBtnExplain;
    private DragonSmeltExplainController mExplain;
    private GameObject mMaterials;
    private DragonMaterial[] mMaterialRenders;
    private UIButton mBtnSmelt;
    private TweenScale mTweenScale;
    private Transform mBg;
    private UILabel desc;

    /// <summary>
    /// Starts on the hero category, so SetDesc in Start shows the hero hint and OnMutiAdd first
    /// refills heroes.
    /// </summary>
    private int mMajorType = ObdenixType_Hero;
    private UIButton mBtnHero;
    private UIButton mBtnEquip;
    private UIButton mBtnTreasure;
    private UIButton mBtnMutiAdd;
    private UIButton mBtnShop;

    private DragonModel mDragonModel;
    /// <summary>
    /// Mixed-type ArrayList of the current selection; the category handlers clear it when its first
    /// element belongs to another category, so it normally holds one kind only.
    /// </summary>
    private ArrayList mSelectItems;

    private int mType;
    /// <summary>
    /// Set to 1 by SetMaterial when any rendered item has quality 5 or more; OnClickSmelt then asks
    /// for confirmation before DoSmelt.
    /// </summary>
    private int mNeedTip;

    /// <summary>
    /// Ids of the selection, each followed by a comma, for example "12,15,"; this exact string is
    /// sent as smelt_list.
    /// </summary>
    private string mSmelt_list = string.Empty;
    /// <summary>
    /// Tip text is split into a header (mStrDesc), an appended list of item names (mStrNeedTips)
    /// and a closing question (mStrEnd), joined only when the Alert is shown.
    /// </summary>
    private string mStrNeedTips = string.Empty;
    private string mStrDesc = string.Empty;
    private string mStrEnd = string.Empty;

    protected override void Start()
    {
        base.Start();
       
        Transform panel = UnityHelper.Get<Transform>(transform, "Bottom");
        // Anchors the bottom tab bar to the screen height; with RealHeight 960 it sits at y = -960
        // + 160 - 10 = -810.
        panel.localPosition = new Vector3(0, -Config.RealHeight + 160 - 10, 0);

        mDragonModel = ModelManager.GetModel<DragonModel>();
        
        mBtnExplain = UnityHelper.Get<UIButton>(transform, "Border/BtnExplain");
        mExplain = UnityHelper.Get<DragonSmeltExplainController>(transform, "Explain");
        EventDelegate.Add(mBtnExplain.onClick, OnClickExplain);
        
        mBtnSmelt = UnityHelper.GetButton(transform, "Materials/btnPnl/BtnSmelt");
        // The smelt button stays disabled until a handler has put at least one item into the
        // selection.
        mBtnSmelt.isEnabled = false;        
        EventDelegate.Add(mBtnSmelt.onClick, OnClickSmelt);
        
        mTweenScale = mBtnSmelt.GetComponentInChildren<TweenScale>();
        SetTweenScale(mBtnSmelt.isEnabled);
        
        mMaterials = UnityHelper.GetObject(transform, "Materials");
        mMaterialRenders = mMaterials.GetComponentsInChildren<DragonMaterial>();
        // Every slot opens the same selection dialog, so the clicked slot's index is not used.
        for (int i = 0; i < mMaterialRenders.Length; ++i)
        {
            UIEventListener.Get(mMaterialRenders[i].gameObject).onClick = OnClickRender;
        }
        
        mBtnHero = UnityHelper.GetButton(transform, "Bottom/BtnHero");
        EventDelegate.Add(mBtnHero.onClick, OnClickHero);
        mBtnEquip = UnityHelper.GetButton(transform, "Bottom/BtnEquip");
        EventDelegate.Add(mBtnEquip.onClick, OnClickEquip);
        mBtnTreasure = UnityHelper.GetButton(transform, "Bottom/BtnTreasure");
        EventDelegate.Add(mBtnTreasure.onClick, OnClickTreasure);
        
        mBtnShop = UnityHelper.GetButton(transform, "Border/BtnShop");
        EventDelegate.Add(mBtnShop.onClick, OnClickShop);
        mBtnMutiAdd = UnityHelper.GetButton(mMaterials, "btnPnl/BtnMutiAdd");
        EventDelegate.Add(mBtnMutiAdd.onClick, OnMutiAdd);
        
        mSelectItems = new ArrayList();
        
        //BgSmelt
        mBg = UnityHelper.Get<Transform>(transform, "Materials/Bg");
        Transform Sprite = UnityHelper.Get<Transform>(mBg, "Sprite");
        Transform Sprite2 = UnityHelper.Get<Transform>(mBg, "Bg/Sprite");
        desc = UnityHelper.GetLabel(mBg, "Label");
        SetDesc();

        // Tall screens get full-size slots in two rows, with indices 0 to 4 at y -205 and 5 onward
        // at -323. Shorter screens scale the slots and backgrounds to 0.8 and raise the rows to
        // -155 and -247.
        if (Config.RealHeight > 970f)
        {
            for (int i = 0; i < mMaterialRenders.Length; ++i)
            {
                mMaterialRenders[i].transform.localScale = Vector3.one;
                mMaterialRenders[i].transform.localPosition = new Vector3(mMaterialRenders[i].transform.localPosition.x, i > 4 ? -323 : -205);
            }
            Sprite.localScale = Vector3.one;
            Sprite2.localScale = Vector3.one;
            desc.transform.localPosition = new Vector3(desc.transform.localPosition.x, 190);
        }
        else
        {
            for (int i = 0; i < mMaterialRenders.Length; ++i)
            {
                mMaterialRenders[i].transform.localScale = new Vector3(0.8f, 0.8f);
                mMaterialRenders[i].transform.localPosition = new Vector3(mMaterialRenders[i].transform.localPosition.x, i > 4 ? -247 : -155);
            }
            Sprite.localScale = new Vector3(0.8f, 0.8f);
            Sprite2.localScale = new Vector3(0.8f, 0.8f);
            desc.transform.localPosition = new Vector3(desc.transform.localPosition.x, 160);
        }
    }

    /// <summary>
    /// Restarts the smelt button's tween each call. When enabled, it pulses between the start scale
    /// and 1.2 in ping-pong. When disabled, it plays once back to scale 1 so the button settles.
    /// </summary>
    private void SetTweenScale(bool Bool)
    {
        if (Bool)
        {
            mTweenScale.to = new Vector3(1.2f, 1.2f, 1.2f);
            mTweenScale.style = UITweener.Style.PingPong;
        }
        else
        {
            mTweenScale.to = Vector3.one;
            mTweenScale.style = UITweener.Style.Once;
        }
        mTweenScale.ResetToBeginning();
        mTweenScale.PlayForward();
    }

    public void SetVistable(bool Bool)
    {
        // Only acts while this object is active in its own right, so calls made while it is hidden
        // leave the button and background as they were.
        if (gameObject.activeSelf)
        {
            mBtnSmelt.gameObject.SetActive(Bool);
            mBg.gameObject.SetActive(Bool);
        }
    }
    
    private void OnClickShop()
    {
        AudioManager.GetInstance().PlaySound("icon_button");
        ModuleManager.Show("SecretStore");
    }
    
    /// <summary>
    /// Re-runs the current category's auto-fill. In the treasure category nothing happens.
    /// </summary>
    private void OnMutiAdd()
    {
        if (mMajorType == ObdenixType_Hero)
        {
            OnClickHero();
        }
        else if (mMajorType == ObdenixType_Equip)
        {
            OnClickEquip();
        }
    }

    private void OnClickHero()
    {
        AudioManager.PlayButtonSound();

        // Drops a selection left over from another category, so the HeroValue casts below never
        // meet equipment or treasure entries.
        if (mSelectItems.Count >= 1)
        {
            if ((mSelectItems[0] is CopyEquipValue) || (mSelectItems[0] is TreasureValue))
            {
                mSelectItems.Clear();
            }
        }

        mBtnSmelt.isEnabled = false;
        SetTweenScale(mBtnSmelt.isEnabled);

        // Request code for heroes; the tip state is reset here because SetMaterial rebuilds it for
        // every rendered slot.
        mType = 1;
        mSmelt_list = string.Empty;
        mStrNeedTips = string.Empty;
        mMajorType = ObdenixType_Hero;
        mNeedTip = 0;

        GlobalModel model = ModelManager.GetModel<GlobalModel>();
        List<HeroValue> DragonHeroList = new List<HeroValue>();
        
        List<HeroValue> values = model.Heroes;
        foreach (HeroValue value in values)
        {
            XmlHero xml = XmlModel.Get<XmlHero>(value.hero_id);

            // Only heroes whose is_on is 8, relive_level is 0, isLock is 0 and whose table entry
            // has decompose_able 1 are candidates.
            if (value.is_on == 8 && value.relive_level == 0 && xml.decompose_able == 1 && value.isLock == 0)
            {
                DragonHeroList.Add(value);

                // Removes a candidate that is already selected, so keeping earlier picks never
                // adds the same htid twice.
                for (int i = 0; i < mSelectItems.Count; ++i)
                {
                    if (mSelectItems[i] != null)
                    {
                        HeroValue dmhero = mSelectItems[i] as HeroValue;
                        if (dmhero.htid == value.htid)
                        {
                            DragonHeroList.Remove(value);
                        }
                    }
                }
            }
        }

        // Ascending qualifications, so the lowest-ranked heroes fill the free slots first.
        IOrderedEnumerable<HeroValue> TempList = DragonHeroList.OrderBy((a) => XmlModel.Get<XmlHero>(a.hero_id).qualifications);
        ArrayList VaildList = new ArrayList();
        foreach (HeroValue value in TempList)
        {
            VaildList.Add(value);
        }

        // Takes the smaller of the candidate count and the free slots out of ten; with 3 selected
        // and 12 candidates, 7 are added.
        int TmpCount = DragonHeroList.Count > 10 - mSelectItems.Count ? 10 - mSelectItems.Count : DragonHeroList.Count;

        for (int i = 0; i < TmpCount; ++i)
        {
            mSelectItems.Add(VaildList[i]);
        }
        
        for (int i = 0; i < mMaterialRenders.Length; ++i)
        {
            if (mSelectItems != null)
            {
                if (i < mSelectItems.Count)
                {
                    SetMaterial(i);
                }
                else
                {
                    mMaterialRenders[i].SetData(null);
                }
            }
            else
            {
                mMaterialRenders[i].SetData(null);
            }
        }

        // mSmelt_list is rebuilt from the whole selection, earlier picks included, after it was
        // emptied above.
        for (int i = 0; i < mSelectItems.Count; ++i)
        {
            HeroValue hero = mSelectItems[i] as HeroValue;
            if (hero != null)
            {
                mSmelt_list += hero.htid + ",";
            }
        }

        // With no selection, an alert is shown and the smelt button stays disabled.
        if (mSelectItems.Count <= 0)
        {
            LabelAlert.Show("目前沒有符合分解條件的英雄", null);
            return;
        }

        mBtnSmelt.isEnabled = true;
        SetTweenScale(mBtnSmelt.isEnabled);
    }

    private void OnClickEquip()
    {
        AudioManager.PlayButtonSound();
        
        if (mSelectItems.Count >= 1)
        {
            // Same flow as OnClickHero, but for backup equipment wrapped in CopyEquipValue copies
            // and matched on etid.
            if ((mSelectItems[0] is HeroValue) || (mSelectItems[0] is TreasureValue))
            {
                mSelectItems.Clear();
            }
        }
        
        mBtnSmelt.isEnabled = false;
        SetTweenScale(mBtnSmelt.isEnabled);

        mType = 2;
        mSmelt_list = string.Empty;
        mStrNeedTips = string.Empty;
        mMajorType = ObdenixType_Equip;
        mNeedTip = 0;
        
        GlobalModel model = ModelManager.GetModel<GlobalModel>();
        List<CopyEquipValue> DragonEquipList = new List<CopyEquipValue>();
        List<EquipValue> equips = model.GetBackupEquips();
        foreach (EquipValue value in equips)
        {
            XmlItemArm xml = XmlModel.Get<XmlItemArm>(value.item_id);
            
            // Only decompose_able in the item table filters equipment here, with no state checks
            // on the item itself.
            if (xml.decompose_able == 1)
            {
                CopyEquipValue copyvalue = new CopyEquipValue();
                copyvalue.copy(value);
                DragonEquipList.Add(copyvalue);

                for (int i = 0; i < mSelectItems.Count; ++i)
                {
                    if (mSelectItems[i] != null)
                    {
                        CopyEquipValue dmequip = mSelectItems[i] as CopyEquipValue;
                        if (dmequip.etid == copyvalue.etid)
                        {
                            DragonEquipList.Remove(copyvalue);
                        }
                    }
                }
            }
        }
        
        IOrderedEnumerable<CopyEquipValue> TempList = DragonEquipList.OrderBy((a) => XmlModel.Get<XmlItemArm>(a.item_id).quality);
        ArrayList VaildList = new ArrayList();
        foreach (CopyEquipValue value in TempList)
        {
            VaildList.Add(value);
        }
        
        // Same ten-slot cap as for heroes: min(candidates, 10 - already selected).
        int TmpCount = DragonEquipList.Count > 10 - mSelectItems.Count ? 10 - mSelectItems.Count : DragonEquipList.Count;

        for (int i = 0; i < TmpCount; ++i)
        {
            mSelectItems.Add(VaildList[i]);
        }
        
        for (int i = 0; i < mMaterialRenders.Length; ++i)
        {
            if (mSelectItems != null)
            {
                if (i < mSelectItems.Count)
                {
                    SetMaterial(i);
                }
                else
                {
                    mMaterialRenders[i].SetData(null);
                }
            }
            else
            {
                mMaterialRenders[i].SetData(null);
            }
        }
        
        for (int i = 0; i < mSelectItems.Count; ++i)
        {
            CopyEquipValue cequip = mSelectItems[i] as CopyEquipValue;
            if (cequip != null)
            {
                mSmelt_list += cequip.etid + ",";
            }
        }
        
        if (mSelectItems.Count <= 0)
        {
            LabelAlert.Show("目前沒有符合分解條件的裝備", null);
            return;
        }
        
        mBtnSmelt.isEnabled = true;
        SetTweenScale(mBtnSmelt.isEnabled);
    }

    private void OnClickTreasure()
    {
        AudioManager.PlayButtonSound();
        
        if (mSelectItems.Count >= 1)
        {
            if ((mSelectItems[0] is HeroValue) || (mSelectItems[0] is CopyEquipValue))
            {
                mSelectItems.Clear();
            }
        }
        
        mBtnSmelt.isEnabled = false;
        SetTweenScale(mBtnSmelt.isEnabled);
        
        mType = 3;
        mSmelt_list = string.Empty;
        mStrNeedTips = string.Empty;
        mMajorType = ObdenixType_Treasure;
        mNeedTip = 0;
        
        GlobalModel model = ModelManager.GetModel<GlobalModel>();
        List<TreasureValue> DragonTreasureList = new List<TreasureValue>();

        // The selection is emptied unconditionally here, so the duplicate check below finds
        // nothing. The five-slot cap therefore applies to a fresh list, giving at most five
        // treasures.
        mSelectItems.Clear();
        foreach (TreasureValue value in model.Treasures)
        {
            XmlItemTreasure xml = XmlModel.Get<XmlItemTreasure>(value.item_id);
            
            // Candidates must have hpos 0, refine 0 and can_smelt 1 in the item table.
            if (value.hpos == 0 && value.refine == 0 && xml.can_smelt == 1)
            {
                DragonTreasureList.Add(value);
                
                for (int i = 0; i < mSelectItems.Count; ++i)
                {
                    if (mSelectItems[i] != null)
                    {
                        TreasureValue dmtreasure = mSelectItems[i] as TreasureValue;
                        if (dmtreasure.etid == value.etid)
                        {
                            DragonTreasureList.Remove(value);
                        }
                    }
                }
            }
        }

        IOrderedEnumerable<TreasureValue> TempList = DragonTreasureList.OrderBy((a) => XmlModel.Get<XmlItemTreasure>(a.item_id).quality);
        ArrayList VaildList = new ArrayList();
        foreach (TreasureValue value in TempList)
        {
            VaildList.Add(value);
        }
        
        // Treasures are capped at five slots: min(candidates, 5 - selected), which after the clear
        // above is min(candidates, 5).
        int TmpCount = DragonTreasureList.Count > 5 - mSelectItems.Count ? 5 - mSelectItems.Count : DragonTreasureList.Count;
        
        for (int i = 0; i < TmpCount; ++i)
        {
            mSelectItems.Add(VaildList[i]);
        }
        
        for (int i = 0; i < mMaterialRenders.Length; ++i)
        {
            if (mSelectItems != null)
            {
                if (i < mSelectItems.Count)
                {
                    SetMaterial(i);
                }
                else
                {
                    mMaterialRenders[i].SetData(null);
                }
            }
            else
            {
                mMaterialRenders[i].SetData(null);
            }
        }
        
        for (int i = 0; i < mSelectItems.Count; ++i)
        {
            TreasureValue treasure = mSelectItems[i] as TreasureValue;
            
            if (treasure != null)
            {
                mSmelt_list += treasure.etid + ",";
            }
        }
        
        if (mSelectItems.Count <= 0)
        {
            LabelAlert.Show("目前沒有符合分解條件的寶物", null);
            return;
        }
        
        mBtnSmelt.isEnabled = true;
        SetTweenScale(mBtnSmelt.isEnabled);
    }

    /// <summary>
    /// Called once a smelt request has completed, to empty the slots and the tip state.
    /// </summary>
    public void OnStartSmeltResult()
    {
        Clean();
    }

    private void OnClickSmelt()
    {
        // When a high-quality item is selected, DoSmelt becomes the Alert's callback, so the
        // request is only sent if the dialog reports 1u.
        if (mNeedTip == 1)
        {
            Alert.Show(mStrDesc + mStrNeedTips + mStrEnd, "提示", 1u, null, DoSmelt);
            return;
        }
        DoSmelt(1u);
    }

    /// <summary>
    /// Only detail 1u sends a request. OnClickSmelt passes 1u directly when no confirmation is
    /// needed.
    /// </summary>
    private void DoSmelt(uint detail)
    {
        if (detail == 1u)
        {
            ASObject args = new ASObject();
            args["type"] = mType;
            args["smelt_list"] = mSmelt_list;
            mDragonModel.DoStartSmeltRequest(args);
        }
    }

    private void OnClickRender(GameObject go)
    {
        // Passes the live mSelectItems list and OnSmelt as the callback, with "Smelt" as the event
        // key OnSmelt checks.
        DragonSelectController.Show(mMajorType, OnSmelt, "Smelt", mSelectItems);
    }

    /// <summary>
    /// Callback from the selection dialog. sender must be a boxed int category code and data an
    /// ArrayList of chosen items; both are cast without checks.
    /// </summary>
    private void OnSmelt(string type, object sender, object data)
    {
        if (type == "Smelt")
        {
            mSmelt_list = string.Empty;
            mStrNeedTips = string.Empty;
            mType = 0;
            mNeedTip = 0;

            // A new list replaces the old one, so the caller's ArrayList is copied rather than
            // shared.
            mSelectItems = new ArrayList();
            ArrayList equips = (ArrayList)data;
            for(int i=0;i < equips.Count;++i)
            {
                mSelectItems.Add(equips[i]);
            }

            mMajorType = (int)sender;

            // The button is enabled even when the returned list is empty.
            mBtnSmelt.isEnabled = true;
            SetTweenScale(mBtnSmelt.isEnabled); 
            // Redraws the slots and rebuilds mType and mSmelt_list for the returned category. For
            // an unrecognised code, mType stays 0 and the list stays empty.
            if (mMajorType == ObdenixType_Hero)
            {
                for (int i = 0; i < mMaterialRenders.Length; ++i)
                {
                    if (mSelectItems != null)
                    {
                        if (i < mSelectItems.Count)
                        {
                            SetMaterial(i);
                        }
                        else
                        {
                            mMaterialRenders[i].SetData(null);
                        }
                    }
                    else
                    {
                        mMaterialRenders[i].SetData(null);
                    }
                }

                mType = 1;
                
                for (int i = 0; i < mSelectItems.Count; ++i)
                {
                    HeroValue hero = mSelectItems[i] as HeroValue;
                    
                    if (hero != null)
                    {
                        mSmelt_list += hero.htid + ",";
                    }
                }
            }
            if (mMajorType == ObdenixType_Equip)
            {
                for (int i = 0; i < mMaterialRenders.Length; ++i)
                {
                    if (mSelectItems != null)
                    {
                        if (i < mSelectItems.Count)
                        {
                            SetMaterial(i);
                        }
                        else
                        {
                            mMaterialRenders[i].SetData(null);
                        }
                    }
                    else
                    {
                        mMaterialRenders[i].SetData(null);
                    }
                }

                mType = 2;
                
                for (int i = 0; i < mSelectItems.Count; ++i)
                {
                    CopyEquipValue ceq = mSelectItems[i] as CopyEquipValue;
                    
                    if (ceq != null)
                    {
                        mSmelt_list += ceq.etid + ",";
                    }
                }
            }
            if (mMajorType == ObdenixType_Treasure)
            {
                for (int i = 0; i < mMaterialRenders.Length; ++i)
                {
                    if (mSelectItems != null)
                    {
                        if (i < mSelectItems.Count)
                        {
                            SetMaterial(i);
                        }
                        else
                        {
                            mMaterialRenders[i].SetData(null);
                        }
                    }
                    else
                    {
                        mMaterialRenders[i].SetData(null);
                    }
                }

                mType = 3;
                
                for (int i = 0; i < mSelectItems.Count; ++i)
                {
                    TreasureValue treasure = mSelectItems[i] as TreasureValue;
                    
                    if (treasure != null)
                    {
                        mSmelt_list += treasure.etid + ",";
                    }
                }
            }
        }
    }

    private void OnClickExplain()
    {
        AudioManager.GetInstance().PlaySound("icon_button");
        mExplain.gameObject.SetActive(true);
    }

    /// <summary>
    /// Can run before Start. The Unity null check on mBtnSmelt and the null check on mSelectItems
    /// skip the UI and list work in that case. mSmelt_list and mType are left as they were.
    /// </summary>
    public void Clean()
    {
        if (mBtnSmelt)
        {
            mBtnSmelt.isEnabled = false;
            SetTweenScale(mBtnSmelt.isEnabled);

            for (int i = 0; i < mMaterialRenders.Length; ++i)
            {
                mMaterialRenders[i].SetData(null);
            }
        }

        if (mSelectItems != null)
        {
            mSelectItems.Clear();
        }
        mStrNeedTips = string.Empty;
        mStrDesc = string.Empty;
        mStrEnd = string.Empty;
        mNeedTip = 0;
    }

    /// <summary>
    /// Renders slot i from mSelectItems[i] using mMajorType to pick the cast. An item of the wrong
    /// type is skipped, leaving that slot's previous data. Quality 5 or more turns on the
    /// confirmation prompt.
    /// </summary>
    private void SetMaterial(int i)
    {
        if (mMajorType == ObdenixType_Hero)
        {
            HeroValue hero = mSelectItems[i] as HeroValue;
            if (hero != null)
            {
                mMaterialRenders[i].SetData(mSelectItems[i] as HeroValue);
                XmlHero xml = XmlModel.Get<XmlHero>(hero.hero_id);
                if (xml.quality >= 5)
                {
                    mNeedTip = 1;
                    SetTips(hero.hero_id);
                }
            }
        }
        if (mMajorType == ObdenixType_Equip)
        {
            CopyEquipValue equip = mSelectItems[i] as CopyEquipValue;
            if (equip != null)
            {
                mMaterialRenders[i].SetData(mSelectItems[i] as CopyEquipValue);
                XmlItemArm xml = XmlModel.Get<XmlItemArm>(equip.item_id);
                if (xml.quality >= 5)
                {
                    mNeedTip = 1;
                    SetTips(equip.item_id);
                }
            }
        }
        if (mMajorType == ObdenixType_Treasure)
        {
            TreasureValue treasure = mSelectItems[i] as TreasureValue;
            if (treasure != null)
            {
                mMaterialRenders[i].SetData(mSelectItems[i] as TreasureValue);
                XmlItemTreasure xml = XmlModel.Get<XmlItemTreasure>(treasure.item_id);
                if (xml.quality >= 5)
                {
                    mNeedTip = 1;
                    SetTips(treasure.item_id);
                }
            }
        }
    }

    /// <summary>
    /// Each call overwrites the header and closing text for the category and appends one
    /// quality-coloured name plus a comma. Two high-quality heroes therefore give "[A],[B],"
    /// between header and closing line.
    /// </summary>
    private void SetTips(int id)
    {
        if (mMajorType == ObdenixType_Hero)
        {
            mStrDesc = "你要分解的是" + ColorConfig.OrangeString + "5星[-]英雄\n";
            mStrNeedTips += ColorConfig.FormatText("[" + XmlModel.Get<XmlHero>(id).name + "]", ColorConfig.GetColorStr(XmlModel.Get<XmlHero>(id).quality)) + ",";
            mStrEnd = "\n多餘的英雄可用於同名英雄的進階，確定要分解嗎?";
        }
        if (mMajorType == ObdenixType_Equip)
        {
            mStrDesc = "你要分解的是" + ColorConfig.OrangeString + "5星[-]裝備\n";
            mStrNeedTips += ColorConfig.FormatText("[" + XmlModel.Get<XmlItemArm>(id).name + "]", ColorConfig.GetColorStr(XmlModel.Get<XmlItemArm>(id).quality)) + ",";
            mStrEnd = "\n分解後可獲得養魂木，是否要分解?";
        }
        if (mMajorType == ObdenixType_Treasure)
        {
            mStrDesc = "你要分解的是" + ColorConfig.OrangeString + "5星[-]寶物\n";
            mStrNeedTips += ColorConfig.FormatText("[" + XmlModel.Get<XmlItemTreasure>(id).name + "]", ColorConfig.GetColorStr(XmlModel.Get<XmlItemTreasure>(id).quality)) + ",";
            mStrEnd = "\n分解後可獲得精煉5星寶物的寶物精華，是否要分解?";
        }
    }
    
    /// <summary>
    /// Setting the category from outside also refreshes the hint label.
    /// </summary>
    public int ObdenixType
    {
        get { return mMajorType; }
        set 
        { 
            mMajorType = value;
            SetDesc();
        }
    }
    
    private void SetDesc()
    {
        // The hero category shows the hint text and the equipment category clears it. The treasure
        // category leaves the label unchanged.
        if (mMajorType == ObdenixType_Hero)
        {
            desc.text = "[00ff00]已進階的英雄需先重鑄才可分解";
        }
        else if (mMajorType == ObdenixType_Equip)
        {
            desc.text = string.Empty;
        }
        desc.MakePixelPerfect();
    }
}
