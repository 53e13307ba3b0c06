/*
 * Runs a single shared popup that raises a dress's collection level. It lists the silver and
 * material cost from the dress config, previews the current and next-level bonuses side by side,
 * and sends the level-up request. Show creates the instance on first use and assigns Data, which
 * CommitData turns into widgets; the widgets are looked up in Start, so CommitData depends on
 * Start having run. Clicking Yes locks the button and calls DressModel.DoGetUpItemRequest, and the
 * model replies through the GetUpItemResult or GetUpItemResultFalse observers. On success an
 * effect plays and a timer calls OnEffectFinish, which bumps the cached level, rebuilds the view
 * and notifies Handler with UpdateDressItem.
 */
using System;
using UnityEngine;


/// <summary>
/// 時裝屬性升級
/// </summary>
public class DressBuffUpController : UIScriptBehaviour
{
    private UIButton mBtnYes;

    private UIButton mBtnNo;

    private UIButton mBtnClose;

    private UILabel mLblSilver;

    private UISprite mArrow;

    private UISprite mEffects;

    private UISpriteAnimation mEffect;

    private UIGrid mMaterialGrid;

    /// <summary>
    /// Material slots found under the grid in Start. CommitData writes prop costs to index 1 and
    /// equipment, treasure or dress costs to index 0, so the grid must hold at least two of them.
    /// </summary>
    private PartHeroPopup.HeroReliveMaterial[] mMaterials;


    /// <summary>
    /// Callback set through Handler. After a successful level-up, OnEffectFinish invokes it with
    /// UpdateDressItem and the refreshed data. When it is null, nobody is notified.
    /// </summary>
    private TypeEventHandler mHandler;
    /// <summary>
    /// Stays null when Config.IsHideNewModules is set, so every use checks for null. It is shown
    /// while a request is pending and hidden on success or failure.
    /// </summary>
    private GameObject mBox;
    private DressBuffUpItemRenderer mDressBuffUpItemLeft;
    private DressBuffUpItemRenderer mDressBuffUpItemRight;

    /// <summary>
    /// The one live popup. Show reuses it, and Close destroys it and resets this field to null so
    /// the next Show loads the prefab again.
    /// </summary>
    private static DressBuffUpController mInstance = null;

    private DressModel mDressModel;

    protected override void Start()
    {
        mDressModel = ModelManager.GetModel<DressModel>();
        mDressModel.AddObserver("GetUpItemResult", OnGetUpItemResult);
        mDressModel.AddObserver("GetUpItemResultFalse", OnGetUpItemResultFalse);
        mBtnYes = UnityHelper.GetButton(transform, "Content/BtnYes");
        EventDelegate.Add(mBtnYes.onClick, OnClickYes);

        mBtnNo = UnityHelper.GetButton(transform, "Content/BtnNo");
        EventDelegate.Add(mBtnNo.onClick, OnClickNo);

        mBtnClose = UnityHelper.GetButton(transform, "Content/BtnClose");
        EventDelegate.Add(mBtnClose.onClick, OnClickNo);

        mLblSilver = UnityHelper.GetLabel(transform, "Content/Silver/Label/Sprite/Label");
        mMaterialGrid = UnityHelper.Get<UIGrid>(transform, "Content/Attribute/Materials/Grid");
        // The slots stay hidden until CommitData fills the ones the cost list needs.
        mMaterials = mMaterialGrid.GetComponentsInChildren<PartHeroPopup.HeroReliveMaterial>();
        foreach (PartHeroPopup.HeroReliveMaterial item in mMaterials)
        {
            item.gameObject.SetActive(false);
        }
        Transform cardPanel = UnityHelper.Get<Transform>(transform, "Content/Card");

        // Two cards are built from the Dress module: index 0 becomes the left card at x -120 and
        // index 1 the right card at x 120.
        GameObject obj = AssetManager.LoadAtModule("DressBuffUpItemRenderer", "Dress");
        for (int i = 0; i < 2; i++)
        {
            GameObject go = UnityEngine.Object.Instantiate(obj) as GameObject;
            go.transform.parent = cardPanel;
            go.transform.localScale = Vector3.one;
            if (i == 0)
            {
                go.transform.localPosition = new Vector3(-120, 0);
                mDressBuffUpItemLeft = go.GetComponent<DressBuffUpItemRenderer>();
            }
            if (i == 1)
            {
                go.transform.localPosition = new Vector3(120, 0);
                mDressBuffUpItemRight = go.GetComponent<DressBuffUpItemRenderer>();
            }
        }

        mArrow = UnityHelper.GetSprite(cardPanel, "Arrow");
        mEffects = UnityHelper.GetSprite(cardPanel, "Effect");
        // The level-up effect stays hidden until OnGetUpItemResult shows and plays it.
        mEffects.gameObject.SetActive(false);
        mEffect = mEffects.GetComponent<UISpriteAnimation>();

        if (!Config.IsHideNewModules)
        {
            mBox = UnityHelper.GetObject(transform, "Box");
            mBox.gameObject.SetActive(false);
        }

        base.Start();
    }

    void OnDestroy()
    {
        if (mDressModel != null)
        {
            mDressModel.RemoveObserver("GetUpItemResult", OnGetUpItemResult);
            mDressModel.RemoveObserver("GetUpItemResultFalse", OnGetUpItemResultFalse);

            // Removing the timer keeps OnEffectFinish from running against destroyed widgets, for
            // example when the popup is closed while the effect is still playing.
            UpdateManager.GetInstance().RemoveTimerHandler(OnEffectFinish);
            mDressModel = null;
        }
    }

    private void OnGetUpItemResultFalse(object data)
    {
        // A failed request only unlocks Yes and hides the pending box, so the player can retry. No
        // level or view changes.
        mBtnYes.isEnabled = true;
        if(mBox!=null)
        {
            mBox.gameObject.SetActive(false);
        }
    }

    private void OnGetUpItemResult(object data)
    {
        mEffects.gameObject.SetActive(true);
        mEffect.Play();
        // The wait is framesPerSecond times 0.05 seconds. For example, 20 frames per second gives
        // a 1 second wait before OnEffectFinish.
        float showTime = mEffect.framesPerSecond * 0.05f;
        UpdateManager.GetInstance().AddTimerHandler(OnEffectFinish, showTime, -1);
        LabelAlert.Show("升級成功");
    }

    private void OnEffectFinish()
    {
        // The handler does nothing while the animation does not report playing. In that case the
        // timer handler is not removed here.
        if (mEffect.isPlaying)
        {
            mEffects.gameObject.SetActive(false);
            mEffect.ResetToBeginning();
            UpdateManager.GetInstance().RemoveTimerHandler(OnEffectFinish);
            GlobalModel model = ModelManager.GetModel<GlobalModel>();
            CollectInfoVO info = (CollectInfoVO)mData;
            if (info.type == "dress")
            {
                // The GlobalModel collect record for this dress is raised one level locally. Once
                // it reaches level_attribute its red dot is cleared; for example, going from 4 to
                // 5 with level_attribute 5 clears it.
                CollectInfoVO localInfo = model.GetDressCollectByID(info.id);
                if (localInfo != null)
                {
                    localInfo.level += 1;
                    if (localInfo.level >= XmlModel.Get<XmlDress>(info.id).level_attribute)
                    {
                        localInfo.redDot = 0;
                    }
                }
            }

            HeroHelper.InvalidateLineupHeroAttrbuteCache();
            mBtnYes.isEnabled = true;
            // Reassigning mData and calling InvalidNow rebuilds the view. If info.level is now at
            // or above level_attribute, CommitData closes the popup with the full-level alert.
            mData = info;
            InvalidNow();
            if (mBox != null)
            {
                mBox.gameObject.SetActive(false);
            }
            if (mHandler != null)
            {
                mHandler("UpdateDressItem", mData);
            }
        }
    }

    private void OnClickNo()
    {
        // The popup is hidden first, then destroyed only when the static instance exists.
        gameObject.SetActive(false);
        if (mInstance)
        {
            Close();
        }
    }

    private void OnClickYes()
    {
        // Yes stays locked until the success effect finishes or GetUpItemResultFalse arrives,
        // which blocks duplicate requests.
        mBtnYes.isEnabled = false;
        if (mBox != null)
        {
            mBox.gameObject.SetActive(true);
        }
        CollectInfoVO info = (CollectInfoVO)mData;
        ASObject arg = new ASObject();
        arg["itemid"] = info.id;
        // Only dress data sends a request. The argument carries just the item id.
        if (info.type == "dress")
        {
            mDressModel.DoGetUpItemRequest(arg);
        }
    }

    protected override void CommitData()
    {
        base.CommitData();
        GlobalModel model = ModelManager.GetModel<GlobalModel>();
        CollectInfoVO info = (CollectInfoVO)mData;
        // For data whose type is not dress, items stays empty and level stays 0, so no cost is
        // drawn and the single-card branch below is used.
        string[] items = new string[0];
        int level = 0;
        if (info.type == "dress")
        {
            XmlDress cfg = XmlModel.Get<XmlDress>(info.id);
            // A dress already at full level closes the popup with an alert and skips all layout.
            if (info.level >= cfg.level_attribute)
            {
                Close();
                LabelAlert.Show("該時裝已升至滿級");
                return;
            }
            // cost_attribute is a '|' list of 'type,id,count' entries. Each entry is split on ','
            // below, and int.Parse throws on a malformed field.
            items = cfg.cost_attribute.Split('|');
            level = cfg.level_attribute;
        }

        for (int i = 0; i < items.Length; i++)
        {
            string[] item = items[i].Split(',');
            //金錢類型
            if (int.Parse(item[0]) == 9 && int.Parse(item[1]) == 99901)
            {

                // Only the entry with type 9 and id 99901 fills the silver label, showing its
                // third field in yellow.
                mLblSilver.text = "[ffff00]" + item[2];
                mLblSilver.MakePixelPerfect();
            }
            #region 物品
            //道具
            if (int.Parse(item[0]) == 6)
            {
                int id = int.Parse(item[1]);
                int greaterThan = int.Parse(item[2]);
                int itemNum = 0;
                XmlItemDirect cfg = XmlModel.Get<XmlItemDirect>(id);
                DirectValue direct = model.GetDirectByID(id);
                if (direct != null)
                {
                    itemNum = direct.num;
                }
                // The owned count is compared with the required count. For example, owning 3 of 5
                // reads "3/5" in red, and owning 5 or more turns it green.
                Color color = itemNum >= greaterThan ? ColorConfig.Green : ColorConfig.Red;
                mMaterials[1].SetIcon(cfg.head_icon, cfg.quality, cfg.major_type);
                mMaterials[1].SetNumber(itemNum.ToString() + "/" + greaterThan, color);
                mMaterials[1].SetActive(true);
                mMaterials[1].SetItem(id, cfg.major_type);
            }
            //裝備
            if (int.Parse(item[0]) == 1)
            {
                int id = int.Parse(item[1]);
                int greaterThan = int.Parse(item[2]);
                XmlItemArm cfg = XmlModel.Get<XmlItemArm>(id);
                int itemNum = model.GetEquipsCountCanCollectById(id);
                Color color = itemNum >= greaterThan ? ColorConfig.Green : ColorConfig.Red;
                // Equipment, treasure and dress costs share slot 0, so when a config lists more
                // than one of them, the last entry wins.
                mMaterials[0].SetIcon(cfg.head_icon, cfg.quality, cfg.major_type);
                mMaterials[0].SetNumber(itemNum.ToString() + "/" + greaterThan, color);
                mMaterials[0].SetActive(true);
                mMaterials[0].SetItem(id, cfg.major_type);
            }
            //寶物
            if (int.Parse(item[0]) == 3)
            {
                int id = int.Parse(item[1]);
                int greaterThan = int.Parse(item[2]);
                XmlItemTreasure cfg = XmlModel.Get<XmlItemTreasure>(id);
                int itemNum = model.GetTreasuresCountCanCollectById(id);
                Color color = itemNum >= greaterThan ? ColorConfig.Green : ColorConfig.Red;
                mMaterials[0].SetIcon(cfg.head_icon, cfg.quality, cfg.major_type);
                mMaterials[0].SetNumber(itemNum.ToString() + "/" + greaterThan, color);
                mMaterials[0].SetActive(true);
                mMaterials[0].SetItem(id, cfg.major_type);
            }
            //時裝
            if (int.Parse(item[0]) == 5)
            {
                int id = int.Parse(item[1]);
                int greaterThan = int.Parse(item[2]);
                XmlDress cfg = XmlModel.Get<XmlDress>(id);
                int itemNum = model.GetDressCountCanCollectById(id);
                Color color = itemNum >= greaterThan ? ColorConfig.Green : ColorConfig.Red;
                mMaterials[0].SetIcon(cfg.head_icon, cfg.quality, cfg.major_type);
                mMaterials[0].SetNumber(itemNum.ToString() + "/" + greaterThan, color);
                mMaterials[0].SetActive(true);
                mMaterials[0].SetItem(id, cfg.major_type);
            }
            #endregion
        }
        //如果達到滿級，則不需要顯示下一級屬性
        if (info.level < level)
        {
            // Below full level, the left card shows the current level and the right card the next
            // level, with the arrow between them.
            mDressBuffUpItemLeft.gameObject.SetActive(true);
            mDressBuffUpItemRight.gameObject.SetActive(true);
            mArrow.gameObject.SetActive(true);
            for (int i = 0; i < 2; i++)
            {
                CollectInfoVO vo = new CollectInfoVO();
                vo.id = info.id;
                vo.type = info.type;
                if (i == 0)
                {
                    vo.level = info.level;
                    mDressBuffUpItemLeft.Data = vo;
                    // Positions are set again because the single-card branch moves the left card
                    // to the centre.
                    mDressBuffUpItemLeft.transform.localPosition = new Vector3(-120, 0);
                }
                if (i == 1)
                {
                    vo.level = info.level + 1;
                    mDressBuffUpItemRight.Data = vo;
                    mDressBuffUpItemRight.transform.localPosition = new Vector3(120, 0);
                }
            }
        }
        else
        {
            // Full-level dresses return early, so this branch serves data whose type is not dress:
            // it shows one centred card without arrow or preview.
            mDressBuffUpItemLeft.gameObject.SetActive(true);
            mDressBuffUpItemRight.gameObject.SetActive(false);
            mArrow.gameObject.SetActive(false);
            CollectInfoVO vo = new CollectInfoVO();
            vo.id = info.id;
            vo.level = info.level;
            vo.type = info.type;
            mDressBuffUpItemLeft.Data = vo;
            mDressBuffUpItemLeft.transform.localPosition = Vector3.zero;
        }
    }

    //---------------------------- 靜態方法 -----------------------------
    public static DressBuffUpController Show(object data)
    {
        // On first use this loads the EquipBuffUp prefab, adds full-width scaling, disables its
        // UIModuleAnchor and registers it with PopupManager. Later calls only reactivate the popup
        // and assign the new data.
        if (mInstance == null)
        {
            GameObject obj = AssetManager.LoadAtModule("EquipBuffUp", "EquipBuff");
            GameObject go = UnityEngine.Object.Instantiate(obj) as GameObject;
            mInstance = go.GetComponent<DressBuffUpController>();
            go.AddComponent<UIFullWidthAdjustor>();
            go.GetComponent<UIModuleAnchor>().enabled = false;
            mInstance.Open();
        }
        mInstance.gameObject.SetActive(true);
        mInstance.Data = data;
        return mInstance;
    }

    public void Open()
    {
        PopupManager.AddPopup(gameObject, false, false);
    }

    public void Close()
    {
        gameObject.SetActive(false);
        if (mInstance)
        {
            // Close destroys the static instance's object and clears the field, so the next Show
            // builds a new popup.
            UnityEngine.Object.Destroy(mInstance.gameObject);
            mInstance = null;
        }
    }

    //-------------------------- Setter/Getter --------------------------
    public TypeEventHandler Handler
    {
        get
        {
            return mHandler;
        }
        set
        {
            mHandler = value;
        }
    }
}
