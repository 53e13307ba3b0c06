/*
 * Strengthens a treasure by using other treasures as experience material. The player fills up to
 * ten slots, either through StrengthenMaterialPopup or with auto-add. UpdateItem then draws the
 * slots, and UpdateText previews the experience gained, silver at 15 per point, the experience bar
 * and any level or attribute change. Strengthen sends the target etid and the comma-joined
 * material etids through BagModel. The "StrengthenSucceed" notice plays PlayEffect and then runs
 * Reset, which clears the selection and redraws with the returned treasure. mSelectItems is the
 * shared state that links selection, preview and request. Start runs InitView before
 * InitComponent.
 */
using System;
using System.Collections;
using UnityEngine;

/**
 *	@brief 宝物强化界面
 * 
 */
public class TreasureStrengthenPopup : UIAutoCommitBehaviour
{
    private GameObject mGoBorder;
    private GameObject mGoContent;
    private UITreasureBodyRender mBodyRender;
    private PartTreasurePopup.TreasureStrengthenAttribute mAttribute;
    private UILabel mSilverCost;
    private UILabel mExpCount;
    private PartTreasurePopup.TreasureStrengthenMaterial[] mMaterials;
    private TreasureValue Data = null;
    /// <summary>
    /// The chosen material treasures. It stays null until something is picked or auto-added, and it
    /// is reset to null by Clear and CleanMaterial.
    /// </summary>
    private ArrayList mSelectItems = null;
    /// <summary>
    /// The level-up label text set by UpdateText; ShowChangeAttribute shows it once after the
    /// strengthen effect and then clears it.
    /// </summary>
    private string mChangeAttribute = null;
    private EventHandler mCloseHandler = null;
    /// <summary>
    /// The screen lock made on the first PlayEffect and reused by later plays, which only switch it
    /// on and off.
    /// </summary>
    private GameObject mLocker = null;
    private BagModel mBagModel;
    /// <summary>
    /// Worked out by UpdateText and checked by OnStrengthen against the user's silver.
    /// </summary>
    private int mNeedSilver = 0;
    private bool mIsInit = false;
    private TypeEventHandler mHandler;

	/// <summary>
	/// Orders two material treasures only by the quality of their item definitions; equal quality
	/// gives 0. Used to sort auto-add candidates.
	/// </summary>
	private static int Compare(object objA, object objB) {
		TreasureValue valueA = objA as TreasureValue;
		TreasureValue valueB = objB as TreasureValue;

		XmlItemTreasure itemA = XmlModel.Get<XmlItemTreasure> (valueA.item_id);
		XmlItemTreasure itemB = XmlModel.Get<XmlItemTreasure> (valueB.item_id);

		int cmpQuat = itemA.quality.CompareTo (itemB.quality);			

		return cmpQuat;		
	}

    protected override void Start()
    {
        InitView();
        InitComponent();
        base.Start();
    }

    public TypeEventHandler Handler
    {
        get { return mHandler; }
        set { mHandler = value; }
    }

    protected override void CommitData()
    {
        if (Data == null)
        {
            return;
        }

        // widget
        XmlItemTreasure itemTreasure = XmlModel.Get<XmlItemTreasure>(Data.item_id);
        XmlHeroLevelUp xmlHeroLevelUp = XmlModel.Get<XmlHeroLevelUp>(itemTreasure.level_exp);

        mBodyRender.Data = Data;
        // Below the strengthen cap, the bar shows exp over the current level's need, so 30 of 120
        // gives 0.25. At or above the cap, the bar is full and the label gets 0 as the need.
        if (Data.level < Config.TreasureStrengthen)
        {
            mAttribute.SetExpProgress((float)Data.exp / xmlHeroLevelUp.lv[Data.level]);
            mAttribute.SetExpLabel(Data.exp, xmlHeroLevelUp.lv[Data.level]);
        }
        else
        {
            mAttribute.SetExpProgress(1.0F);
            mAttribute.SetExpLabel(Data.exp, 0);
        }
        mAttribute.SetName(itemTreasure.name, itemTreasure.quality);
        mAttribute.SetLevel(Data.level);
        mAttribute.SetAddition(Data.refine);
        mAttribute.SetAttribute(TreasureHelper.GetBaseAttributeString(Data));
        mAttribute.SetSkill(TreasureHelper.GetAwawkeAttributeString(Data));
    }

    private void OnDestroy()
    {
        if (mBagModel != null)
        {
            mBagModel.RemoveObserver("StrengthenSucceed", OnStrengthenTreasureSucceed);
        }
    }

    private void OnStrengthenTreasureSucceed(object data)
    {
        // After the effect, Reset drops the material selection and redraws with the returned
        // treasure; then the handler gets its etid.
        ShowEffect(delegate()
        {
            Reset(data as TreasureValue);
            if (mHandler != null)
            {
                mHandler("UpdateEquipItemCell", (data as TreasureValue).etid);
            }
        });
    }

    private void InitView()
    {
        mGoBorder = UnityHelper.GetObject(transform, "Border");
        mGoContent = UnityHelper.GetObject(transform, "Content");

        UISprite background = UnityHelper.GetSprite(transform, "Background");
        background.height = (int)Config.RealHeight;

        // On wider screens the content shrinks: an aspect of 0.75 gives a scale of 0.65.
        if (Config.Aspect > 0.56338f)
        {
            mGoContent.transform.localScale = new Vector3(1.4f - Config.Aspect, 1.4f - Config.Aspect, 1.4f - Config.Aspect);
        }
    }

    private void InitComponent()
    {
        // Content
        GameObject content = UnityHelper.GetObject(transform, "Content");
        mBodyRender = UnityHelper.Get<UITreasureBodyRender>(content, "TreasureInfo/TreasureBodyRender");
        mAttribute = UnityHelper.Get<PartTreasurePopup.TreasureStrengthenAttribute>(content, "TreasureInfo/Attribute");
        mSilverCost = UnityHelper.GetLabel(content, "Text/SilverCost");
        mExpCount = UnityHelper.GetLabel(content, "Text/ExpCount");

        GameObject material = UnityHelper.GetObject(content, "Material");
        // The number of slots comes from the prefab's children, and each slot opens the material
        // picker when clicked.
        mMaterials = material.GetComponentsInChildren<PartTreasurePopup.TreasureStrengthenMaterial>();
        for (int i = 0; i < mMaterials.Length; i++)
        {
            UIEventListener.Get(mMaterials[i].gameObject).onClick = OnClickRender;
        }

        // Border
        GameObject bottom = UnityHelper.GetObject(transform, "Border/Bottom");
        UIButton strengthen = UnityHelper.GetButton(bottom, "Strengthen");
        UIButton autoAdd = UnityHelper.GetButton(bottom, "AutoAdd");
        UIButton back = UnityHelper.GetButton(bottom, "Back");
        EventDelegate.Add(strengthen.onClick, OnStrengthen);
        EventDelegate.Add(autoAdd.onClick, OnAutoAdd);
        EventDelegate.Add(back.onClick, OnBack);

        // Data Init
        mBagModel = ModelManager.GetModel<BagModel>();
        // The observer is removed in OnDestroy with the same name and method.
        mBagModel.AddObserver("StrengthenSucceed", OnStrengthenTreasureSucceed);

        mIsInit = true;
        if (Data != null)
        {
            CommitData();
        }
    }

    private void OnClickRender(GameObject go)
    {
        // show popup
        StrengthenMaterialPopup.Show(Data, mSelectItems, ConfirmHandler);
    }

    private void ConfirmHandler(object data)
    {
        // update materials
        mSelectItems = new ArrayList(data as ICollection);
        UpdateItem();
        UpdateText();
    }

    private void ShowChangeAttribute()
    {
        if (mChangeAttribute != null)
        {
            LabelPopup.Show(mChangeAttribute, transform, false);
            // Cleared after showing, so the same level-up label is not shown twice.
            mChangeAttribute = null;
        }
    }

    /// <summary>
    /// Drops both the treasure and the selection and resets the cost, experience, bar light and
    /// slots. Reset calls it before loading new data.
    /// </summary>
    public void Clear()
    {
        Data = null;
        mSelectItems = null;
		mSilverCost.text = "消耗銀幣:    0";              
        mExpCount.text = "獲得經驗: 0";
        mAttribute.SetExpLight(0.0F);
		mAttribute.SetAttributeChange(null);
        for (int i = 0; i < mMaterials.Length; i++)
        {
            mMaterials[i].SetTreasure(null);
        }
    }

    /// <summary>
    /// Slot i shows selected item i or goes empty; items beyond the slot count are not drawn.
    /// mSelectItems must not be null here.
    /// </summary>
    public void UpdateItem()
    {
        for (int i = 0; i < mMaterials.Length; i++)
        {
            if (i < mSelectItems.Count)
            {
                mMaterials[i].SetTreasure(mSelectItems[i] as TreasureValue);
            }
            else
            {
                mMaterials[i].SetTreasure(null);
            }
        }
    }
    public void UpdateText()
    {
        XmlItemTreasure xmlItem = XmlModel.Get<XmlItemTreasure>(Data.item_id);
        XmlHeroLevelUp xmlHeroLevelUp = XmlModel.Get<XmlHeroLevelUp>(xmlItem.level_exp);

        int experiences = 0;
        for(int i = 0; i < mSelectItems.Count; i++)
        {
            // Total experience of the selected items; for example, 100 + 50 gives 150.
            experiences += TreasureHelper.CalculateExperience(mSelectItems[i] as TreasureValue);
        }
        int levelIncrease = TreasureHelper.CalculateLevelIncrease(Data, experiences);
        int exp = Data.exp + experiences;

        // 150 experience costs 150 × 15 = 2250 silver.
        mNeedSilver = experiences * 15;
        mSilverCost.text = "消耗銀幣:    " + mNeedSilver;
        mExpCount.text = "獲得經驗: " + experiences;
        if (Data.level < Config.TreasureStrengthen)
        {
            // Current plus gained experience over this level's need; 30 + 150 over 120 gives 1.5,
            // so the value can go past 1.
            mAttribute.SetExpLight((float)exp / xmlHeroLevelUp.lv[Data.level]);
        }
        else
        {
            mAttribute.SetExpLight(0.0F);
        }

        // When the gain crosses a level, the preview shows the raised level and the attribute
        // change, and stores the label text for ShowChangeAttribute.
        if (levelIncrease > 0)
        {
            string addiTat = TreasureHelper.GetLevelupAttributeString(Data, levelIncrease);
            mChangeAttribute = TreasureHelper.GetLevelupAttributeLabel(Data, levelIncrease);
            mAttribute.SetAttributeChange(addiTat);
            mAttribute.SetLevel(Data.level + levelIncrease);
        }
        else
        {
            mAttribute.SetAddition(Data.refine);
            mAttribute.SetAttributeChange(null);
            mChangeAttribute = null;
            mAttribute.SetLevel(Data.level);
        }
    }

    private void OnAutoAdd()
    {
        AudioManager.PlayButtonSound();

        // With ten or more items already picked, auto-add does nothing.
        if (mSelectItems != null && mSelectItems.Count > 9)
        {
            return;
        }

		GlobalModel globalMode = ModelManager.GetModel<GlobalModel>();
		XmlModel xmlMode = ModelManager.GetModel<XmlModel>();
		XmlItemTreasure xItem = xmlMode.GetXmlItem<XmlItemTreasure>(Data.item_id);

		int etid = Data.etid;
		int type = xItem.minor_type;
		// Candidates come from the global model by the treasure's minor type and etid, ordered by
		// Compare.
		ListCollection materials = new ListCollection(globalMode.GetExpMaterialTreasures(type, etid));
		materials.Sort (new ListCollection.CompareFunc (Compare));

        if (mSelectItems == null)
        {
            mSelectItems = new ArrayList();
        }
        // Fills up to ten items and skips any candidate that is already in the list, so a repeat
        // press tops up without duplicates.
        for (int i = 0; i < materials.Count; i++)
        {
            if (mSelectItems.Count == 10)
            {
                break;
            }
            if (mSelectItems.IndexOf(materials[i]) == -1)
            {
                mSelectItems.Add(materials[i]);
            }
        }
        UpdateItem();
        UpdateText();
    }

    private void OnStrengthen()
    {
        AudioManager.PlayButtonSound();
        // Needs at least one material, a level below the cap and enough silver for the last
        // preview; each failed check shows an alert and sends nothing.
        if (mSelectItems == null || mSelectItems.Count == 0)
        {
            LabelAlert.Show("請選擇作為強化材料的寶物");
            return;
        }
        if (Data.level >= Config.TreasureStrengthen)
        {
            LabelAlert.Show("當前寶物已達到頂級");
            return;
        }
        if (mNeedSilver > GlobalModel.GetUser().silver)
        {
            ItemAlert.Show(ItemAlert.SILVER, 0);
            return;
        }

        TreasureValue value = Data;
        ArrayList items = mSelectItems;
        // Joins the material etids with commas: 12, 34 and 56 give "12,34,56".
        string filter = (items[0] as TreasureValue).etid.ToString();
        for (int i = 1; i < items.Count; i++)
        {
            filter += "," + (items[i] as TreasureValue).etid;
        }
        // The outcome arrives later through the "StrengthenSucceed" observer.
        mBagModel.DoStrengthen(value.etid, filter);
    }

    private void OnBack()
    {
        AudioManager.PlayButtonSound();
        Close();
    }

    public void Open()
    {
		// popup
		PopupManager.AddPopup(gameObject, true);
	}
	
	/// <summary>
	/// Calls the close handler with null, then clears it and Data. No static instance is involved
	/// here.
	/// </summary>
	public void Close()
    {
        if (mCloseHandler != null)
        {
            mCloseHandler(null);
        }
        mCloseHandler = null;
        Data = null;

        PopupManager.RemovePopup(gameObject, true);
    }

    public void PlayEffect(EventDelegate.Callback onFinish)
    {
        if (mLocker == null)
        {
            // The lock is made once per popup and switched back off when the hit animation
            // finishes.
            mLocker = EffectManager.LockScreen(transform);
        }
        mLocker.SetActive(true);

        for (int i = 0; i < mMaterials.Length; i++)
        {
            // Only slots holding a treasure play the release effect and sound.
            if (mMaterials[i].treasureItem.activeSelf)
            {
                UIAnimation ani = EffectManager.Show("Strengthen", "release_", mMaterials[i].transform);
                ani.depth = 45;
                ani.width = 80;
                ani.height = 78;
                ani.framerate = 12;
                ani.Play();
                
                // play sound
                AudioManager.GetInstance().PlaySound("qianghua");

                // 將材料移動到本體, 延遲0.5秒
                UpdateManager.GetInstance().DelayCall(delegate(object arg)
                {
                    UIAnimation animation = arg as UIAnimation;
                    // TweenPosition works in local space, so the card's world position is
                    // converted into the animation's parent space before it flies there.
                    Vector3 localPos = animation.transform.parent.InverseTransformPoint(mBodyRender.transform.position);
                    // Each effect shrinks to 0.6× while it moves for 0.4 s, then destroys itself
                    // when the tween finishes.
                    TweenScale.Begin(animation.gameObject, 0.4f, new Vector3(0.6f, 0.6f, 1));
                    TweenPosition tween = TweenPosition.Begin(animation.gameObject, 0.4f, localPos);
                    tween.method = UITweener.Method.EaseOut;	
                    EventDelegate.Add(tween.onFinished, delegate()
                    {
                        Destroy(animation.gameObject);
                    }, true);
                }, 0.5f, ani);
            }
        }

        // 等0.9秒播放撞击特效
		UpdateManager.GetInstance ().DelayCall (delegate() {
			UIAnimation hit = EffectManager.Show("Strengthen", "hit_", mBodyRender.transform);
	        hit.depth = 45;
	        hit.width = 306;
	        hit.height = 448;
	        hit.framerate = 18;
	        hit.destroyOnFinish = true;
	        hit.loop = false;
	        hit.Play();

			// When the hit finishes, the screen unlocks, any level-up label shows, the caller's
			// callback runs and the success name effect appears.
			hit.onFinished = delegate() {
				mLocker.SetActive(false);
				ShowChangeAttribute();
				if (onFinish != null) {
					onFinish();
				}

				EffectManager.ShowName("strengthen_succ", transform, 999);
			};
	    }, 0.9f);


	}

    /**
     *	@brief 重设数据
     */
    public void Reset(TreasureValue value)
    {
		// clear
		Clear ();

        // Clear has already emptied the slots and preview, so only the new treasure is drawn.
        Data = value;
		
		// invalid render data
		InvalidNow();
    }

    /**
     *	@brief 强化材料作废
     */
    public void CleanMaterial()
    {
        // The labels and slots are looked up in InitComponent, so nothing is reset before then.
        if (!mIsInit) { return; }

        mSelectItems = null;
		mSilverCost.text = "消耗銀幣:    0";              
        mExpCount.text = "獲得經驗: 0";
        mAttribute.SetExpLight(0.0F);		
		mAttribute.SetAttributeChange(null);
        for (int i = 0; i < mMaterials.Length; i++)
        {
            mMaterials[i].SetTreasure(null);
        }
    }

    /**
     *	@brief 強化使用的特效
     */
    public void ShowEffect(EventDelegate.Callback onFinish)
    {
        PlayEffect(onFinish);
    }

	public void Hide()
	{
		Close ();
	}

    public EventHandler CloseHandler
    {
        set
        {
            mCloseHandler = value;
        }
    }

    /// <summary>
    /// The setter draws at once only after initialisation; before that, InitComponent commits the
    /// stored value.
    /// </summary>
    public TreasureValue TreasureValue
    {
        get
        {
			return Data;
        }

        set
        {
            Data = value;
            if (mIsInit)
            {
                CommitData();
            }
        }
    }
}
