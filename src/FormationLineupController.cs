/*
 * Runs the hero lineup screen: it shows a row of hero heads, a swipeable carousel of hero bodies,
 * equipment or genuine slots, an attribute panel and a row of tab toggles for the selected hero.
 * Start registers observers on four models, then builds the views and fills them from the model's
 * selected hero. Clicking a head centres the carousel; OnCenterFinished then changes the model's
 * selection and redraws slots, attributes and tab state. OnChangeToggle checks each tab against
 * the user's level and opens a popup or swaps panels. The partner view is built when the model
 * reports success and is destroyed on exit. The static FormationOpenType remembers the chosen tab
 * until OnDestroy resets it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Torbedex.Util;

public class FormationLineupController : Controller
{
    /// <summary>
    /// Remembers the selected tab across instances because it is static. InitView turns on the
    /// toggle whose index equals this enum's integer value, and each tab that OnChangeToggle
    /// accepts writes it. OnDestroy resets it to Strengthen.
    /// </summary>
    public static FormationOpenType FormationOpenType = FormationOpenType.Strengthen;
    /// <summary>
    /// 英雄头像列表
    /// </summary>
    public UIScrollView heroHeadScrollView;
    /// <summary>
    /// Panel roots read by InitView, Layout and the panel-switching methods, so they must be
    /// assigned before Start runs.
    /// </summary>
    public GameObject heroPanel;
    public GameObject designPanel;
    public GameObject headView;
    public GameObject heroAttribute;
    public GameObject heroBody;
    public GameObject heroEquip;
    public GameObject heroGenuine;
    /// <summary>
    /// Looked up by the path "FormationPartner" in InitView. It is shown when the partner view
    /// opens and hidden by OnClickOutPantner.
    /// </summary>
    private GameObject mHeroPartner;
    public GameObject partnerUnion;
    public GameObject partnerHero;
    public GameObject heroStars;
    private UILabel mLblPower;

    public UIButton design;
    public UIButton oneSetEquip;
    public UIButton enterPartner;
    private UIButton mBtnChange;
    public UIButton genuineOrEquip;
    public UISprite genuine;
    public GameObject attributeMove;
    private UILabel mLblName;

    /// <summary>
    /// Delegates assigned from outside. Their current values are copied into listeners when the
    /// views are wired (bodies in CreateBody, cells in AddEventHandler, genuine items in
    /// CreateHeroGenuines), so a later reassignment of these fields does not reach objects that
    /// were already wired.
    /// </summary>
    public UIEventListener.VoidDelegate onClickBody;
    public UIEventListener.VoidDelegate onClickCell;
    public TypeEventHandler onClickPartnerHead;
    public UIEventListener.VoidDelegate onClickHeroGenuine;
    public UIEventListener.VoidDelegate onClickIntensifyMaster;

    public TypeEventHandler OnPartnerEventType;
    public TypeEventHandler OnClickOtherBody;
    /// <summary>
    /// Invoked by the Change button with an empty type string and the model's selected hero.
    /// </summary>
    public TypeEventHandler onClickChange;

    private UIListContent mListContent;
    private UICenterOnChild mCenterOnChild;
    /// <summary>
    /// Holds one renderer for each lineup entry that is neither locked nor a partner.
    /// GetBodyRenderer searches it by reference to the entry's data.
    /// </summary>
    private List<UIFormationBodyRenderer> mBodys;
    /// <summary>
    /// Equipment and treasure slots found under heroEquip. GetCellRenderer finds a slot by its
    /// GameObject name, and ShowEquipEntryEffect moves the first six of them in pairs.
    /// </summary>
    private UIFormationBaseCellRenderer[] mCells;
    /// <summary>
    /// Stays null until CreateHeroGenuines builds the slots. It is indexed by a genuine's 1-based
    /// position minus one.
    /// </summary>
    private UIFormationGenuineItemRenderer[] mGenuineCells;
    private FormationAttributeController mAttribute;
    private UIFormationParnerGroupItemRenderer[] mPartnerUnion;
    /// <summary>
    /// Filled by CreatePartnerHero in creation order: six main heads followed by two extra heads.
    /// UpdatePartnerHead and OnBuyPartnerPosSuccessd index it with hpos - 7, so hpos 7 to 12 map to
    /// 0 to 5 and hpos 13 and 14 map to 6 and 7.
    /// </summary>
    private List<UIPartnerHeadItemRenderer> mPartnerHead;
    /// <summary>
    /// GameObjects that CleanPartner destroys. The list itself is emptied at the start of
    /// CreatePartnerHero.
    /// </summary>
    private List<GameObject> mPartnerHeroHeads;
    private List<GameObject> mPartnerUnions;
    private UIGrid mPartnerHeroGrid;
    private UIGrid mExtraPartnerHeroGrid;
    private UIGrid mUnionGrid;
    private UIGrid mGenuineGrid;
    private UISprite mStarsBg;
    /// <summary>
    /// Target position for the head scroll view's spring. ScrollerHeroHead changes only its x and
    /// keeps the value between calls, because the pos &lt; 4 branch compares against it.
    /// </summary>
    private Vector3 mVecHeadScrollerView;
    private UISprite mDesignShadow;
    private GameObject mRedDot;
    private GameObject mHeroExtra;
    private UIButton mBtnGenuineMaster;
    private GameObject mGoTabPanel;
    private UIToggle[] mToggles;
    private FormationToggleTabController[] mFormationToggles;
    private GameObject mGoHeadPanel;

    private FormationModel mFormationModel;
    private GlobalModel mGlobalModel;
    private IForgeEquipModel mForgeEquipModel;
    private DaoHengModel mDaoHengModel;
    /// <summary>
    /// Set once the genuine slots have been built, so OnClickGenuineOrEquip replays the entry
    /// effect on later switches instead of building the slots again.
    /// </summary>
    private bool isCreateGenuine;
    /// <summary>
    /// Keeps entry tweens from stacking. It is set when a tween starts and cleared by
    /// ResetShowingEntryEffectState when the tracked tween finishes.
    /// </summary>
    private bool mIsShowingEntryEffect;
    private UIFormationPartnerController mFormationPartnerController;
    /// <summary>
    /// Index of the last tab OnChangeToggle accepted. ResetToggle switches back to it when a tab is
    /// refused.
    /// </summary>
    private int mToggleSelected = 0;

    /// <summary>
    /// InitEvent must run first because InitView reads mListContent and the model fields that
    /// InitEvent assigns.
    /// </summary>
    protected override void Start()
    {
        InitEvent();
        InitView();
    }

    private void InitEvent()
    {
        mListContent = headView.GetComponentInChildren<UIListContent>();
        mListContent.ItemRenderer = AssetManager.LoadAtModule("FormationHeadItemRenderer", "Formation");
        mListContent.eventHandler = OnClickHead;
        // OnValideHead sets onValidate back to null, so this hook fires only once.
        mListContent.onValidate = OnValideHead;

        mBodys = new List<UIFormationBodyRenderer>();
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mFormationModel = ModelManager.GetModel<FormationModel>();
        mDaoHengModel = ModelManager.GetModel<DaoHengModel>();
        mForgeEquipModel = ModelManager.GetModel("ForgeEquipModel") as IForgeEquipModel;

        // Each observer added here has a matching RemoveObserver in OnDestroy. A new subscription
        // needs its removal added there too, or a destroyed controller would keep receiving
        // notifications.
        mFormationModel.AddObserver("UpdateLineupHero", OnUpdateLineupHero);
        mFormationModel.AddObserver("UpdateSetupEquip", OnUpdateSetupEquip);
        mFormationModel.AddObserver("UpdateSetupTreasure", OnUpdateSetupTreasure);
        mFormationModel.AddObserver("UpdateSetupGenuine", OnUpdateSetupGenuinu);
        mFormationModel.AddObserver("GET_HERO_FROM_LIST_SUCCEED", OnGetHeroFormListSuccessd);
        mFormationModel.AddObserver("BUY_PARTNER_POS_SUCCESS", OnBuyPartnerPosSuccessd);
        mFormationModel.AddObserver("DeleteLineupHero", OnDeleteLineupHeroSuccessd);
        mFormationModel.AddObserver("UPDATE_FORMATION_REDDOT", OnUpdateFormationRedDot);
        mFormationModel.AddObserver("SHOW_STONE_SELECT_RENDER", OnShowStoneSelectRender);

        mGlobalModel.AddObserver("UpdateEquip", OnUpdateEquip);
        mGlobalModel.AddObserver("UPDATE_USER_HERO_POWER", OnUpdateHeroPower);

        mForgeEquipModel.AddObserver("ForgeEquipSucceedToUpdate", OnForgeEquipSuccessToUpdate);

        mDaoHengModel.AddObserver("OpenDaohengListResult", OnOpenDaohengListResult);
    }

    private void InitView()
    {
        mCenterOnChild = heroBody.GetComponentInChildren<UICenterOnChild>();
        mCells = heroEquip.GetComponentsInChildren<UIFormationBaseCellRenderer>();

        // Empties every slot so that the update calls at the end of InitView show only the
        // selected hero's items.
        for (int i = 0; i < mCells.Length; i++)
        {
            mCells[i].Data = null;
        }

        mAttribute = heroAttribute.GetComponentInChildren<FormationAttributeController>();
        mLblPower = UnityHelper.GetLabel(gameObject, "HeroPanel/Power/Power");
        // The y value works out to RealHeight - 635, which keeps the power label a fixed distance
        // below the top edge. For example, a height of 960 gives 325 and a height of 1136 gives
        // 501.
        mLblPower.transform.localPosition = new Vector3(-9.4f, (351f + Config.RealHeight-960) - 46f-20f +40, 0f);
        mLblName = UnityHelper.GetLabel(heroAttribute, "HeroName");
        // CreateBody, UpdateAttribute and the red-dot refresh all read this DataProvider, so it
        // has to be set before they run.
        mListContent.DataProvider = mFormationModel.GetLineupHeroes();
        mPartnerHeroHeads = new List<GameObject>();
        mPartnerUnions = new List<GameObject>();
        mPartnerHead = new List<UIPartnerHeadItemRenderer>();
        mStarsBg = UnityHelper.Get<UISprite>(heroStars, "HeroStarsBg");
        mVecHeadScrollerView = new Vector3(-21f, -61f, 0f);
        mDesignShadow = UnityHelper.GetSprite(designPanel, "Shadow");
        mRedDot = UnityHelper.GetObject(transform, "HeadPanel/Partner/RedDot");
        // The red dot mirrors the model's new-partner flag. OnGetHeroFormListSuccessd clears both
        // when the partner view opens.
        mRedDot.SetActive(mFormationModel.isNewPartner);
        mHeroPartner = UnityHelper.GetObject(transform, "FormationPartner");
        mBtnChange = UnityHelper.GetButton(transform, "HeroPanel/HeroAttribute/Change");
        mHeroExtra = UnityHelper.GetObject(transform, "HeroPanel/HeroExtra");
        mBtnGenuineMaster = UnityHelper.GetButton(transform, "HeroPanel/HeroAttribute/Attribute/GenuineMaster");
        EventDelegate.Add(mBtnGenuineMaster.onClick, OnClickGenuineMaster);
        EventDelegate.Add(mBtnChange.onClick, () =>
        {
            onClickChange(string.Empty, mFormationModel.selectHero);
        });

        // Each button under HeroExtra opens the module named after its own GameObject, through
        // OnClickheroExtraButton.
        UIButton[] heroButton = mHeroExtra.GetComponentsInChildren<UIButton>();
        for (int i = 0; i < heroButton.Length; i++)
        {
            UIEventListener.Get(heroButton[i].gameObject).onClick = OnClickheroExtraButton;
        }
        mPartnerHeroGrid = UnityHelper.Get<UIGrid>(partnerHero, "ScrollView/Grid");
        mExtraPartnerHeroGrid = UnityHelper.Get<UIGrid>(partnerHero, "ExtraHeadScrollView/Grid");
        mGoTabPanel = UnityHelper.GetObject(transform, "HeroPanel/TabPanel");
        mToggles = mGoTabPanel.GetComponentsInChildren<UIToggle>();
        mFormationToggles = mGoTabPanel.GetComponentsInChildren<FormationToggleTabController>();
        // Toggle i starts on when i equals the integer value of FormationOpenType. This depends on
        // the enum lining up with the tab order that OnChangeToggle uses: 0 Strengthen, 1 Relive,
        // 2 Equip, 3 Friendship, 4 Stone, 5 Association, 6 Genuine.
        for (int i = 0; i < mToggles.Length; i++)
        {
            EventDelegate.Add(mToggles[i].onChange, OnChangeToggle);
            mToggles[i].value = i == ((int)FormationOpenType);
        }
        mGoHeadPanel = UnityHelper.GetObject(transform, "HeadPanel");

        SubUserInfoController.Show(gameObject.transform, 60, -32);

        // The order matters. Layout places panels and hooks the equipment grid's reposition,
        // CreateBody needs the DataProvider, the update calls need the model's selection, and
        // CheckOpenType runs last so it can switch panels that already exist.
        Layout();
        CreateBody();
        UpdateEquipCellRender();
        UpdateTreasureCellRender();
        UpdateAttribute();
        AddEventHandler();
        CheckOpenType();
        mFormationModel.UpdateLineUpHeroRedDot();
        // The DaoHeng list is requested only when a "DaoHeng" open condition exists and the user's
        // level has reached its open_point. The reply arrives as OpenDaohengListResult, which
        // recomputes red dots.
        var daohengDic = XmlModel.Get<XmlOpenConditions>("DaoHeng");
        if (daohengDic!=null)
        {
            if (GlobalModel.GetUser().level >= daohengDic.open_point)
            {
                mDaoHengModel.DoOpenDaohengListRequest();
            }
        }
    }

    /// <summary>
    /// Each model is checked for null because Start may not have assigned them. Resetting
    /// nowAttribute.htid makes the next UpdateAttribute record a new baseline. Clearing
    /// ForgeEquipFormationPos stops a later entry effect from recentring, and the static tab goes
    /// back to Strengthen.
    /// </summary>
    protected override void OnDestroy()
    {
        if (mFormationModel != null)
        {
            mFormationModel.RemoveObserver("UpdateLineupHero", OnUpdateLineupHero);
            mFormationModel.RemoveObserver("UpdateSetupEquip", OnUpdateSetupEquip);
            mFormationModel.RemoveObserver("UpdateSetupTreasure", OnUpdateSetupTreasure);
            mFormationModel.RemoveObserver("UpdateSetupGenuine", OnUpdateSetupGenuinu);
            mFormationModel.RemoveObserver("GET_HERO_FROM_LIST_SUCCEED", OnGetHeroFormListSuccessd);
            mFormationModel.RemoveObserver("BUY_PARTNER_POS_SUCCESS", OnBuyPartnerPosSuccessd);
            mFormationModel.RemoveObserver("DeleteLineupHero", OnDeleteLineupHeroSuccessd);
            mFormationModel.RemoveObserver("UPDATE_FORMATION_REDDOT", OnUpdateFormationRedDot);
            mFormationModel.RemoveObserver("SHOW_STONE_SELECT_RENDER", OnShowStoneSelectRender);
            mFormationModel.nowAttribute.htid = 0;
            mFormationModel.ForgeEquipFormationPos = 0;
            FormationOpenType = FormationOpenType.Strengthen;
        }
        if (mDaoHengModel != null)
        {
            mDaoHengModel.RemoveObserver("OpenDaohengListResult", OnOpenDaohengListResult);
        }
        if (mForgeEquipModel != null)
        {
            mForgeEquipModel.RemoveObserver("ForgeEquipSucceedToUpdate", OnForgeEquipSuccessToUpdate);
        }
        if (mGlobalModel != null)
        {
            mGlobalModel.RemoveObserver("UpdateEquip", OnUpdateEquip);
            mGlobalModel.RemoveObserver("UPDATE_USER_HERO_POWER", OnUpdateHeroPower);
        }
    }

    /// <summary>
    /// Searches the selected hero's genuines for any whose XmlZhenqi entry has suit &gt; 0. The
    /// first match opens the master popup with the whole list. If there is no match, including when
    /// the list is empty, an alert is shown instead.
    /// </summary>
    private void OnClickGenuineMaster()
    {
       
        var genuineDatas = mGlobalModel.GetGenuinesByHPos(mFormationModel.selectHero.hpos);
        bool isPass = false;
        for (int i = 0; i < genuineDatas.Count; i++)
        {
            XmlZhenqi xmlinfo = XmlModel.Get<XmlZhenqi>(genuineDatas[i].item_id);
            if (xmlinfo.suit>0)
            {
                isPass = true;
                break;
            }
        }
        if (isPass)
        FormationGenuineMasterPopup.Show(genuineDatas);
        else
        {
            LabelAlert.Show("需要先裝備橙色品質真氣");
        }
    }   

    /// <summary>
    /// Called on every toggle change and by OnCenterFinished after a selection change. It first
    /// sets which tab controllers are active: only tab 0 when no hero is selected, and all except
    /// tabs 3 and 5 when the selection is the user's own hero. It then handles the first toggle
    /// whose value is true. A tab refused by a level gate or a hero rule shows an alert and falls
    /// back through ResetToggle. An accepted tab records its index and the static type, then
    /// refreshes red dots.
    /// </summary>
    public void OnChangeToggle()
    {
        
        // The one-set button is hidden here and shown again only by the Equip branch below.
        oneSetEquip.gameObject.SetActive(false);
        if (mFormationModel.selectHero.hero == null)
        {
            for (int i = 0; i < mToggles.Length; i++)
            {
                mToggles[0].value = i == 0;
                if (i > 0) mFormationToggles[i].Active = false;
                else mFormationToggles[i].Active = true;
            }
        }
        else
        {
            for (int i = 0; i < mToggles.Length; i++)
            {
                mFormationToggles[i].Active = true;
            }
            if (mFormationModel.selectHero.hero != null)
            {
                if (mFormationModel.selectHero.hero.hero_id == GlobalModel.GetUser().hero_id)
                {
                    mFormationToggles[3].Active = false;
                    mFormationToggles[5].Active = false;
                }
                else
                {
                    mFormationToggles[3].Active = true;
                    mFormationToggles[5].Active = true;
                }
            }
        }
        // The genuine master button is hidden here and shown again only by the Genuine branch.
        mBtnGenuineMaster.gameObject.SetActive(false);
        
        if(mToggles[0].value)
        {
            
            FormationOthersViewPopup.Show(FormationPromoteType.Strengthen, mFormationModel.selectHero, gameObject.transform.parent, this.OnClickOtherBody);
            mToggleSelected = 0;
            FormationOpenType = FormationOpenType.Strengthen;
            OnUpdateFormationRedDot();
            return;
        }

        if(mToggles[1].value)
        {
           
            // A missing open-condition entry skips the level check, so the tab opens without
            // restriction. The same pattern appears in each gated branch below.
            var data = XmlModel.Get<XmlOpenConditions>("HeroRelive");
            if (data != null)
            {
                if (GlobalModel.GetUser().level < data.open_point)
                {
                    LabelAlert.Show(data.name + data.point_out);
                    ResetToggle();
                    OnUpdateFormationRedDot();
                    return;
                }
            }
            var heroData = XmlModel.Get<XmlHero>(mFormationModel.selectHero.hero.hero_id);
            // A hero whose awake_consume is zero or less cannot use Relive. If Relive is already
            // the remembered tab, ResetToggle would turn the refused toggle back on, so this path
            // writes toggle 0 instead.
            if (heroData.awake_consume<=0)
            {
                LabelAlert.Show("該英雄無法進階");
                if (mToggleSelected == 1)
                {
                    for (int i = 0; i < mToggles.Length; i++)
                    {
                        mToggles[0].value = i == 0;
                    }
                }
                else
                {
                    ResetToggle();
                }
                OnUpdateFormationRedDot();
                return;
            }
            FormationOthersViewPopup.Show(FormationPromoteType.Relive, mFormationModel.selectHero, gameObject.transform.parent, this.OnClickOtherBody);
            mToggleSelected = 1;
            FormationOpenType = FormationOpenType.Relive;
            OnUpdateFormationRedDot();
            return;
        }
        if (mToggles[2].value)
        {
           
            var data = XmlModel.Get<XmlOpenConditions>("HeroEquip");
            if (data != null)
            {
                if (GlobalModel.GetUser().level < data.open_point)
                {
                    LabelAlert.Show(data.name + data.point_out);
                    ResetToggle();
                    OnUpdateFormationRedDot();
                    return;
                }
            }
            // Equip and Genuine are panels inside this screen rather than popups, so the popup is
            // hidden. If the genuine panel is showing, it is flipped back to equipment.
            FormationOthersViewPopup.Hide();
            if (heroGenuine.activeSelf)
            {
                OnClickGenuineOrEquip();
            }
            mToggleSelected = 2;
            FormationOpenType = FormationOpenType.Equip;
            oneSetEquip.gameObject.SetActive(true);
            
            OnUpdateFormationRedDot();
            return;
        }
        if(mToggles[3].value)
        {
            // Friendship needs an XmlImprovement entry for the hero's improvement id. The user's
            // own hero is refused as well.
            var data = XmlModel.Get<XmlImprovement>(XmlModel.Get<XmlHero>(mFormationModel.selectHero.hero.hero_id).improvement);
            if (mFormationModel.selectHero.hero.hero_id == GlobalModel.GetUser().hero_id || data == null)
            {
                LabelAlert.Show("該英雄不能使用友誼功能");
                ResetToggle();

                return;
            }


            var openCondition = XmlModel.Get<XmlOpenConditions>("HeroFriendship");
            if (openCondition != null)
            {
                if (GlobalModel.GetUser().level < openCondition.open_point)
                {
                    LabelAlert.Show(openCondition.name + openCondition.point_out);
                    ResetToggle();
                    OnUpdateFormationRedDot();
                    return;
                }
            }
            // The hero's htid is stored on DaoHengModel before the Friendship popup opens.
            ModelManager.GetModel<DaoHengModel>().HeroTid = mFormationModel.selectHero.hero.htid;
            FormationOthersViewPopup.Show(FormationPromoteType.Friendship, mFormationModel.selectHero, gameObject.transform.parent, this.OnClickOtherBody);
            mToggleSelected = 3;
            FormationOpenType = FormationOpenType.Friendship;
            
            OnUpdateFormationRedDot();
            return;
        }
        if(mToggles[4].value)
        {
            
            var data = XmlModel.Get<XmlOpenConditions>("Stone");
            if (data != null)
            {
                if (GlobalModel.GetUser().level < data.open_point)
                {
                    LabelAlert.Show(data.name + data.point_out);
                    ResetToggle();
                    OnUpdateFormationRedDot();
                    return;
                }
            }
            FormationOthersViewPopup.Show(FormationPromoteType.Stone, mFormationModel.selectHero, gameObject.transform.parent, this.OnClickOtherBody);
            mToggleSelected = 4;
            FormationOpenType = FormationOpenType.Stone;
            OnUpdateFormationRedDot();
            return;
        }
        if(mToggles[5].value)
        {
            // The user's own hero is refused here, which matches the tab-5 deactivation at the top
            // of this method.
            if (mFormationModel.selectHero.hero.hero_id == GlobalModel.GetUser().hero_id)
            {
                LabelAlert.Show("該英雄不能使用神魔功能");
                ResetToggle();
                return;
            }
            var data = XmlModel.Get<XmlOpenConditions>("HeroAssociation");
            if (data != null)
            {
                if (GlobalModel.GetUser().level < data.open_point)
                {
                    LabelAlert.Show(data.name + data.point_out);
                    ResetToggle();
                    OnUpdateFormationRedDot();
                    return;
                }
            }
            FormationOthersViewPopup.Show(FormationPromoteType.Association, mFormationModel.selectHero, gameObject.transform.parent, this.OnClickOtherBody);
            mToggleSelected = 5;
            FormationOpenType = FormationOpenType.Association;
            OnUpdateFormationRedDot();
            return;
        }
        if(mToggles[6].value)
        {
            var data = XmlModel.Get<XmlOpenConditions>("Genuine");
            if (data != null)
            {
                if (GlobalModel.GetUser().level < data.open_point)
                {
                    LabelAlert.Show(data.name + data.point_out);
                    ResetToggle();
                    OnUpdateFormationRedDot();
                    return;
                }
            }
            // The Genuine tab hides the popup, shows the master button and flips away from the
            // equipment panel if it is visible.
            FormationOthersViewPopup.Hide();
            mBtnGenuineMaster.gameObject.SetActive(true);
            if (heroEquip.activeSelf)
            {               
                OnClickGenuineOrEquip();
            }
            mToggleSelected = 6;
            FormationOpenType = FormationOpenType.Genuine;
            OnUpdateFormationRedDot();
            return;
        }
        
    }

    /// <summary>
    /// Turns every toggle and its toggled objects off, then turns the remembered tab
    /// mToggleSelected back on, undoing the refused selection.
    /// </summary>
    private void ResetToggle()
    {
        for (int i = 0; i < mToggles.Length; i++)
        {
            mToggles[i].value = false;
            
            UIToggledObjects toggleScript = mToggles[i].GetComponent<UIToggledObjects>();
            toggleScript.Set(false);
        }
        mToggles[mToggleSelected].value = true;
        UIToggledObjects toggleScript1 = mToggles[mToggleSelected].GetComponent<UIToggledObjects>();
        toggleScript1.Set(true);
    }

    /// <summary>
    /// Opens the module named by the clicked object's name. Null objects and empty names are
    /// ignored.
    /// </summary>
    private void OnClickheroExtraButton(GameObject go)
    {
        if (go!=null)
        {
            if (!go.name.Equals(string.Empty))
            {
                ModuleManager.Show(go.name);

            }
        }
    }

    /// <summary>
    /// Reads the static request FormationModel.openType: 1 opens the genuine panel and 2 requests
    /// the partner view. It is reset to 0 afterwards so the request is handled only once; 0 returns
    /// immediately.
    /// </summary>
    private void CheckOpenType()
    {
        if (FormationModel.openType == 0)
        {
            return;
        }
        if (FormationModel.openType == 1)
        {
            this.OnClickGenuineOrEquip();
        }

        if (FormationModel.openType == 2)
        {
            this.OnClickEnterPantner();
        }
        FormationModel.openType = 0;
    }

    /// <summary>
    /// The delegates passed here are copied at this point, so onClickCell and
    /// onClickIntensifyMaster must be assigned before InitView runs this.
    /// </summary>
    private void AddEventHandler()
    {
        mCenterOnChild.onCenter = OnCenterFinished;
        EventDelegate.Add(design.onClick, OnClickDesign);
        EventDelegate.Add(oneSetEquip.onClick, OnClickOneSetEquip);
        EventDelegate.Add(enterPartner.onClick, OnClickEnterPantner);
        EventDelegate.Add(genuineOrEquip.onClick, OnClickGenuineOrEquip);
        mAttribute.onClickIntensifyMaster = onClickIntensifyMaster;
        mAttribute.onClickOneKeyIntensify = OnClickOneKeyIntensify;
        for (int i = 0; i < mCells.Length; i++)
        {
            UIEventListener.Get(mCells[i].gameObject).onClick = onClickCell;
        }
    }

    /// <summary>
    /// 布局的调整
    /// </summary>
    private void Layout()
    {
        // Offsets are measured from -RealHeight / 2, the bottom edge when the root is centred. For
        // example, a height of 1136 puts heroBody at y = 100 - 568 = -468.
        heroBody.transform.localPosition = new Vector3(0f, 100f - Config.RealHeight / 2, 0f);
        heroEquip.transform.localPosition = new Vector3(0f, 83f - Config.RealHeight / 2, 0f);
        heroGenuine.transform.localPosition = new Vector3(0f, 83f - Config.RealHeight / 2 + 20, 0f);
        designPanel.transform.localPosition = new Vector3(0f, -Config.RealHeight / 2, 0f);
        // The shadow is divided by 0.9 so it still covers the screen when the panel is scaled by
        // 0.9 below. For example, a height of 960 gives a shadow height of 1066.
        mDesignShadow.height = (int)(Config.RealHeight / 0.9f);
        mDesignShadow.width = (int)(Config.RealWidth / 0.9f);
        mHeroExtra.SetActive(false);
        if (Config.Aspect > 0.7f)
        {
            designPanel.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
        }
        // Applies to aspects wider than 640/1136, about 0.563. The slots shrink to a scale of 1.5
        // - Aspect, and the cell width grows to 460 × (2 - scale). For example, an aspect of 0.75
        // gives a scale of 0.75 and a cell width of 575.
        if (Config.Aspect > 640f / 1136f)
        {
            heroGenuine.transform.localScale = new Vector3(1.5f - Config.Aspect, 1.5f - Config.Aspect, 1.5f - Config.Aspect);
            heroEquip.transform.localScale = new Vector3(1.5f - Config.Aspect, 1.5f - Config.Aspect, 1.5f - Config.Aspect);
            var gridEquip = UnityHelper.Get<UIGrid>(transform, "HeroPanel/HeroEquip");
            gridEquip.cellWidth = (int)(460 * (2f - heroEquip.transform.localScale.x));
            gridEquip.repositionNow = true;

            var gridGuine = UnityHelper.Get<UIGrid>(transform, "HeroPanel/HeroGenuine");
            gridGuine.cellWidth = (int)(460 * (2f - heroGenuine.transform.localScale.x));
            gridGuine.repositionNow = true;
        }

        UIGrid equipGrid = heroEquip.GetComponent<UIGrid>();
        // Row height follows the screen height. A height of 1136 gives about 174.8 for equipment
        // rows and about 136.9 for genuine rows.
        equipGrid.cellHeight = Config.RealHeight / 6.5f;
        UIGrid genuineGrid = heroGenuine.GetComponent<UIGrid>();
        genuineGrid.cellHeight = Config.RealHeight / 8.3f;
        equipGrid.repositionNow = true;
        // The equipment entry animation plays each time this grid repositions.
        equipGrid.onReposition = ShowEquipEntryEffect;
    }
    /// <summary>
    /// 创建英雄群集
    /// </summary>
    private void CreateBody()
    {
        // One body is created for each unlocked, non-partner lineup entry. Each is named "Body"
        // plus the entry's index in the DataProvider, so the names can skip numbers where entries
        // were skipped.
        var obj = AssetManager.LoadAtModule("FormationBodyItemRenderer", "Formation");
        var grid = heroBody.GetComponentInChildren<UIGrid>();
        for (int i = 0; i < mListContent.DataProvider.Count; i++)
        {
            FormationItemValue itemValue = (FormationItemValue)mListContent.DataProvider[i];
            if (!itemValue.isLock && !itemValue.isPartner)
            {
                GameObject go = Instantiate(obj) as GameObject;
                go.transform.parent = grid.transform;
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
                go.name = "Body" + i;
                UIFormationBodyRenderer render = go.GetComponent<UIFormationBodyRenderer>();
                render.Data = itemValue;
                mBodys.Add(render);
                UIEventListener.Get(go).onClick = onClickBody;
            }
        }
        grid.Reposition();
    }

    private void CheckHasEmptyFormation()
    {
    }

    /// <summary>
    /// Builds a fixed six main heads and two extra heads, so the model data must hold at least six
    /// and two entries. mPartnerHead is rebuilt in the same order, which keeps index hpos - 7 valid
    /// for UpdatePartnerHead.
    /// </summary>
    private void CreatePartnerHero()
    {
        mFormationModel.InitPartnerHeroItemData();
        var obj = AssetManager.LoadAtModule("PartnerHeadItemRenderer", "Formation");
        var heroGrid = mFormationModel.GetPartnerHerosData();
        var extraGrid = mFormationModel.GetExtraPartnerHerosData();
        mPartnerHeroHeads.Clear();

        for (int i = 0; i < 6; i++)
        {
            FormationItemValue itemValue = (FormationItemValue)heroGrid[i];

            GameObject go = Instantiate(obj) as GameObject;
            go.transform.parent = mPartnerHeroGrid.transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            mPartnerHeroHeads.Add(go);
            UIPartnerHeadItemRenderer render = go.GetComponent<UIPartnerHeadItemRenderer>();
            render.Data = itemValue;
            render.eventHandler = onClickPartnerHead;
        }
        //额外开启的几个仙缘的创建
        for (int i = 0; i < 2; i++)
        {
            FormationItemValue itemValue = (FormationItemValue)extraGrid[i];

            GameObject go = Instantiate(obj) as GameObject;
            go.transform.parent = mExtraPartnerHeroGrid.transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            mPartnerHeroHeads.Add(go);
            UIPartnerHeadItemRenderer render = go.GetComponent<UIPartnerHeadItemRenderer>();
            render.Data = itemValue;
            render.eventHandler = onClickPartnerHead;
        }
        mExtraPartnerHeroGrid.repositionNow = true;
        mPartnerHeroGrid.repositionNow = true;
        // Rebuilt from the head objects so that the renderer indexes match the order in which the
        // heads were created.
        mPartnerHead.Clear();
        for (int i = 0; i < mPartnerHeroHeads.Count; i++)
        {
            UIPartnerHeadItemRenderer tempRender = mPartnerHeroHeads[i].GetComponent<UIPartnerHeadItemRenderer>();
            mPartnerHead.Add(tempRender);
        }
    }

    /// <summary>
    /// Creates one group renderer per partner entry, or does nothing if the union panel has no
    /// grid. mPartnerUnion takes a snapshot of the grid afterwards; UpdatePartnerUnion returns
    /// early until this has run.
    /// </summary>
    private void CreatePartner()
    {
        mUnionGrid = partnerUnion.GetComponentInChildren<UIGrid>();
        if (mUnionGrid==null)
        {
            return;
        }
        var obj = AssetManager.LoadAtModule("FormationParnerGroupItemRenderer", "Formation");
        var grid = mFormationModel.GetLineUpHerosPartnerData();
        for (int i = 0; i < grid.Count; i++)
        {
            FormationPartnerItemValue value = (FormationPartnerItemValue)grid[i];

            GameObject go = Instantiate(obj) as GameObject;
            go.transform.parent = mUnionGrid.transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            mPartnerUnions.Add(go);
            UIFormationParnerGroupItemRenderer render = go.GetComponent<UIFormationParnerGroupItemRenderer>();
            render.Data = value;
        }
        mUnionGrid.repositionNow = true;
        mPartnerUnion = mUnionGrid.GetComponentsInChildren<UIFormationParnerGroupItemRenderer>();
    }

    /// <summary>
    /// Runs lazily on the first switch to the genuine panel. It creates the slots, caches their
    /// renderers, starts the entry effect through onReposition and fills the slots for the selected
    /// hero.
    /// </summary>
    private void CreateHeroGenuines()
    {
        mFormationModel.InitGenuineItemData();
        mGenuineGrid = heroGenuine.GetComponentInChildren<UIGrid>();
        var obj = AssetManager.LoadAtModule("FormationGenuineItemRenderer", "Formation");
        var grid = mFormationModel.GetNowLineUpHeroGenuineData();
        for (int i = 0; i < grid.Count; i++)
        {
            FormationGenuineItemValue value = (FormationGenuineItemValue)grid[i];

            GameObject go = Instantiate(obj) as GameObject;
            go.transform.parent = mGenuineGrid.transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            UIFormationGenuineItemRenderer render = go.GetComponent<UIFormationGenuineItemRenderer>();
            render.Data = value;
            UIEventListener.Get(go).onClick = onClickHeroGenuine;
        }
        mGenuineCells = mGenuineGrid.GetComponentsInChildren<UIFormationGenuineItemRenderer>();
        mGenuineGrid.repositionNow = true;
        mGenuineGrid.onReposition = ShowGeniuneEntryEffect;
        isCreateGenuine = true;
        UpdateGenuineCellRender();
    }

    /// <summary>
    /// Matches by reference to the entry object. It returns null for locked or partner entries,
    /// which have no body.
    /// </summary>
    private UIFormationBodyRenderer GetBodyRenderer(FormationItemValue value)
    {
        for (int i = 0; i < mBodys.Count; i++)
        {
            if (mBodys[i].Data == value)
            {
                return mBodys[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 获取装备的renderer
    /// </summary>
    private UIFormationBaseCellRenderer GetCellRenderer(int type)
    {
        for (int i = 0; i < mCells.Length; i++)
        {
            if (mCells[i].name == "Equip" + type)
            {
                return mCells[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Stops the current sound first, so a missing voice clip leaves silence rather than the
    /// previous hero's line.
    /// </summary>
    private void PlaySound(int heroid)
    {
        AudioManager.GetInstance().StopSound();
        XmlHero xmlHero = XmlModel.Get<XmlHero>(heroid);
        string path = AssetURI.GetAudioPath("Sound", xmlHero.classic_voice);
        AudioClip clip = AssetManager.Load<AudioClip>(path);
        if (clip != null)
        {
            AudioManager.GetInstance().PlaySound(clip);
        }
    }

    #region 事件处理

#region 管理器处理方法...

    /// <summary>
    /// Redraws the body showing this entry, then plays the voice of the hero now placed in it.
    /// </summary>
    private void OnUpdateLineupHero(object notification)
    {
        var data = notification as FormationItemValue;
        var r = GetBodyRenderer(data);
        if (r != null)
        {
            r.InvalidNow();
        }
        if (data.hero != null)
        {
            PlaySound(data.hero.hero_id);
        }
    }

    /// <summary>
    /// An hpos of 0 means the item was taken off. Its slot is cleared only if it still holds that
    /// same object. An item placed on a hero updates a slot only when that hero is the selected
    /// one. Suit counts are then recomputed for all slots.
    /// </summary>
    private void OnUpdateSetupEquip(object notification)
    {
        EquipValue data = notification as EquipValue;
        if (data.hpos == 0)
        {
            XmlItemArm arm = XmlModel.Get<XmlItemArm>(data.item_id);
            UIFormationBaseCellRenderer render = GetCellRenderer(arm.minor_type);
            if (render != null)
            {
                if (render.Data == notification)
                {
                    render.Data = null;
                }
            }
        }
        else
        {
            if (mFormationModel.selectHero.hpos == data.hpos)
            {
                XmlItemArm arm = XmlModel.Get<XmlItemArm>(data.item_id);
                UIFormationBaseCellRenderer render = GetCellRenderer(arm.minor_type);
                if (render != null)
                {
                    if (mFormationModel.selectHero.hpos == data.hpos)
                    {
                        render.Data = data;
                    }
                }
            }
        }
        UpdateSuitEffect();
    }

    /// <summary>
    /// Follows the same rules as equipment, but treasures do not take part in UpdateSuitEffect.
    /// </summary>
    private void OnUpdateSetupTreasure(object notification)
    {
        TreasureValue treasure = notification as TreasureValue;
        if (treasure.hpos == 0)
        {
            XmlItemTreasure xmlTreasure = XmlModel.Get<XmlItemTreasure>(treasure.item_id);
            UIFormationBaseCellRenderer render = GetCellRenderer(xmlTreasure.minor_type);
            if (render != null)
            {
                if (render.Data == notification)
                {
                    render.Data = null;
                }
            }
        }
        else
        {
            if (mFormationModel.selectHero.hpos == treasure.hpos)
            {
                XmlItemTreasure xmlTreasure = XmlModel.Get<XmlItemTreasure>(treasure.item_id);
                UIFormationBaseCellRenderer render = GetCellRenderer(xmlTreasure.minor_type);
                if (render != null)
                {
                    if (mFormationModel.selectHero.hpos == treasure.hpos)
                    {
                        render.Data = treasure;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Slot positions are 1-based. A removed genuine is located through the model's
    /// setdownPosition, and values below 1 are ignored. A placed genuine uses its own position; for
    /// example, position 3 maps to mGenuineCells[2].
    /// </summary>
    private void OnUpdateSetupGenuinu(object notification)
    {
        GenuineValue genuine = notification as GenuineValue;
        if (genuine.hpos == 0)
        {
            if (mFormationModel.setdownPosition < 1)
            {
                return;
            }
            UIFormationGenuineItemRenderer render = mGenuineCells[mFormationModel.setdownPosition - 1];
            if (render != null)
            {
                FormationGenuineItemValue itemvalue = render.Data as FormationGenuineItemValue;
                // The slot's item value is changed in place and then reassigned to Data, so the
                // renderer receives the new state.
                itemvalue.genuine = null;
                itemvalue.isEmpty = true;
                render.Data = itemvalue;
            }
        }
        else
        {
            if (mFormationModel.selectHero.hpos == genuine.hpos)
            {
                UIFormationGenuineItemRenderer render = mGenuineCells[genuine.position - 1];
                if (render != null)
                {
                    if (mFormationModel.selectHero.hpos == genuine.hpos)
                    {
                        FormationGenuineItemValue itemvalue = render.Data as FormationGenuineItemValue;
                        itemvalue.genuine = genuine;
                        itemvalue.isEmpty = false;
                        render.Data = itemvalue;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Opens the partner view. It clears the new-partner flag and the navigation flag, hides the
    /// tab panel and the hero panels, then builds unions and heads. The partner controller is
    /// fetched once and its trigger is wired then. OpenType 1, set by UpdatePartnerAttribute, jumps
    /// straight to the attribute page and is then reset.
    /// </summary>
    private void OnGetHeroFormListSuccessd(object notification)
    {
        if (mRedDot.activeSelf)
        {
            mRedDot.SetActive(false);
        }
        mFormationModel.isNewPartner = false;
        NavigationHelper.RemoveFlag("Formation");
        mHeroPartner.SetActive(true);
        mGoTabPanel.SetActive(false);
        if (mFormationPartnerController == null)
        {
            mFormationPartnerController = mHeroPartner.GetComponentInChildren<UIFormationPartnerController>();
            mFormationPartnerController.onTrigger = OnPartnerEventType;
        }
        CreatePartner();
        CreatePartnerHero();
        heroBody.SetActive(false);
        heroAttribute.SetActive(false);
        heroEquip.SetActive(false);
        heroGenuine.SetActive(false);
        heroStars.SetActive(false);

        if (mFormationPartnerController.OpenType == 1)
        {
            mFormationPartnerController.OnClickToAttribute();
            mFormationPartnerController.OpenType = 0;
        }
    }

    private void OnBuyPartnerPosSuccessd(object notification)
    {
        FormationItemValue value = (FormationItemValue)notification;
        // A bought position maps straight to its head; for example, hpos 9 updates
        // mPartnerHead[2].
        mPartnerHead[value.hpos - 7].Data = value;
    }
    /// <summary>
    /// 移除英雄接口
    /// </summary>
    private void OnDeleteLineupHeroSuccessd(object notification)
    {
        FormationItemValue value = notification as FormationItemValue;
        UIFormationBodyRenderer r = GetBodyRenderer(value);
        if (r != null)
        {
            r.InvalidNow();
            
        }
        if (r != null)
        {
            mFormationModel.nowAttribute.htid = 0;
            mFormationModel.UpdateSelected(value);
            ScrollerHeroHead(value.hpos);
            ClearInfomation();
            UpdateEquipCellRender();
            UpdateTreasureCellRender();
            UpdateGenuineCellRender();
            UpdateAttribute();
        }
    }

    /// <summary>
    /// Pushes every lineup entry back into the head list, then copies the selected entry's four
    /// red-dot flags onto tabs 0 to 3. The default argument lets this work both as an observer and
    /// as a direct call.
    /// </summary>
    private void OnUpdateFormationRedDot(object notification = null)
    {
        for (int i = 0; i < mFormationModel.LineupHeroesList.Count; i++)
        {
            mListContent.DataProvider.UpdateItem(mFormationModel.LineupHeroesList[i]);
            if ((mFormationModel.LineupHeroesList[i] as FormationItemValue).isSelected)
            {
                mFormationToggles[0].RedDot = (mFormationModel.LineupHeroesList[i] as FormationItemValue).isLevelUpRedDot;
                mFormationToggles[1].RedDot = (mFormationModel.LineupHeroesList[i] as FormationItemValue).isReliveRedDot;
                mFormationToggles[2].RedDot = (mFormationModel.LineupHeroesList[i] as FormationItemValue).isEquipRedDot;
                mFormationToggles[3].RedDot = (mFormationModel.LineupHeroesList[i] as FormationItemValue).isFriendShipRedDot;
            }
            
        }
    }

    private void OnShowStoneSelectRender(object notification)
    {
        // The notification carries a bool, and the tab panel and head panel are shown or hidden
        // together.
        mGoTabPanel.gameObject.SetActive((bool)notification);
        mGoHeadPanel.gameObject.SetActive((bool)notification);
    }
    #endregion

    /// <summary>
    /// While the Friendship or Association tab is on, clicking the user's own hero is refused. A
    /// partner entry centres the carousel on the union panel, and a locked entry does nothing. Any
    /// other entry centres on its body, and the selection change then happens in OnCenterFinished.
    /// </summary>
    private void OnClickHead(string type, object data)
    {
        FormationItemValue value = data as FormationItemValue;
        if (mToggles[3].value || mToggles[5].value)
        {
            if (value.hero != null)
            {
                if (value.hero.hero_id == GlobalModel.GetUser().hero_id)
                {
                    LabelAlert.Show(mToggles[3].value ? "該英雄不能使用友誼功能" : "該英雄不能使用協會功能");
                    return;
                }
            }
        }
        
        if (value.isPartner)
        {
            mCenterOnChild.CenterOn(partnerUnion.transform);
            return;
        }
        if (value.isLock)
        {
            return;
        }
        UIFormationBodyRenderer r = GetBodyRenderer(value);
        if (r != null)
        {
            mCenterOnChild.CenterOn(r.transform);
        }
    }

    private void OnValideHead()
    {
        CheckHasEmptyFormation();
        mListContent.onValidate = null;
    }

    /// <summary>
    /// 中心事件
    /// </summary>
    private void OnCenterFinished(GameObject go)
    {
        GameObject g = mCenterOnChild.centeredObject;
        UIFormationBodyRenderer r = g.GetComponent<UIFormationBodyRenderer>();

        if (r != null && r.Data != mFormationModel.selectHero)
        {
            // Clearing htid stops UpdateAttribute from treating two different heroes as one hero's
            // stat change.
            mFormationModel.nowAttribute.htid = 0;
            FormationItemValue value = r.Data as FormationItemValue;
            mFormationModel.UpdateSelected(value);
            ScrollerHeroHead(value.hpos);
            ClearInfomation();
            UpdateEquipCellRender();
            UpdateTreasureCellRender();
            UpdateGenuineCellRender();
            UpdateAttribute();
            if (value.hero != null)
            {
                PlaySound(value.hero.hero_id);
            }
            OnChangeToggle();
        }
        else if (r == null)
        {
            mFormationModel.UpdateSelected((FormationItemValue)mListContent.DataProvider[mListContent.DataProvider.Count - 1]);
            heroEquip.SetActive(false);
            heroAttribute.SetActive(false);
            mFormationModel.selectHero = null;
            mGlobalModel.SelectedHero = null;
            if (!mToggles[2].value)
            {
                FormationOthersViewPopup.Hide();
            }
        }
    }

    #endregion

    #region 通知
    /// <summary>
    /// For pos 4 and above, x = -110 × (pos - 4) - 10; for example, pos 5 gives -120. Below 4, the
    /// view moves back only if x lies left of -110 × (pos - 1) + 40, which is 40 for pos 1 and -70
    /// for pos 2. The view then springs there with strength 10.
    /// </summary>
    private void ScrollerHeroHead(int pos)
    {
        if (pos >= 4)
        {
            mVecHeadScrollerView.x = -110 * (pos - 4) - 10;
        }
        else
        {
            if (mVecHeadScrollerView.x < -110 * (pos - 1) + 40)
            {
                mVecHeadScrollerView.x = -110 * (pos - 1) + 40;
            }
        }
        SpringPanel.Begin(heroHeadScrollView.panel.cachedGameObject, mVecHeadScrollerView, 10);
    }
    #endregion

    #region 点击处理_Design

    /// <summary>
    /// Acts only while the hero panel is visible. It hides the panel, and OnClickBack shows it
    /// again when the popup returns 1.
    /// </summary>
    private void OnClickDesign()
    {
        if (heroPanel.activeSelf)
        {
            AudioManager.PlayButtonSound();
            heroPanel.SetActive(false);
            FormationDesignPopup.Show(OnClickBack);
          }
    }

    private void OnClickBack(uint e)
    {
        if (e == 1)
        {
            heroPanel.SetActive(true);
        }
    }

    #endregion

    #region 逻辑处理_Formation

    /// <summary>
    /// Empties every slot and clears the attribute panel. This must happen before the update calls,
    /// because those fill only the slots the new hero uses.
    /// </summary>
    private void ClearInfomation()
    {
        for (int i = 0; i < mCells.Length; i++)
        {
            mCells[i].Data = null;
        }

        if (mGenuineCells != null)
        {
            for (int i = 0; i < mGenuineCells.Length; i++)
            {
                FormationGenuineItemValue itemvalue = mGenuineCells[i].Data as FormationGenuineItemValue;
                itemvalue.genuine = null;
                itemvalue.isEmpty = true;
                mGenuineCells[i].Data = itemvalue;
            }
        }
        mAttribute.Clear();
    }

    /// <summary>
    /// 更新装备数据
    /// </summary>
    public void UpdateEquipCellRender()
    {
        FormationItemValue value = mFormationModel.selectHero;
        if (value != null && value.hero != null)
        {
            List<EquipValue> equipVals = mGlobalModel.GetEquipsByHPos(value.hero.hpos);
            for (int i = 0; i < equipVals.Count; i++)
            {
                XmlItemArm xmlArm = XmlModel.Get<XmlItemArm>(equipVals[i].item_id);
                UIFormationBaseCellRenderer render = GetCellRenderer(xmlArm.minor_type);
                render.Data = equipVals[i];
            }
            UpdateSuitEffect();
        }
    }

    /// <summary>
    /// 更新宝物数据
    /// </summary>
    public void UpdateTreasureCellRender()
    {
        FormationItemValue value = mFormationModel.selectHero;
        if (value.hero!=null)
        {
            List<TreasureValue> treasureVals = mGlobalModel.GetTreasuresByHPos(value.hero.hpos);
            for (int i = 0; i < treasureVals.Count; i++)
            {
                XmlItemTreasure xmlTreasure = XmlModel.Get<XmlItemTreasure>(treasureVals[i].item_id);
                UIFormationBaseCellRenderer render = GetCellRenderer(xmlTreasure.minor_type);
                if (render!=null)
                {
                    render.Data = treasureVals[i];

                }
            }
        }
    }

    /// <summary>
    /// 更新真气数据
    /// </summary>
    public void UpdateGenuineCellRender()
    {
        // Returns until CreateHeroGenuines has built the slots.
        if (mGenuineCells == null)
        {
            return;
        }
        FormationItemValue value = mFormationModel.selectHero;
        if (value.hero != null)
        {
            List<GenuineValue> genuines = mGlobalModel.GetGenuinesByHPos(value.hero.hpos);
            for (int i = 0; i < genuines.Count; i++)
            {
                UIFormationGenuineItemRenderer render = mGenuineCells[genuines[i].position - 1];
                FormationGenuineItemValue itemvalue = render.Data as FormationGenuineItemValue;
                itemvalue.isEmpty = false;
                itemvalue.genuine = genuines[i];
                render.Data = itemvalue;
            }
        }
    }

    /// <summary>
    /// 更新属性数据
    /// </summary>
    public void UpdateAttribute()
    {
        FormationItemValue value = mFormationModel.selectHero;
        if (value != null && value.hero != null)
        {
            AttributeValue att = HeroHelper.CalculateAttribute(value.hero);
            var hero = XmlModel.Get<XmlHero>(value.hero.hero_id);
            // Shown as hero level over user level; for example, "45/50".
            string level = value.hero.hero_level + "/" + mGlobalModel.User.level;
            List<UnionValue> unions = HeroHelper.GetHeroUnions(value.hero, true);
            List<UnionValue> unionsExt;
            string unionString = string.Empty;
            if (unions.Count <= 6)
            {
                unionsExt = unions;
            }
            else
            {
                unionsExt = new List<UnionValue>();
                for (int i = 6; i < unions.Count; i++)
                {
                    UnionValue allReadyActive = unions[i - 6];
                    if (string.IsNullOrEmpty(unions[i].msg) && !allReadyActive.isActive)
                    {
                        unionsExt.Add(unions[i]);
                    }
                    else
                    {
                        unionsExt.Add(allReadyActive);
                    }
                }
            }
            for (int i = 0; i < unionsExt.Count; i++)
            {
                XmlUnion xmlUnion = XmlModel.Get<XmlUnion>(unionsExt[i].id);

                string color_name = unionsExt[i].isActive ? ColorConfig.YellowString : ColorConfig.GrayString2;

                unionString += color_name + xmlUnion.name + " ";

            }             
            // The first call for a hero records its stats as the baseline. Later calls for the
            // same hero, made while isShowAttributeChange is set, pass the old and new stats to
            // GetAttributeChange, clear the flag and store the new stats as the baseline. For
            // example, damage going from 1000 to 1200 is passed as that pair.
            if (mFormationModel.nowAttribute.htid == 0)
            {
                mFormationModel.nowAttribute.htid = mFormationModel.selectHero.hero.htid;
                mFormationModel.nowAttribute.damage = att.damage;
                mFormationModel.nowAttribute.hp = att.hp;
                mFormationModel.nowAttribute.phyDefend = att.phyDefend;
                mFormationModel.nowAttribute.magDefend = att.magDefend;
                
            }
            else if (mFormationModel.nowAttribute.htid == mFormationModel.selectHero.hero.htid && mFormationModel.isShowAttributeChange)
            {
                
                mFormationModel.newAttribute.htid = mFormationModel.selectHero.hero.htid;
                mFormationModel.newAttribute.damage = att.damage;
                mFormationModel.newAttribute.hp = att.hp;
                mFormationModel.newAttribute.phyDefend = att.phyDefend;
                mFormationModel.newAttribute.magDefend = att.magDefend;
                mAttribute.GetAttributeChange(mFormationModel.nowAttribute, mFormationModel.newAttribute);
                mFormationModel.isShowAttributeChange = false;
                mFormationModel.nowAttribute.htid = mFormationModel.newAttribute.htid;
                mFormationModel.nowAttribute.damage = mFormationModel.newAttribute.damage;
                mFormationModel.nowAttribute.hp = mFormationModel.newAttribute.hp;
                mFormationModel.nowAttribute.phyDefend = mFormationModel.newAttribute.phyDefend;
                mFormationModel.nowAttribute.magDefend = mFormationModel.newAttribute.magDefend;

            }
            
            mAttribute.SetHeroName(value.hero.hero_name, hero.quality);
            mAttribute.SetReliveLevel(value.hero.relive_level);
            mAttribute.SetAwakeLevel(value.hero.awaken_lv);
            mAttribute.SetLevel(level);
            mAttribute.SetQualifications(hero.qualifications);
            mAttribute.SetHP(att.hp);
            mAttribute.SetDamage(att.damage);
            mAttribute.SetPhyDefend(att.phyDefend);
            mAttribute.SetUnion(unionString);
            mAttribute.SetMagDefend(att.magDefend);
            mAttribute.SetPower(GlobalModel.GetUser().heroPower, value.hpos);

            // The switch button sits at x -39 for hpos 1 and at x 0 for every other position.
            if (value.hpos == 1)
            {
                genuineOrEquip.transform.localPosition = new Vector3(-39f, -82f, 0f);
            }
            else
            {
                genuineOrEquip.transform.localPosition = new Vector3(0f, -82f, 0f);
            }
            mStarsBg.gameObject.SetActive(true);
            // Pushes the refreshed entry to the head list item that holds the same hero_id.
            for (int i = 0; i < mListContent.DataProvider.Count; i++)
            {
                FormationItemValue itemvalue = mListContent.DataProvider[i] != null ? mListContent.DataProvider[i] as FormationItemValue : null;
                if (itemvalue.hero != null)
                {
                    if (itemvalue.hero.hero_id == value.hero.hero_id)
                    {
                        mListContent.DataProvider.UpdateItem(value);
                        break;
                    }
                }
                else
                {
                    continue;
                }
            }
            // The Change button appears only for hpos 2 to 6.
            mBtnChange.gameObject.SetActive(mFormationModel.selectHero.hpos>1 && mFormationModel.selectHero.hpos <= 6);
           
        }
        else
        {
            mStarsBg.gameObject.SetActive(false);
            mBtnChange.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 更新伯乐仙缘
    /// </summary>
    public void UpdatePartnerHead()
    {
        mRedDot.SetActive(mFormationModel.isNewPartner);
        var pListCollection = mFormationModel.GetPartnerHerosData();
        for (int i = 0; i < pListCollection.Count; i++)
        {
            FormationItemValue value = (FormationItemValue)pListCollection[i];
            if (mPartnerHead == null || mPartnerHead.Count == 0)
            {
                return;
            }
            if (value.hpos <= 12) { 
                mPartnerHead[value.hpos - 7].Data = value;
            }
        }
        var extraListCollection = mFormationModel.GetExtraPartnerHerosData();
        for (int i = 0; i < extraListCollection.Count; i++)
        {
            FormationItemValue value = (FormationItemValue)extraListCollection[i];
            if (mPartnerHead == null || mPartnerHead.Count == 0)
            {
                return;
            }
            if (value.hpos >= 13)
            {
                mPartnerHead[value.hpos - 7].Data = value;
            }
        }
    }

    /// <summary>
    /// 更新羁绊
    /// </summary>
    public void UpdatePartnerUnion()
    {
        var grid = mFormationModel.GetLineUpHerosPartnerData();
        var obj = AssetManager.LoadAtModule("FormationParnerGroupItemRenderer", "Formation");
        if (mPartnerUnion == null)
        {
            return;
        }
        for (int i = 0; i < grid.Count; i++)
        {
            FormationPartnerItemValue value = (FormationPartnerItemValue)grid[i];
            if (i + 1 > mPartnerUnion.Length)
            {
                GameObject go = Instantiate(obj) as GameObject;
                go.transform.parent = mUnionGrid.transform;
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
            }
            mPartnerUnion = mUnionGrid.GetComponentsInChildren<UIFormationParnerGroupItemRenderer>();
            mPartnerUnion[i].Data = value;
        }
        for (int i = 0; i < mPartnerUnion.Length; i++)
        {
            if (i + 1 > grid.Count)
            {
                mUnionGrid.RemoveChild(mPartnerUnion[i].transform);
            }
        }
        mUnionGrid.repositionNow = true;
    }

    public void ShowChangeAttribute()
    {
        mAttribute.ChangeAttribute(mFormationModel.changeAttribute);
    }

    /// <summary>
    /// Acts on whichever panel is visible. intensifyType is set to 3 before the equipment request.
    /// </summary>
    private void OnClickOneSetEquip()
    {
        if (heroEquip.activeSelf)
        {
            mFormationModel.intensifyType = 3;
            mFormationModel.DoOneSetEquip(mFormationModel.selectHero.hpos);
        }
        else
        {
            if (heroGenuine.activeSelf)
            {
                mFormationModel.DoOneSetGenuine(mFormationModel.selectHero.hpos);
            }
        }
        AudioManager.PlayButtonSound();
    }
    /// <summary>
    /// 更新装备事件
    /// </summary>
    private void OnUpdateEquip(object notification)
    {
        UpdateEquipCellRender();
    }

    /// <summary>
    /// Only sends the request; the view opens when GET_HERO_FROM_LIST_SUCCEED arrives.
    /// </summary>
    private void OnClickEnterPantner()
    {
        mFormationModel.DoGetPartnerPosState();

    }
    #region 点击处理_Partner
    /// <summary>
    /// Leaves the partner view, destroys its heads and unions and shows the hero panels with
    /// equipment in front. The tab panel comes back only when isStrength is false, and the popup is
    /// updated with the selected hero.
    /// </summary>
    public void OnClickOutPantner(bool isStrength = true)
    {
        AudioManager.PlayButtonSound();
        mFormationPartnerController.OnClickToControl();
        CleanPartner();
        mHeroPartner.SetActive(false);
        heroBody.SetActive(true);
        heroAttribute.SetActive(true);
        heroEquip.SetActive(true);
        heroStars.SetActive(true);
        if (!isStrength)
        {
            mGoTabPanel.SetActive(true);
        }
        FormationOthersViewPopup.UpdateHero(mFormationModel.selectHero);
    }

    #endregion

    /// <summary>
    /// Swaps equipment and genuine panels. The button sprite shows the other panel's icon, and the
    /// intensify buttons are shown only with equipment. Genuine slots are built on the first
    /// switch; later switches only replay the entry effect.
    /// </summary>
    private void OnClickGenuineOrEquip()
    {
        AudioManager.PlayButtonSound();
        if (heroEquip.activeSelf)
        {
            heroEquip.SetActive(false);
            heroGenuine.SetActive(true);
            genuine.spriteName = "equip";
            genuine.MakePixelPerfect();
            genuineOrEquip.disabledSprite = "equip";
            genuineOrEquip.normalSprite = "equip";
            genuineOrEquip.hoverSprite = "equip";
            genuineOrEquip.pressedSprite = "equip";
            mAttribute.IntensifyMaster.gameObject.SetActive(false);
            mAttribute.OneKeyIntensify.gameObject.SetActive(false);
            if (!isCreateGenuine)
            {
                CreateHeroGenuines();
            }
            else
            {
                ShowGeniuneEntryEffect();
            }
        }
        else
        {
            heroEquip.SetActive(true);
            heroGenuine.SetActive(false);
            genuine.spriteName = "genuine";
            genuine.MakePixelPerfect();
            genuineOrEquip.disabledSprite = "genuine";
            genuineOrEquip.normalSprite = "genuine";
            genuineOrEquip.hoverSprite = "genuine";
            genuineOrEquip.pressedSprite = "genuine";
            mAttribute.IntensifyMaster.gameObject.SetActive(true);
            mAttribute.OneKeyIntensify.gameObject.SetActive(true);
            ShowEquipEntryEffect();
        }
    }

    private void OnForgeEquipSuccessToUpdate(object notification)
    {
        UpdateEquipCellRender();
    }


    private void OnOpenDaohengListResult(object notification)
    {
        mFormationModel.UpdateLineUpHeroRedDot();
    }
    /// <summary>
    /// Each equipment slot's count starts at 1 for itself and gains one for every other slot whose
    /// item id appears in its suit's comma-separated item list. Slots with the same item id are not
    /// counted. For example, slots holding 101 and 102 from a suit listing 101, 102 and 103 both
    /// get a count of 2.
    /// </summary>
    private void UpdateSuitEffect()
    {
        for (int i = 0; i < mCells.Length; i++)
        {
            if (mCells[i].Data is EquipValue)
            {
                EquipValue itemEquip = mCells[i].Data as EquipValue;
                itemEquip.onSuit_Count = 1;
                XmlItemArm xmlArm = XmlModel.Get<XmlItemArm>(itemEquip.item_id);

                if (xmlArm.suit > 0)
                {
                    XmlSuit xmlSuit = XmlModel.Get<XmlSuit>(xmlArm.suit);
                    string[] str = xmlSuit.suit_items.Split(new char[] { ',' });
                    for (int j = 0; j < mCells.Length; j++)
                    {
                        if (mCells[j].Data is EquipValue)
                        {
                            EquipValue value = (EquipValue)mCells[j].Data;
                            XmlItemArm tempXmlArm = XmlModel.Get<XmlItemArm>(value.item_id);
                            if (xmlArm.id != tempXmlArm.id)
                            {
                                foreach (string t in str)
                                {
                                    if (t == tempXmlArm.id.ToString())
                                    {
                                        itemEquip.onSuit_Count++;
                                    }
                                }
                            }
                        }
                    }

                }
                mCells[i].Data = itemEquip;
            }
        }
    }

    private void OnClickOneKeyIntensify(GameObject go)
    {

        AudioManager.PlayButtonSound();
        mFormationModel.DoOneKeyIntensify(mFormationModel.selectHero.hpos);
    }

    /// <summary>
    /// Destroys the partner heads and unions; only the unions list is emptied here.
    /// </summary>
    private void CleanPartner()
    {
        for (int i = 0; i < mPartnerHeroHeads.Count; i++)
        {
            Destroy(mPartnerHeroHeads[i].gameObject);
        }
        for (int i = 0; i < mPartnerUnions.Count; i++)
        {
            Destroy(mPartnerUnions[i].gameObject);
        }
        mPartnerUnions.Clear();
    }

    /// <summary>
    /// Pairs slots (0,1), (2,3) and (4,5). Even slots jump 200 left and odd slots 200 right, then
    /// tween back over 0.3 seconds to where they started. The finish callback on the last pair
    /// clears the busy flag.
    /// </summary>
    private void ShowEquipEntryEffect()
    {
        if (mIsShowingEntryEffect)
        {
            return;
        }
        for (int i = 1; i < 4; i++)
        {
            mCells[i * 2 - 2].gameObject.transform.localPosition = new Vector3(mCells[i * 2 - 2].gameObject.transform.localPosition.x - 200, mCells[i * 2 - 2].gameObject.transform.localPosition.y, mCells[i * 2 - 2].gameObject.transform.localPosition.z);
            mCells[i * 2 - 1].gameObject.transform.localPosition = new Vector3(mCells[i * 2 - 1].gameObject.transform.localPosition.x + 200, mCells[i * 2 - 1].gameObject.transform.localPosition.y, mCells[i * 2 - 1].gameObject.transform.localPosition.z);

            mIsShowingEntryEffect = true;

            TweenPosition.Begin(mCells[i * 2 - 2].gameObject, 0.3f, new Vector3(mCells[i * 2 - 2].gameObject.transform.localPosition.x + 200, mCells[i * 2 - 2].gameObject.transform.localPosition.y, mCells[i * 2 - 2].gameObject.transform.localPosition.z));
            var tween = TweenPosition.Begin(mCells[i * 2 - 1].gameObject, 0.3f, new Vector3(mCells[i * 2 - 1].gameObject.transform.localPosition.x - 200, mCells[i * 2 - 1].gameObject.transform.localPosition.y, mCells[i * 2 - 1].gameObject.transform.localPosition.z));

            if (i == 3)
            {
                tween.AddOnFinished(ResetShowingEntryEffectState);
            }
        }
    }

    /// <summary>
    /// Same effect over four pairs of genuine slots, 0 to 7. The callback is attached at i == 3,
    /// the third pair, whose tween has the same 0.3-second length as the others.
    /// </summary>
    private void ShowGeniuneEntryEffect()
    {
        if (mIsShowingEntryEffect)
        {
            return;
        }
        for (int i = 1; i < 5; i++)
        {
            mGenuineCells[i * 2 - 2].gameObject.transform.localPosition = new Vector3(mGenuineCells[i * 2 - 2].gameObject.transform.localPosition.x - 200, mGenuineCells[i * 2 - 2].gameObject.transform.localPosition.y, mGenuineCells[i * 2 - 2].gameObject.transform.localPosition.z);
            mGenuineCells[i * 2 - 1].gameObject.transform.localPosition = new Vector3(mGenuineCells[i * 2 - 1].gameObject.transform.localPosition.x + 200, mGenuineCells[i * 2 - 1].gameObject.transform.localPosition.y, mGenuineCells[i * 2 - 1].gameObject.transform.localPosition.z);

            mIsShowingEntryEffect = true;

            TweenPosition.Begin(mGenuineCells[i * 2 - 2].gameObject, 0.3f, new Vector3(mGenuineCells[i * 2 - 2].gameObject.transform.localPosition.x + 200, mGenuineCells[i * 2 - 2].gameObject.transform.localPosition.y, mGenuineCells[i * 2 - 2].gameObject.transform.localPosition.z));
            var tween = TweenPosition.Begin(mGenuineCells[i * 2 - 1].gameObject, 0.3f, new Vector3(mGenuineCells[i * 2 - 1].gameObject.transform.localPosition.x - 200, mGenuineCells[i * 2 - 1].gameObject.transform.localPosition.y, mGenuineCells[i * 2 - 1].gameObject.transform.localPosition.z));

            if (i == 3)
            {
                tween.AddOnFinished(ResetShowingEntryEffectState);
            }
        }
    }

    /// <summary>
    /// Clears the busy flag, then centres the carousel on the body whose hpos equals
    /// ForgeEquipFormationPos, if that value is positive. The centring goes on to OnCenterFinished.
    /// </summary>
    private void ResetShowingEntryEffectState()
    {
        mIsShowingEntryEffect = false;
        if (mFormationModel.ForgeEquipFormationPos > 0)
        {
            var dataProvider = mListContent.DataProvider;
            for (int i = 0; i < dataProvider.Count; i++)
            {
                var value = dataProvider[i] as FormationItemValue;
                if (value.hpos == mFormationModel.ForgeEquipFormationPos)
                {
                    var r = GetBodyRenderer(value);
                    if (r != null)
                    {
                        mCenterOnChild.CenterOn(r.transform);
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the partner view and jumps to its attribute page. This needs the partner
    /// controller, which exists only after the partner view has opened once.
    /// </summary>
    public void UpdatePartnerAttribute()
    {
        mFormationPartnerController.OpenType = 1;
        CleanPartner();
        OnGetHeroFormListSuccessd(null);
    }
    /// <summary>
    /// 更新战力
    /// </summary>
    private void OnUpdateHeroPower(object notification)
    {
        List<UserHeroPowerValue> power = GlobalModel.GetUser().heroPower;
        if (power != null)
        {
            if (power.Count > 0)
            {
                mAttribute.SetPower(power, mFormationModel.selectHero.hpos);
            }
        }
        

    }

    /// <summary>
    /// 一键强化后恢复装备与治疗的toggle显示
    /// </summary>
    /// <param name="status"></param>
    public void hideToggle(bool status)
    {
        if (ModuleManager.Current.name == "Formation")
        {
            mGoTabPanel.gameObject.SetActive(status);
        }
    }
    #endregion
}
