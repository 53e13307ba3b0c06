/*
 * Popup that raises the collection level of one equipment or treasure record by one step, showing
 * the current and next level side by side with their silver and material cost. Show creates one
 * shared instance the first time and passes it the record; CommitData reads cost_attribute and
 * level_attribute from the item table to fill the cost widgets and cards, or closes the window if
 * the level is already at the cap. OnClickYes checks silver, then sends the item or treasure
 * request through EquipBuffModel. On success the model's notice plays an effect, and
 * OnEffectFinish raises the cached level, sends "GetUpItem" and redraws. From the click until a
 * result notice arrives, the confirm button stays disabled and the overlay stays shown.
 */
using System;
using UnityEngine;

public class EquipBuffUpController : UIScriptBehaviour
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
    /// Material slots found under the grid. CommitData writes equipment or treasure materials to
    /// slot 0 and direct items to slot 1, so the grid must have at least two of them.
    /// </summary>
    private PartHeroPopup.HeroReliveMaterial[] mMaterials;
    /// <summary>
    /// Overlay shown while a request is pending. It is only looked up when new modules are not
    /// hidden, so every use checks it for null.
    /// </summary>
    private GameObject mBox;
    private EquipBuffUpItemRenderer mEquipBuffUpItemLeft;
    private EquipBuffUpItemRenderer mEquipBuffUpItemRight;
    private EquipBuffModel mEquipBuffModel;
    /// <summary>
    /// Silver cost read from the current level's cost entries; it is 0 when those entries have
    /// none.
    /// </summary>
    private int mNeedSilver;

    protected override void Start()
    {
        mEquipBuffModel = ModelManager.GetModel<EquipBuffModel>();
        // Both callbacks use mBtnYes and mBox, which are looked up below, and OnDestroy removes
        // the observers again.
        mEquipBuffModel.AddObserver("GetUpItemResule", OnGetUpItemResule);
        mEquipBuffModel.AddObserver("GetUpItemResuleFalse", OnGetUpItemResuleFalse);

        mBtnYes = UnityHelper.GetButton(transform, "Content/BtnYes");
        EventDelegate.Add(mBtnYes.onClick, OnClickYes);

        mBtnNo = UnityHelper.GetButton(transform, "Content/BtnNo");
        EventDelegate.Add(mBtnNo.onClick, OnClickNo);

        mBtnClose = UnityHelper.GetButton(transform, "Content/BtnClose");
        EventDelegate.Add(mBtnClose.onClick, OnClickNo);

        mLblSilver = UnityHelper.GetLabel(transform, "Content/Silver/Label/Sprite/Label");
        mMaterialGrid = UnityHelper.Get<UIGrid>(transform, "Content/Attribute/Materials/Grid");
        // Every slot starts hidden; CommitData turns on only the slots its cost entries fill.
        mMaterials = mMaterialGrid.GetComponentsInChildren<PartHeroPopup.HeroReliveMaterial>();
        foreach (PartHeroPopup.HeroReliveMaterial m in mMaterials)
        {
            m.gameObject.SetActive(false);
        }

        Transform mCards = UnityHelper.Get<Transform>(transform, "Content/Card");
        GameObject objUp = AssetManager.LoadAtModule("EquipBuffUpItemRenderer", "EquipBuff");
        // Two card renderers are made: index 0 at x -120 for the current level and index 1 at x
        // +120 for the next. CommitData may later centre the left card when only one is needed.
        for (int i = 0; i < 2; i++)
        {
            GameObject go = Instantiate(objUp) as GameObject;
            go.transform.parent = mCards;
            go.transform.localScale = Vector3.one;
            if (i == 0)
            {
                go.transform.localPosition = new Vector3(-120f, 0f);
                mEquipBuffUpItemLeft = go.GetComponent<EquipBuffUpItemRenderer>();
            }

            if (i == 1)
            {
                go.transform.localPosition = new Vector3(120f, 0f);
                mEquipBuffUpItemRight = go.GetComponent<EquipBuffUpItemRenderer>();
            }
        }

        mArrow = UnityHelper.GetSprite(mCards, "Arrow");
        mEffects = UnityHelper.GetSprite(mCards, "Effect");
        mEffects.gameObject.SetActive(false);
        mEffect = mEffects.GetComponent<UISpriteAnimation>();

        // mBox stays null when Config.IsHideNewModules is set.
        if (!Config.IsHideNewModules)
        {
            mBox = UnityHelper.GetObject(transform, "Box");
            mBox.gameObject.SetActive(false);
        }
        base.Start();
    }


    void OnDestroy()
    {
        if (mEquipBuffModel != null)
        {
            mEquipBuffModel.RemoveObserver("GetUpItemResule", OnGetUpItemResule);
            mEquipBuffModel.RemoveObserver("GetUpItemResuleFalse", OnGetUpItemResuleFalse);
            // The effect timer may still be registered if the window is destroyed during the
            // animation, so it is removed here as well.
            UpdateManager.GetInstance().RemoveTimerHandler(this.OnEffectFinish);
            mEquipBuffModel = null;
        }
    }

    /// <summary>
    /// Failure notice: re-enables confirm and hides the overlay shown by OnClickYes, so the user
    /// can try again.
    /// </summary>
    private void OnGetUpItemResuleFalse(object data)
    {
        mBtnYes.isEnabled = true;
        if (this.mBox != null)
        {
            this.mBox.gameObject.SetActive(false);
        }
    }


    private void OnGetUpItemResule(object data)
    {
        mEffects.gameObject.SetActive(true);
        mEffect.Play();
        // The delay comes from the animation speed: with framesPerSecond 20 the timer is given 20
        // × 0.05 = 1.0.
        float time = mEffect.framesPerSecond * 0.05f;
        // OnEffectFinish removes this handler itself once it acts.
        UpdateManager.GetInstance().AddTimerHandler(this.OnEffectFinish, time, -1);
        LabelAlert.Show("升級成功", null);
        return;
    }

    /// <summary>
    /// Acts only while the effect is still playing: it hides and rewinds the effect, removes its
    /// own timer, then applies the level change.
    /// </summary>
    private void OnEffectFinish()
    {
        if (mEffect.isPlaying)
        {
            mEffects.gameObject.SetActive(false);
            mEffect.ResetToBeginning();
            UpdateManager.GetInstance().RemoveTimerHandler(this.OnEffectFinish);

            GlobalModel gm = ModelManager.GetModel<GlobalModel>();
            CollectInfoVO data = (CollectInfoVO)mData;
            if (data.type == "item")
            {
                // The level is raised on the record that GlobalModel finds by id, not on mData
                // directly. Once that level reaches level_attribute, redDot is cleared: with a cap
                // of 5, level 4 becomes 5 and redDot becomes 0.
                CollectInfoVO collect = gm.GetEquipCollectByID(data.id);
                collect.level++;
                if (collect.level >= XmlModel.Get<XmlItemArm>(data.id).level_attribute)
                {
                    collect.redDot = 0;
                }
            }
            if (data.type == "treasure")
            {
                CollectInfoVO collect = gm.GetTreasuresCollectByID(data.id);
                collect.level++;
                if (collect.level >= XmlModel.Get<XmlItemTreasure>(data.id).level_attribute)
                {
                    collect.redDot = 0;
                }
            }
            // The lineup attribute cache is invalidated after the level change, then "GetUpItem"
            // is sent to the model's other observers.
            HeroHelper.InvalidateLineupHeroAttrbuteCache();
            mEquipBuffModel.NotifyAnObserver("GetUpItem");
            // Confirm is re-enabled and the view is refreshed through InvalidNow; the overlay is
            // hidden last.
            mBtnYes.isEnabled = true;
            mData = data;
            InvalidNow();

            if (this.mBox != null)
            {
                this.mBox.gameObject.SetActive(false);
            }
        }
    }


    /// <summary>
    /// Used by both the No and Close buttons. Both only hide the window, so the instance is kept
    /// for the next Show.
    /// </summary>
    void OnClickNo()
    {
        gameObject.SetActive(false);
        if (mInstance) { Close(); }
    }

    void OnClickYes()
    {
        // Confirm is disabled and the overlay shown before the checks. Each early return below
        // undoes both; otherwise they stay until a result notice arrives.
        mBtnYes.isEnabled = false;
        if (this.mBox != null)
        {
            this.mBox.gameObject.SetActive(true);
        }
        CollectInfoVO data = (CollectInfoVO)mData;
        // The first check compares against the record's own sliver field, and the second against
        // mNeedSilver from CommitData. A shortfall in either opens the silver alert and sends no
        // request.
        if (GlobalModel.GetUser().silver < data.sliver)
        {
            mBtnYes.isEnabled = true;
            if (this.mBox != null)
            {
                this.mBox.gameObject.SetActive(false);
            }
            ItemAlert.Show(ItemAlert.SILVER, 0);
            return;
        }

        ASObject requestData = new ASObject();
        requestData["itemid"] = data.id;
        if (mNeedSilver > GlobalModel.GetUser().silver)
        {
            ItemAlert.Show(ItemAlert.SILVER, 0);
            mBtnYes.isEnabled = true;
            if (this.mBox != null)
            {
                this.mBox.gameObject.SetActive(false);
            }
            return;
        }

        // The request type follows the record type: "item" goes to DoGetUpItemRequest and
        // "treasure" to DoGetUpItemTreasrueRequest.
        if (data.type == "item")
        {
            mEquipBuffModel.DoGetUpItemRequest(requestData);
        }
        if (data.type == "treasure")
        {
            mEquipBuffModel.DoGetUpItemTreasrueRequest(requestData);
        }
    }

    /// <summary>
    /// Rebuilds the cost panel and cards from mData. For an item or treasure already at
    /// level_attribute, it closes the window with a max-level alert. Otherwise tips gets the
    /// '|'-separated cost entries and max gets the cap.
    /// </summary>
    protected override void CommitData()
    {
        base.CommitData();
        GlobalModel gm = ModelManager.GetModel<GlobalModel>();
        CollectInfoVO data = (CollectInfoVO)mData;
        string[] tips = new string[0];
        int max = 0;
        if (data.type == "item")
        {
            XmlItemArm item = XmlModel.Get<XmlItemArm>(data.id);
            if (data.level >= item.level_attribute)
            {
                Close();
                LabelAlert.Show("升級成功，該裝備已升至滿級", null);
                return;
            }
            else
            {
                // For example, cost_attribute "9,99901,500|1,2001,2" gives two entries.
                tips = item.cost_attribute.Split('|');
                max = item.level_attribute;
            }
        }

        if (data.type == "treasure")
        {
            XmlItemTreasure item = XmlModel.Get<XmlItemTreasure>(data.id);
            if (data.level >= item.level_attribute)
            {
                Close();
                LabelAlert.Show("升級成功，該裝備已升至滿級", null);
                return;
            }
            else
            {
                tips = item.cost_attribute.Split('|');
                max = item.level_attribute;
            }
        }

        // Widgets are reset before parsing, so parts of an earlier level's cost do not linger when
        // the new cost has fewer entries.
        mNeedSilver = 0;
        mLblSilver.text = "";
        foreach (PartHeroPopup.HeroReliveMaterial m in mMaterials)
        {
            m.gameObject.SetActive(false);
        }
        for (int i = 0; i < tips.Length; i++)
        {
            // Each entry is type,id,count. Every field goes through int.Parse, so a non-numeric or
            // short entry throws.
            string[] info = tips[i].Split(',');

            // The entry with type 9 and id 99901 sets both the silver label and mNeedSilver;
            // "9,99901,500" gives 500.
            if (int.Parse(info[0]) == 9 && int.Parse(info[1]) == 99901)
            {
                mLblSilver.text = "[ffff00]" + info[2];
                mLblSilver.MakePixelPerfect();
                mNeedSilver = int.Parse(info[2]);
            }
            // Type 6 entries use slot 1, with the owned count taken from GlobalModel's direct list
            // (0 if absent). The count is green when owned ≥ required, so 3/2 is green and 1/2 is
            // red.
            if (int.Parse(info[0]) == 6)
            {
                int id = int.Parse(info[1]);
                int num = int.Parse(info[2]);

                int merialCount = 0;
                XmlItemDirect item = XmlModel.Get<XmlItemDirect>(id);
                DirectValue directNum = gm.GetDirectByID(id);
                if (directNum != null)
                {
                    merialCount = directNum.num;
                }
                Color c1 = merialCount >= num ? ColorConfig.Green : ColorConfig.Red;
                mMaterials[1].SetIcon(item.head_icon, item.quality, item.major_type);
                mMaterials[1].SetNumber(merialCount + "/" + num, c1);
                mMaterials[1].SetActive(true);
                mMaterials[1].SetItem(id, item.major_type);
            }
            // Type 1 and type 3 entries both write slot 0, so a later entry in the same cost
            // overwrites an earlier one.
            if (int.Parse(info[0]) == 1)
            {
                int id = int.Parse(info[1]);
                int num = int.Parse(info[2]);
                XmlItemArm item = XmlModel.Get<XmlItemArm>(id);
                int meriaEquipCount = gm.GetEquipsCountCanCollectById(id);
                Color c1 = meriaEquipCount >= num ? ColorConfig.Green : ColorConfig.Red;
                mMaterials[0].SetIcon(item.head_icon, item.quality, item.major_type);
                mMaterials[0].SetNumber(meriaEquipCount + "/" + num, c1);
                mMaterials[0].SetActive(true);
                mMaterials[0].SetItem(id, item.major_type);
            }
            if (int.Parse(info[0]) == 3)
            { 
                int id = int.Parse(info[1]);
                int num = int.Parse(info[2]);
                XmlItemTreasure item = XmlModel.Get<XmlItemTreasure>(id);
                int meriaTreasuresCount = gm.GetTreasuresCountCanCollectById(id);

                Color c1 = meriaTreasuresCount >= num ? ColorConfig.Green : ColorConfig.Red;
                mMaterials[0].SetIcon(item.head_icon, item.quality, item.major_type);
                mMaterials[0].SetNumber(meriaTreasuresCount + "/" + num, c1);
                mMaterials[0].SetActive(true);
                mMaterials[0].SetItem(id, item.major_type);
            }
        }
        // For item and treasure records this branch always runs, because the cap case returned
        // above. For any other type max stays 0, so the single-card layout is used unless the
        // level is negative.
        if (data.level < max)
        {
            mEquipBuffUpItemLeft.gameObject.SetActive(true);
            mEquipBuffUpItemRight.gameObject.SetActive(true);
            mArrow.gameObject.SetActive(true);
            for (int i = 0; i < 2; i++)
            {
                // Each card gets a new CollectInfoVO so left and right can hold different levels.
                // Positions are set again because the single-card layout may have centred the left
                // card.
                CollectInfoVO card = new CollectInfoVO();
                card.id = data.id;
                card.type = data.type;
                if (i == 0)
                {
                    card.level = data.level;
                    mEquipBuffUpItemLeft.Data = card;
                    mEquipBuffUpItemLeft.transform.localPosition = new Vector3(-120f, 0f);
                }

                if (i == 1)
                {
                    card.level = data.level + 1;
                    mEquipBuffUpItemRight.Data = card;
                    mEquipBuffUpItemRight.transform.localPosition = new Vector3(120f, 0f);
                }
            }
        }
        else
        {
            mEquipBuffUpItemLeft.gameObject.SetActive(true);
            mEquipBuffUpItemRight.gameObject.SetActive(false);
            mArrow.gameObject.SetActive(false);

            CollectInfoVO card = new CollectInfoVO();
            card.id = data.id;
            card.level = data.level;
            card.type = data.type;
            mEquipBuffUpItemLeft.Data = card;
            mEquipBuffUpItemLeft.transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Shared instance; Close and OnClickNo only deactivate it, so Show reuses it.
    /// </summary>
    private static EquipBuffUpController mInstance = null;
    //创建临时窗口，程序唯一的入口
    public static EquipBuffUpController Show(object data)
    {
        // The first call instantiates the prefab, adds full-width adjustment, disables the module
        // anchor and registers the object as a popup. Later calls only reactivate it and assign
        // new data.
        if (mInstance == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("EquipBuffUp", "EquipBuff");
            GameObject go = Instantiate(prefab) as GameObject;
            mInstance = go.GetComponent<EquipBuffUpController>();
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
        PopupManager.AddPopup(this.gameObject, false, false);
    }

    public void Close()
    {
        this.gameObject.SetActive(false);
    }
}
