/*
 * Hosts the stone screen and opens its sub-panels on demand. Start finds the child panels, wires
 * the shop, decompose and warehouse buttons on the insert panel, and caches the stone model. Each
 * Add... method creates its panel from a prefab the first time, parents it here and rebinds it,
 * then sends "ShowStoneSelectRender" to the outer handler. EventHandler receives events from those
 * panels and forwards closing or navigation to the same outer handler. The model is cleared when
 * this screen is destroyed.
 */
using UnityEngine;

public class StoneController : Controller
{
    /// <summary>
    /// Protected so the popup for other players' stones can reach the insert panel once this Start
    /// has run.
    /// </summary>
    protected GameObject mInsert;             // 符石镶嵌
    GameObject mForge;              //符石鍛造
    private GameObject mPackage;    // 符石背包
    private GameObject mSeller;     // 贩卖界面
    private GameObject mUpgrade;            // 符石升级
    private StoneUpgradeController mUpgradeRender;      // 符石升级界面
    private GameObject mDecom;              // 符石分解
    private StoneDecomController mDecomRender;      // 符石分解界面
    private GameObject mWarehouse;          // 符石仓库
    private StoneWarehouseController mWarehouseRender;      // 符石仓库界面

    UIExploreShop mShop;
    UIExploreExchange mExchange;         //符石兑换
    private GameObject mMenu;       //符石菜单

    /// <summary>
    /// Outer callback set through Handler; every forward from this class checks it for null first,
    /// so without it the panels still open but no show or hide notice goes out.
    /// </summary>
    private TypeEventHandler mHandler;

    private StoneModel mModel;

    protected override void Start()
    {
        mInsert = UnityHelper.GetObject(this.transform, "Insert");
        mForge = UnityHelper.GetObject(this.transform, "Forge");
        mPackage = UnityHelper.GetObject(this.transform, "Package");
        mSeller = UnityHelper.GetObject(this.transform, "Seller");
        mMenu = UnityHelper.GetObject(this.transform, "Menu");

        UIButton btnShop = UnityHelper.GetButton(mInsert.gameObject, "Bottom/BtnShop");
        EventDelegate.Add(btnShop.onClick, OnClickShop);

        UIButton btnDecom = UnityHelper.GetButton(mInsert.gameObject, "Bottom/BtnDecompose");
        EventDelegate.Add(btnDecom.onClick, OnClickDecom);

        UIButton btnWareHouse = UnityHelper.GetButton(mInsert.gameObject, "Bottom/BtnPackage");
        EventDelegate.Add(btnWareHouse.onClick, OnClickWareHouse);

        mModel = ModelManager.GetModel<StoneModel>();

        SubUserInfoController.Show(gameObject.transform, 60, -32, SubUserInfoType.Normal);

        base.Start();
    }

    public TypeEventHandler Handler
    {
        set { mHandler = value; }
        get { return mHandler; }
    }

    private void OnChangeInsert()
    {
        mInsert.SetActive(true);
        mPackage.SetActive(false);
    }

    private void OnChangeUpgrade()
    {
        mInsert.SetActive(false);
        mPackage.SetActive(false);
    }

    private void OnChangePackage()
    {
        mInsert.SetActive(false);
        mPackage.SetActive(true);

        StonePackageController ctr = mPackage.GetComponent<StonePackageController>();
        ctr.CheckDefault();
    }

    public void OnClickShop()
    {
        AudioManager.PlayButtonSound();
        AddShopRender();
    }

    private void OnClickDecom()
    {
        AudioManager.PlayButtonSound();
        AddDecomRender();
    }

    private void OnClickWareHouse()
    {
        AudioManager.PlayButtonSound();
        AddWareHouseRender();
    }

    /// <summary>
    /// Dispatcher handed to the shop, decompose and warehouse panels; unknown types are ignored.
    /// CLOSE_STONE_SELECT becomes "HideStoneSelectRender" for the outer handler, pairing with the
    /// "ShowStoneSelectRender" each Add... method sends.
    /// </summary>
    public void EventHandler(string type, object data)
    {
        if (type == StoneEventType.SHOW_UPGRADE)
        {
            AddUpgradeRender(data);
        }
        else if (type == StoneEventType.SHOW_DECOM)
        {
            AddDecomRender();
        }
        else if (type == "ClickExchange")
        {
            // data must be an ExploreShopValue here. purchase_type 1 opens the exchange panel for
            // it; any other value exchanges one unit at once through the explore model without a
            // panel.
            ExploreShopValue evalue = data as ExploreShopValue;
            if (evalue.xml.purchase_type == 1)
            {
                OpenExchange(data);
            }
            else
            {
                ExploreModel model = ModelManager.GetModel<ExploreModel>();
                model.DoExchange(evalue.xml.id, 1);
            }
        }
        else if (type == StoneEventType.CLOSE_STONE_SELECT)
        {
            if (mHandler != null)
            {
                mHandler("HideStoneSelectRender", null);
            }
        }else if(type == "GotoInsert")
        {
            if (mHandler != null)
            {
                mHandler("GotoInsert", null);
            }
        }
    }

    /// <summary>
    /// Reuses the panel while it exists. The upgrade panel gets the outer Handler, not this
    /// EventHandler, so its events go straight out rather than through the dispatcher above.
    /// </summary>
    private void AddUpgradeRender(object data)
    {
        if (mUpgrade == null)
        {
            GameObject asset = AssetManager.LoadAtModule("StoneUpgradeRender", "Stone");
            this.mUpgrade = GameObject.Instantiate(asset) as GameObject;
            this.mUpgrade.transform.parent = base.transform;
            this.mUpgrade.transform.localPosition = Vector3.zero;
            this.mUpgrade.transform.localScale = Vector3.one;
        }

        this.mUpgradeRender = this.mUpgrade.GetComponent<StoneUpgradeController>();

        this.mUpgradeRender.Data = data;
        this.mUpgradeRender.Handler = Handler;

        if (mHandler != null)
        {
            mHandler("ShowStoneSelectRender", null);
        }
    }

    private void AddShopRender()
    {
        // onTrigger is bound only at creation; later calls just reactivate the shop and refresh
        // its count.
        if (mShop == null)
        {
            GameObject asset = AssetManager.LoadAtModule("ExploreShop", "Explore");
            GameObject go = GameObject.Instantiate(asset) as GameObject;
            go.transform.parent = this.transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            mShop = go.GetComponent<UIExploreShop>();
            mShop.onTrigger = EventHandler;
        }

        mShop.gameObject.SetActive(true);

        DirectValue value = ModelManager.GetModel<GlobalModel>().GetDirectByID(12094 /**功勋码**/);
        // A missing entry in the global model shows as 0.
        mShop.Data = value == null ? 0 : value.num; 

        if (mHandler != null)
        {
            mHandler("ShowStoneSelectRender", null);
        }
    }

    private void AddDecomRender(object data = null)
    {
        // The panel destroys itself on close, and Unity reports a destroyed object as equal to
        // null, so this check passes again and the panel is re-created on the next open.
        if (mDecom == null)
        {
            GameObject asset = AssetManager.LoadAtModule("StoneDecomRender", "Stone");
            mDecom = GameObject.Instantiate(asset) as GameObject;
            mDecom.transform.parent = this.transform;
            mDecom.transform.localPosition = Vector3.zero;
            mDecom.transform.localScale = Vector3.one;
        }

        mDecomRender = mDecom.GetComponent<StoneDecomController>();
        mDecomRender.eventHandler = EventHandler;
        // InvalidNow runs on every open, not only at creation.
        mDecomRender.InvalidNow();

        if (mHandler != null)
        {
            mHandler("ShowStoneSelectRender", null);
        }
    }

    private void AddWareHouseRender()
    {
        // Same lifecycle as the decompose panel: created when missing, handed this dispatcher,
        // then invalidated.
        if (mWarehouse == null)
        {
            GameObject asset = AssetManager.LoadAtModule("StoneWarehouseRender", "Stone");
            mWarehouse = GameObject.Instantiate(asset) as GameObject;
            mWarehouse.transform.parent = this.transform;
            mWarehouse.transform.localPosition = Vector3.zero;
            mWarehouse.transform.localScale = Vector3.one;
        }

        mWarehouseRender = mWarehouse.GetComponent<StoneWarehouseController>();
        mWarehouseRender.eventHandler = EventHandler;
        mWarehouseRender.InvalidNow();

        if (mHandler != null)
        {
            mHandler("ShowStoneSelectRender", null);
        }
    }

    private void OpenExchange(object data)
    {

        // Created once and kept; each call reactivates it and replaces its Data with the clicked
        // shop entry.
        if (mExchange == null)
        {
            GameObject asset = AssetManager.LoadAtModule("ExploreExchange", "Explore");
            GameObject go = GameObject.Instantiate(asset) as GameObject;
            go.transform.parent = this.transform;
            go.transform.localScale = Vector3.one;
            mExchange = go.GetComponent<UIExploreExchange>();
        }

        mExchange.gameObject.SetActive(true);
        mExchange.Data = data;
    }

    protected override void OnDestroy()
    {
        // Clears the shared stone model when the screen goes away and drops the reference, so a
        // repeated OnDestroy does nothing.
        if (mModel != null)
        {
            mModel.Clear();
            mModel = null;
        }
    }
}
