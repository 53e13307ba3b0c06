/*
 * Plays the forge result animation over an equipment display and, when the equipment evolves,
 * lists the materials it returns. Show builds one popup under the given parent and stores the
 * previous equipment and the server result. CommitData grows a success badge, waits, and fades it
 * out. Then StartEvolveEffect swaps the body art if the item id changed and re-animates the
 * evolve-level badge. Clicks on the overlay are ignored until an animation chain sets mCanClose;
 * Close then calls the handler with null and destroys the popup.
 */
using UnityEngine;

public class ForgeEquipLevelUpEffectPopup : UIAutoCommitBehaviour
{
    #region 成员变量
    private UIButton mBack;
    private UIListContent mListContent;
    private UISprite mReturnMaterial;
    private UIPanel mScrollView;
    private UIListContent mListconten;
    protected EventHandler CloseHandler;

    private UIEquipBodyRender mEquipBodyRender;
    private ForgeEquipBaseValue mBaseData;
    private EquipValue mOldEquip;
    private UISprite mQuality;
    private UISprite mQualityBg;
    private UISprite mOverlay;
    private UILabel mTips;
    private UITexture mBody;
    private UISprite mSucceedTips;
    private GameObject mEquipBody;
    private UILabel mNone;
    private UILabel mMaterialTips;
    /// <summary>
    /// Set to true only inside tween completion callbacks, so overlay clicks during the animation
    /// do nothing.
    /// </summary>
    private bool mCanClose;
    private bool mIsEvolve;
    private GlobalModel mGlobalModel;
    #endregion

    #region 成员变量
    /// <summary>
    /// Show uses this to avoid building a second popup. It is not cleared here, but Unity's null
    /// comparison treats a destroyed component as null, so Show builds a new popup after Close.
    /// </summary>
    private static ForgeEquipLevelUpEffectPopup mInstance = null;
    #endregion
    protected override void Start()
    {
        InitView();

        base.Start();
    }

    private void InitView()
    {
        mGlobalModel = ModelManager.GetModel<GlobalModel>();

        GameObject EquipBodyRenderPrefab = AssetManager.LoadAtModule("EquipBodyRender","Controls");
        GameObject EquipBodyRender       = Instantiate(EquipBodyRenderPrefab) as GameObject;
        EquipBodyRender.transform.parent        = this.transform;
        EquipBodyRender.transform.localScale    = Vector3.one;
        // The other positions hang off the body's y of -RealHeight/2. With RealHeight 960 the body
        // is at y -480, the quality badge at (-82, -298.5), the tips at y -710 and the
        // returned-material panel at y -760.
        EquipBodyRender.transform.localPosition = new Vector3(0, -Config.RealHeight / 2, 0);
        // The name must be set before the lookup below, which finds this child by name under the
        // popup.
        EquipBodyRender.name = "EquipBodyRender";

        mEquipBody = UnityHelper.GetObject(transform,"EquipBodyRender");
        mEquipBodyRender = EquipBodyRender.GetComponentInChildren<UIEquipBodyRender>();
        mQuality = UnityHelper.GetSprite(transform,"Quality");
        mQuality.transform.localPosition = new Vector3(EquipBodyRender.transform.localPosition.x - 82,EquipBodyRender.transform.localPosition.y + 181.5f,0); 
        mQualityBg = UnityHelper.GetSprite(transform, "QualityBg");
        mQualityBg.transform.localPosition = new Vector3(mQuality.transform.localPosition.x, mQuality.transform.localPosition.y, 0);
        mOverlay = UnityHelper.GetSprite(transform,"Overlay");
        UIEventListener.Get(mOverlay.gameObject).onClick = OnClickClose;
        mTips = UnityHelper.GetLabel(transform, "Tips");
        mTips.transform.localPosition = new Vector3(0, EquipBodyRender.transform.localPosition.y - 230, 0);
        mBody = UnityHelper.Get<UITexture>(EquipBodyRender, "Body");
        mSucceedTips = UnityHelper.GetSprite(transform,"SucceedTips");
        mSucceedTips.transform.localPosition = new Vector3(0, -Config.RealHeight / 2, 0);

        mReturnMaterial = UnityHelper.GetSprite(transform, "ReturnMaterial");
        mScrollView = UnityHelper.Get<UIPanel>(mReturnMaterial, "ScrollView");
        mListContent = UnityHelper.Get<UIListContent>(mScrollView, "Listcontent");
        mListContent.ItemRenderer = AssetManager.LoadAtModule("GoodsItemRenderer","Controls");
        mListContent.eventHandler = OnClickItem;
        mMaterialTips = UnityHelper.GetLabel(mReturnMaterial, "Tips");
        mNone = UnityHelper.GetLabel(mReturnMaterial, "None");
        mReturnMaterial.transform.localPosition = new Vector3(EquipBodyRender.transform.localPosition.x, EquipBodyRender.transform.localPosition.y - 280, 0);
    }

    protected override void CommitData()
    {
        // A new popup starts with mIsEvolve false, so only a changed item id turns on the body
        // swap and the material list.
        if (mOldEquip.item_id != mBaseData.item_evolve.item_id)
        {
            mIsEvolve = true;
        }

        mEquipBodyRender.Data = mOldEquip;
        mQuality.spriteName = "evolve_" + mOldEquip.evolve_lv;
        // The success tips grow to 2x over 0.3 s, stay for 0.6 s and fade over 0.3 s.
        // StartEvolveEffect runs only after that, about 1.2 s after the commit.
        TweenScale succeedTips = TweenScale.Begin(mSucceedTips.gameObject, 0.3f, new Vector3(2, 2, 2));
        EventDelegate.Add(succeedTips.onFinished, delegate () {
            UpdateManager.GetInstance().DelayCall(delegate() {
                TweenAlpha tweenAlpha = TweenAlpha.Begin(mSucceedTips.gameObject, 0.3f, 0f);
                EventDelegate.Add(tweenAlpha.onFinished, delegate () {
                    StartEvolveEffect();
                });
            }, 0.6f);
        });
    }

    /// <summary>
    /// Slides the body up 105 over 0.3 s, then places the material panel 280 below the body's new
    /// position and fades it in from alpha 0. Closing is enabled once that fade ends.
    /// </summary>
    private void Layout()
    {
        mReturnMaterial.alpha = 0;
        mQualityBg.gameObject.SetActive(false);
        TweenPosition tween = TweenPosition.Begin(mEquipBody, 0.3f, new Vector3(mEquipBody.transform.localPosition.x, mEquipBody.transform.localPosition.y + 105, 0));
        EventDelegate.Add(tween.onFinished, delegate()
        {
            mReturnMaterial.transform.localPosition = new Vector3(mEquipBody.transform.localPosition.x, mEquipBody.transform.localPosition.y - 280, 0);
            TweenAlpha tween2 = TweenAlpha.Begin(mReturnMaterial.gameObject, 0.3f, 1);
            EventDelegate.Add(tween2.onFinished, delegate()
            {
                mCanClose = true;
            });
        });
    }

    private void OnClickItem(string type, object data)
    {
        if (type == "clickGoodsItem" && data != null)
        {
            UIGoodsItemRenderer.ShowItem(data);
        }
    }

    private void StartEvolveEffect()
    {
        if (mIsEvolve)
        {
            XmlItemArm xmlNew = XmlModel.Get<XmlItemArm>(mBaseData.item_evolve.item_id);
            // The body fades out over 1 s while growing to 2x over 0.8 s. The texture is swapped
            // only when the fade finishes, so the change is hidden.
            TweenAlpha tweenBody1 = TweenAlpha.Begin(mBody.gameObject, 1f, 0f);
            TweenScale.Begin(mBody.gameObject, 0.8f, new Vector3(2, 2, 2));
            EventDelegate.Add(tweenBody1.onFinished, delegate()
            {            
                mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetEquipPath(xmlNew.body_img));
                TweenAlpha tweenBody2 = TweenAlpha.Begin(mBody.gameObject, 1f, 1f);
                TweenScale tweenScale = TweenScale.Begin(mBody.gameObject, 0.6f, Vector3.one);
                tweenScale.method = UITweener.Method.EaseIn;
                EventDelegate.Add(tweenBody2.onFinished, delegate()
                {
                    // Once the new art has faded in, the render is rebound to the global model's
                    // equipment with the same etid, and the finished first alpha tween is removed
                    // from the body.
                    mEquipBodyRender.Data = mGlobalModel.GetEquipByTID(mBaseData.item_evolve.etid);
                    Destroy(tweenBody1);
                    XmlItemArm xmlOld = XmlModel.Get<XmlItemArm>(mOldEquip.item_id);
                    // If quality rose, Layout slides the body up and reveals the returned-material
                    // panel; otherwise only the tips label is shown.
                    if (xmlOld.quality < xmlNew.quality)
                    {
                        Layout();
                    }
                    else
                    {
                        mTips.gameObject.SetActive(true);
                    }
                });
            });

            // Returned materials go into the list right away, while the body animation is still
            // running.
            if (mBaseData.item_evolve.award != null && mBaseData.item_evolve.award.Count > 0)
            {
                ListCollection collection = new ListCollection();
                for (int i = 0; i < mBaseData.item_evolve.award.Count; i++)
                {
                    ResourceValue value = new ResourceValue();
                    value.bid = mBaseData.item_evolve.award[i].type;
                    value.id  = mBaseData.item_evolve.award[i].id;
                    value.num = mBaseData.item_evolve.award[i].num;

                    // Entries with a zero or negative count are dropped. If none remain, the None
                    // label is shown and the list is bound empty.
                    if (value.num > 0)
                    {
                        collection.Add(value.ToValueByBID());
                    }
                }
                if (collection.Count == 0)
                {
                    mNone.gameObject.SetActive(true);
                }
                mListContent.DataProvider = collection;

                XmlItemArm xmlItemArm = XmlModel.Get<XmlItemArm>(mOldEquip.item_id);
                // The message uses the old equipment's quality from its XML entry, not the new
                // equipment's quality.
                mMaterialTips.text = "鑄造後返還" + xmlItemArm.quality + "星裝備強化材料";
            }
        }

        // A previous evolve level of 0 makes the badge pop in: it starts invisible at 2x, takes
        // the new level's sprite, then fades in while shrinking to normal size over 1 s.
        if (mOldEquip.evolve_lv == 0)
        {
            mQuality.transform.localScale = new Vector3(2, 2, 2);
            mQuality.alpha = 0;
            mQuality.spriteName = "evolve_" + mBaseData.item_evolve.evolve_lv;
            TweenAlpha tweenQuality = TweenAlpha.Begin(mQuality.gameObject, 1f, 1f);
            TweenScale.Begin(mQuality.gameObject, 1f, Vector3.one);
            EventDelegate.Add(tweenQuality.onFinished, delegate ()
            {
                // Closing is allowed once the badge animation ends, which can happen before the
                // body swap and Layout finish.
                mCanClose = true;
            });
        }
        else
        {
            // Otherwise the old badge fades out while growing. The sprite switches to the new
            // level while hidden, and the background shows only for a nonzero new level.
            TweenAlpha tweenQuality = TweenAlpha.Begin(mQuality.gameObject, 1f, 0f);
            TweenScale.Begin(mQuality.gameObject, 1f, new Vector3(2, 2, 2));
            EventDelegate.Add(tweenQuality.onFinished, delegate ()
            {
                mQuality.spriteName = "evolve_" + mBaseData.item_evolve.evolve_lv;
                mQualityBg.gameObject.SetActive(mBaseData.item_evolve.evolve_lv == 0 ? false : true);
                TweenAlpha tweenAlpha = TweenAlpha.Begin(mQuality.gameObject, 1f, 1f);
                TweenScale.Begin(mQuality.gameObject, 1f, Vector3.one);
                EventDelegate.Add(tweenAlpha.onFinished, delegate ()
                {
                    mCanClose = true;
                });
            });
        }

    }

    private void OnClickClose(GameObject go)
    {
        if (mCanClose)
        {
            Close();
        }
    }

    /// <summary>
    /// Notifies the handler with null and drops it so it cannot fire twice, then destroys the
    /// popup.
    /// </summary>
    private void Close()
    {
        if (CloseHandler != null)
        {
            CloseHandler(null);
        }
        CloseHandler = null;
        Destroy(gameObject);
    }

    /// <summary>
    /// If a popup already exists, it keeps its stored equipment, data and handler, and these
    /// arguments are ignored.
    /// </summary>
    public static void Show(EquipValue oldEquip, ForgeEquipBaseValue data, EventHandler closeHandler = null, Transform parent = null)
    {
        if (mInstance == null)
        {
            GameObject prefab   = AssetManager.LoadAtModule("ForgeEquipLevelUpEffectPopup","ForgeEquip");
            GameObject instance = Instantiate(prefab) as GameObject;
            instance.name       = "ForgeEquipLevelUpEffectPopup";
            instance.transform.parent        = parent;
            instance.transform.localScale    = Vector3.one;
            instance.transform.localPosition = Vector3.zero;

            mInstance = instance.GetComponent<ForgeEquipLevelUpEffectPopup>();
            mInstance.mBaseData = data;
            mInstance.mOldEquip = oldEquip;
            mInstance.CloseHandler = closeHandler;
        }

        mInstance.InvalidNow();
    }
}
