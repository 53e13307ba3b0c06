/*
 * Shows where an item can be obtained and links to the screens that supply it. Show creates one
 * shared instance on its first call, registers it as a popup, and hands it a ChartVO built from
 * the XmlDropSearch entry for the given id. The Data setter only stores that value. CommitData
 * hides all source buttons, then shows those matching the hero's or equipment's drop_des along
 * with a tip. Most source buttons check an XmlOpenConditions level requirement or go straight to
 * their target, close this popup and open another module; the red diamond shop waits for
 * ActivityModel's reply. Close reports to the optional handler and removes the popup.
 */
using UnityEngine;

public class ChartDropSearchController : UIAutoCommitBehaviour
{
    /// <summary>
    /// 静态链接
    /// </summary>
    static private ChartDropSearchController mInstance = null;

    /// <summary>
    /// 返回按钮
    /// </summary>
    private UIButton mBtnBack;

    /// <summary>
    /// 普通关卡按钮
    /// </summary>
    private UIButton mBtnNormal;

    /// <summary>
    /// 精英关卡按钮
    /// </summary>
    private UIButton mBtnSpecial;

    private UILabel mLblDesc;

    private UIButton mBtnStore;

    private UIButton mBtnShangren;

    private UIButton mBtnHell;

    private UIButton mBtnBox;

    private UISprite mBtnZahuo;

    private UISprite mBtnForge;

    private UIButton mBtnRedShop;

    private UIButton mBtnArean;

    private UIButton mBtnGhost;

    /// <summary>
    /// Tip text under the description, set by whichever drop_des branch matches.
    /// </summary>
    private UILabel mLblTips;

    /// <summary>
    /// 数据
    /// </summary>
    private object mData;

    /// <summary>
    /// Optional callback taken from the first Show call; Close reports through it.
    /// </summary>
    private TypeEventHandler mHandler;

    private ChartModel mChartModel;

    private ChartFubenMaxVO mFubenMax;

    private ActivityModel mActivityModel;

    /// <summary>
    /// 开始
    /// </summary>
    protected override void Start()
    {
        mChartModel = ModelManager.GetModel<ChartModel>();
        // The fuben max result is stored in mFubenMax, and then InvalidNow is called.
        mChartModel.DoGetFubenMax();
        mChartModel.AddObserver("GetFubenMaxResult", OnGetFubenMaxResult);

        mActivityModel = ModelManager.GetModel<ActivityModel>();
        // The activityDiamondToChart handler decides whether the red diamond shop may open after
        // OnClickRedShop sends its request.
        mActivityModel.AddObserver("activityDiamondToChart", OnGetActivityDiamondToChartResult);

        UISprite mBg = UnityHelper.GetSprite(transform, "Background");
        UISprite mOverlay = UnityHelper.GetSprite(mBg, "Overlay");
        mOverlay.transform.localPosition = new Vector3(0, 120, 0);
        UISprite mContent = UnityHelper.GetSprite(mBg, "Bg");

        mBtnBack = UnityHelper.GetButton(mBg, "BtnBack");
        EventDelegate.Add(mBtnBack.onClick, OnClickBack);
        mBtnNormal = UnityHelper.GetButton(mBg, "BtnNormal");
        EventDelegate.Add(mBtnNormal.onClick, OnClickNormal);
        mBtnSpecial = UnityHelper.GetButton(mBg, "BtnSpecial");
        EventDelegate.Add(mBtnSpecial.onClick, OnClickSpecial);

        mLblDesc = UnityHelper.GetLabel(mBg, "LabelDesc");

        // The source buttons sit under the description label, and CommitData decides which of them
        // are visible.
        mBtnStore = UnityHelper.GetButton(mLblDesc, "BtnStore");
        EventDelegate.Add(mBtnStore.onClick, OnClickStore);

        mBtnShangren = UnityHelper.GetButton(mLblDesc, "BtnShangren");
        EventDelegate.Add(mBtnShangren.onClick, OnClickShangren);

        mBtnHell = UnityHelper.GetButton(mLblDesc, "BtnHell");
        EventDelegate.Add(mBtnHell.onClick, OnClickHell);

        mBtnBox = UnityHelper.GetButton(mLblDesc, "BtnBox");
        EventDelegate.Add(mBtnBox.onClick, OnClickBox);
        
        mBtnZahuo = UnityHelper.GetSprite(mLblDesc, "BtnZahuo");

        mBtnForge = UnityHelper.GetSprite(mLblDesc, "BtnForge");

        mLblTips = UnityHelper.GetLabel(mLblDesc, "Label");

        mBtnRedShop = UnityHelper.GetButton(mLblDesc, "BtnRedShop");
        EventDelegate.Add(mBtnRedShop.onClick,OnClickRedShop);

        mBtnArean = UnityHelper.GetButton(mLblDesc, "BtnArean");
        EventDelegate.Add(mBtnArean.onClick, OnClickArean);

        mBtnGhost = UnityHelper.GetButton(mLblDesc, "BtnGhost");
        EventDelegate.Add(mBtnGhost.onClick, OnClickGhost);

        // base.Start runs only after every widget field is assigned, because CommitData reads
        // them.
        base.Start();        
    }

    private void OnDestroy()
    {
        // Observers are registered only in Start, so a null model means there is nothing to
        // remove. openType goes back to 0, as in ChartController.
        if (mChartModel != null)
        {
            mChartModel.RemoveObserver("GetFubenMaxResult", OnGetFubenMaxResult);
            mActivityModel.RemoveObserver("activityDiamondToChart", OnGetActivityDiamondToChartResult);
            mActivityModel.openType = 0;
            mChartModel = null;
            mActivityModel = null;
        }
    }

    private void OnClickArean()
    {
        // The module opens only when the user level is at least open_point; otherwise point_out is
        // shown. If there is no condition entry for the key, the click does nothing.
        XmlOpenConditions conditions = XmlModel.Get<XmlOpenConditions>("Arena");
        if (conditions != null)
        {
            if (GlobalModel.GetUser().level >= conditions.open_point)
            {
                // Close(false) sends OnCloseDropSearch to the handler before the arena opens.
                // ArenaModel.ShowType is set to 2 after Show.
                this.Close(false);
                ModuleManager.Show("Arena");
                ArenaModel arenaModel = ModelManager.GetModel<ArenaModel>();
                arenaModel.ShowType = 2;
            }
            else
            {
                LabelAlert.Show(conditions.point_out);
            }
        }
    }

    private void OnClickGhost()
    {
        XmlOpenConditions conditions = XmlModel.Get<XmlOpenConditions>("Ghost");
        if (conditions != null)
        {
            if (GlobalModel.GetUser().level >= conditions.open_point)
            {
                this.Close(false);
                ModuleManager.Show("Ghost");
            }
            else
            {
                LabelAlert.Show(conditions.point_out);
            }
        }
    }

    private void OnGetFubenMaxResult(System.Object data)
    {
        mFubenMax = (ChartFubenMaxVO)data;
        InvalidNow();
    }

    private void OnClickStore()
    {
        // The shop needs no level check. ShowType 1 is set before the module is shown.
        this.Close(false);
        ShopModel model = ModelManager.GetModel<ShopModel>();
        model.ShowType = 1;
        ModuleManager.Show("Shop");
    }

    private void OnClickShangren()
    {
        XmlOpenConditions conditions = XmlModel.Get<XmlOpenConditions>("SecretStore");
        if (conditions != null)
        {
            if (GlobalModel.GetUser().level >= conditions.open_point)
            {
                this.Close(false);
                ModuleManager.Show("SecretStore");
            }
            else
            {
                LabelAlert.Show(conditions.point_out);
            }
        }
    }

    private void OnClickHell()
    {
        XmlOpenConditions conditions = XmlModel.Get<XmlOpenConditions>("HellBattle");
        if (conditions != null)
        {
            if (GlobalModel.GetUser().level >= conditions.open_point)
            {
                this.Close(false);
                ModuleManager.Show("HellBattle");
            }
            else
            {
                LabelAlert.Show(conditions.point_out);
            }
        }
    }

    private void OnClickBox()
    {
        MoreActivityModel model = ModelManager.GetModel<MoreActivityModel>();
        // defaultModule picks the BoxActivity page inside MoreActivity and is set before the
        // module is shown.
        model.defaultModule = "BoxActivity";
        this.Close(false);
        ModuleManager.Show("MoreActivity");
    }

    private void OnClickRedShop()
    {
        // openType is set to 1 before diamond battle info is requested; OnDestroy sets it back to
        // 0.
        mActivityModel.openType = 1;
        mActivityModel.DoGetDiamondBattleInfoRequest();
    }

    private void OnGetActivityDiamondToChartResult(System.Object data)
    {
        XmlOpenConditions conditions = XmlModel.Get<XmlOpenConditions>("DiamondBattle");
        DiamondBattleInfoValue value=(DiamondBattleInfoValue)data;
        // The checks run in order: a positive ctime blocks the store with a not-open message
        // before the level is looked at. Only when both checks pass does the popup close and
        // DiamondBattleStore open.
        if(value.ctime > 0)
        {
            LabelAlert.Show("紅鑽商店暫未開放");
        }else if(GlobalModel.GetUser().level <conditions.open_point)
        {
            // The level message is the store name followed by point_out_desc.
            LabelAlert.Show("紅鑽商店"+conditions.point_out_desc);
        }
        else
        {
            this.Close(false);
            ModuleManager.Show("DiamondBattleStore");
        }
    }

    private void OnClickZahuo()
    {
        MoreActivityModel model = ModelManager.GetModel<MoreActivityModel>();
        // Same path as the box button, but selects the SundriesShop page.
        model.defaultModule = "SundriesShop";
        this.Close(false);
        ModuleManager.Show("MoreActivity");
    }

    private void OnClickSearchItem(string type, object data)
    {
        if (type == "ClickSearchItem")
        {
            // When the popup was not created through Show, it is only hidden and no handler is
            // called.
            if (mInstance == null)
            {
                gameObject.SetActive(false);
            }
            else
            {
                this.Close(false);
            }
            ChartModel model = ModelManager.GetModel<ChartModel>();
            // The clicked ChartDropSearchVO is kept in ChartModel.Copy, which ChartController
            // clears on destroy.
            model.Copy = data;
            ChartDropSearchVO vo = (ChartDropSearchVO)data;

            DungeonModel dModel = ModelManager.GetModel<DungeonModel>();
            // Type 0 opens a normal dungeon at its stronghold. Any other type sets the elite
            // dungeon id and resets NodeId to 0.
            if(vo.type == 0)
            {
                dModel.OpenID = vo.search_dungeon;
                dModel.NodeId = vo.search_stronghold;
            }
            else
            {
                dModel.EliteOpenID = vo.search_dungeon;
                dModel.NodeId = 0;
            }
            ModuleManager.Show("Dungeon");
        }        
    }

    private void OnClickNormal()
    {
        AudioManager.PlayButtonSound();
        CreatData(0);
    }

    private void OnClickSpecial()
    {
        AudioManager.PlayButtonSound();
        CreatData(1);
    }

    private void OnClickBack()
    {
        AudioManager.PlayButtonSound();
        // Back passes true, so the handler gets OnBackDropSearch instead of OnCloseDropSearch.
        if (mInstance == null)
        {
            gameObject.SetActive(false);
        }
        else
        {
            this.Close(true);
        }
    }

    /// <summary>
    /// 设置数据
    /// </summary>
    public object Data
    {
        set
        {
            // Only stores the value; this setter does not refresh the view itself.
            this.mData = value;
        }
    }

    private void CreatData(int type)
    {
        // Both tab buttons are enabled, then the one for the given type is disabled, so the
        // disabled button marks the current choice: type 0 disables Normal, any other type
        // disables Special.
        mBtnNormal.isEnabled = true;
        mBtnSpecial.isEnabled = true;

        mLblDesc.gameObject.SetActive(false);
        mLblDesc.text = string.Empty;

        mLblDesc.gameObject.SetActive(true);
        mLblDesc.MakePixelPerfect();

        if (type == 0)
        {
            mBtnNormal.isEnabled = false;
        }
        else
        {
            mBtnSpecial.isEnabled = false;
        }
    }

    /// <summary>
    /// 显示数据
    /// </summary>
    protected override void CommitData()
    {
        base.CommitData();
        if (this.mData != null)
        {
            // All nine source entries are hidden first, so only those matching the current
            // drop_des stay visible.
            mBtnStore.gameObject.SetActive(false);
            mBtnShangren.gameObject.SetActive(false);
            mBtnBox.gameObject.SetActive(false);
            mBtnZahuo.gameObject.SetActive(false);
            mBtnForge.gameObject.SetActive(false);            
            mBtnRedShop.gameObject.SetActive(false);
            mBtnArean.gameObject.SetActive(false);
            mBtnGhost.gameObject.SetActive(false);
            mBtnHell.gameObject.SetActive(false);
            ChartVO vo = (ChartVO)mData;
            // Major type 7 reads drop_des from XmlHero and major type 1 from XmlItemArm. Other
            // types leave every source hidden.
            if (vo.dropSearch.major_type == 7)
            {
                XmlHero hero = XmlModel.Get<XmlHero>(vo.dropSearch.id);
                if (hero.drop_des == 1)
                {
                    mBtnStore.gameObject.SetActive(true);
                    mBtnShangren.gameObject.SetActive(true);
                    mLblTips.text = "可在商城中招募獲得或在神祕商店中兌換獲得";
                }
                // Values 2, 3 and 4 are shared by heroes and equipment and handled in
                // OnSetLabelDesc; value 1 here, and 1, 5 and 6 for equipment, are handled inline.
                OnSetLabelDesc(hero.drop_des);
            }

            if (vo.dropSearch.major_type == 1)
            {
                XmlItemArm item = XmlModel.Get<XmlItemArm>(vo.dropSearch.id);

                Logger.Log(item.drop_des);
                if (item.drop_des == 1)
                {
                    mBtnStore.gameObject.SetActive(true);
                    mBtnHell.gameObject.SetActive(true);
                    mLblTips.text = "可通過開啟裝備禮包獲得或在勇闖監獄中兌換獲得";
                }

                if (item.drop_des == 5)
                {
                    mBtnStore.gameObject.SetActive(true);
                    mBtnArean.gameObject.SetActive(true);
                    mLblTips.text = "可通過開啟裝備禮包獲得或在競技商店中兌換獲得";
                }

                if (item.drop_des == 6)
                {
                    mBtnStore.gameObject.SetActive(true);
                    // For drop_des 6, only the store is shown, moved to x -20 on the box button's
                    // row.
                    mBtnStore.transform.localPosition = new Vector3(-20, mBtnBox.transform.localPosition.y, mBtnBox.transform.localPosition.z);
                    mLblTips.text = "可通過開啟裝備禮包獲得";
                }

                OnSetLabelDesc(item.drop_des);   
            }
            mLblTips.MakePixelPerfect();
            // Every refresh ends with the normal tab selected.
            CreatData(0);
        }
    }

    private void OnSetLabelDesc(int drop_des)
    {
        // Each of these values shows one source and its tip; any other value changes nothing here.
        if (drop_des == 2)
        {
            mBtnRedShop.gameObject.SetActive(true);
            mLblTips.text = "可在紅鑽商城中兌換獲得";
        }

        if (drop_des == 3)
        {
            mBtnZahuo.gameObject.SetActive(true);
            mLblTips.text = "可在精彩活動中獲得\n詳情請留意精彩活動公告";
        }

        if (drop_des == 4)
        {
            mBtnForge.gameObject.SetActive(true);
            mLblTips.text = "可在78級開放的鍛造功能中鍛造獲得";
        }     
    }

    static public ChartDropSearchController Show(int id, TypeEventHandler handler=null)
    {
        // The prefab is loaded and instantiated only on the first call, and the handler is stored
        // only then, so later calls keep the first handler.
        if (mInstance == null)
        {
            GameObject login = AssetManager.LoadAtModule("DropSearchCanvas", "Chart");
            GameObject go = Instantiate(login) as GameObject;
            mInstance = go.GetComponent<ChartDropSearchController>();
            mInstance.mHandler = handler;
            mInstance.Open();
        }

        ChartVO vo = new ChartVO();
        // When an XmlHero with the same id exists, its if_god is copied onto the drop entry.
        vo.dropSearch = XmlModel.Get<XmlDropSearch>(id);

        XmlHero hero=XmlModel.Get<XmlHero>(id);
        if (hero != null)
        {
            vo.dropSearch.if_god =hero.if_god;
        }
        mInstance.Data = vo;

        return mInstance;
    }

    public void Open()
    {
		// Registers the object with PopupManager; Close removes it again.
		PopupManager.AddPopup(gameObject,false,false);
    }

    public void Close(bool back=false)
    {
        // Without a handler, Close only removes the popup.
        if (mHandler != null)
        {
            if (!back)
            {
                mHandler.Invoke("OnCloseDropSearch", null);
            }
            else
            {
                mHandler.Invoke("OnBackDropSearch", null);
            }
        }

		PopupManager.RemovePopup(gameObject,true);
    }
}
