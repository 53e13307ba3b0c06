/*
 * Runs a single popup for strengthening a hero, either by feeding material heroes or by spending
 * hero soul, and previews the level and attribute gain. Show refuses heroes whose template has
 * level_exp 0, creates the popup once, stores the handler and hero, and calls InvalidNow;
 * CommitData then refreshes the card and attributes. Start must run InitView before InitComponent,
 * because the handlers are attached to tabs that InitView creates. Buttons send string commands
 * plus the hero to Handler. The caller reports back through Reset and ShowEffect; ShowEffect plays
 * the strengthen animation and then pops up the attribute gain that UpdateChangeAttribute saved.
 */
using UnityEngine;
using System.Collections;

public class HeroStrengthenPopup : UIAutoCommitBehaviour
{
    /// <summary>
    /// Single live popup; Show reuses it, and Close sets it back to null.
    /// </summary>
    private static HeroStrengthenPopup mInstance = null;

    /// <summary>
    /// Screen lock that PlayEffect creates on first use and reuses; it is switched on for each
    /// effect and off when the hit animation ends.
    /// </summary>
    private GameObject mLocker;
    private GameObject mMaterials;
    private UILabel mSilverCost;
    private UILabel mExpCount;
    private UIHeroBodyRender mBodyRender;
	private PartHeroPopup.HeroStrengthenAttribute mAttribute;
	private PartHeroPopup.HeroStrengthenSoulInfo mSoulInfo;
    /// <summary>
    /// Material slots; UpdateMaterialItem fills the first slots from the selection in order and
    /// clears the rest.
    /// </summary>
    private PartHeroPopup.HeroStrengthenMaterial[] mMaterialRenders;
    private UIButton mBtnHeroStrengthen;
    private UIButton mBtnHeroAutoAdd;
    private UIButton mBtnSoulStrengthen;
    private UIButton mBtnSoulMultiStrengthen;
    private UIToggle mTabHero;
    private UIToggle mTabSoul; 
    /// <summary>
    /// Marker under the soul tab; CommitData turns it on in the hero tab when a soul level-up is
    /// affordable, and OnChangeSoul turns it off.
    /// </summary>
    private GameObject mFlag;
    private UILabel mStrengthenLabel;
    private UILabel mStrengthenPrice;
    private Transform mText;

    /// <summary>
    /// Receives the command name, the hero and a payload; when it is null, the buttons only play
    /// their sound.
    /// </summary>
    private DataTypeEventHandler Handler;
    private HeroValue Data;
    /// <summary>
    /// Chosen material heroes; null means none are chosen, and AddMaterialItem caps the list at 10.
    /// </summary>
    private ArrayList mSelectItems;
    private bool mCanSoulStrengthen = false;
    /// <summary>
    /// Attributes captured before a level-up by UpdateChangeAttribute; ShowChangeAttribute uses
    /// them once to show the gain and then clears them.
    /// </summary>
    private AttributeValue mSaveAttribute;

    /// <summary>
    /// Sorts by template quality in ascending order, so OnAutoAdd offers lower-quality heroes as
    /// material first; both arguments must be HeroValue objects with a known template.
    /// </summary>
    static private int Compare(object objA, object objB)
    {
        HeroValue a = objA as HeroValue;
        HeroValue b = objB as HeroValue;
        XmlHero ah = XmlModel.Get<XmlHero>(a.hero_id);
        XmlHero bh = XmlModel.Get<XmlHero>(b.hero_id);
        return ah.quality.CompareTo(bh.quality);
    }

    protected override void Start()
    {
        InitView();
        InitComponent();
        base.Start();
    }

    protected override void CommitData()
    {
        if (Data != null)
        {
            AttributeValue attribute = HeroHelper.CalculateAttribute(Data);
            mBodyRender.Data = Data;
            mAttribute.SetLevel(Data.hero_level);
            mAttribute.SetAttribute(attribute);

            // The flag needs the user's level to be above the hero's and enough soul for the rest
            // of the level. E.g. with a level entry of 500 and exp 320, 180 is needed, so the flag
            // shows when hero_soul >= 180.
            if (mTabHero.value)
            {
                UserValue user = GlobalModel.GetUser();
                XmlHero ht = XmlModel.Get<XmlHero>(Data.hero_id);
                XmlHeroLevelUp up = XmlModel.Get<XmlHeroLevelUp>(ht.level_exp);
                // lv is indexed by level - 1, so each entry is the exp needed to complete that
                // level; the hero's level must fall within the table.
                int maxExp = up.lv[Data.hero_level - 1];
                int needSoulCost = Mathf.Max(0, maxExp - Data.exp);

                mFlag.SetActive(user.level > Data.hero_level
                             && user.hero_soul >= needSoulCost);
            }
        }
    }

    private void InitView()
    { 
        UISprite background = UnityHelper.GetSprite(this.transform, "Background");
        background.height = (int)Config.RealHeight;

		Vector3 localPosition = Vector3.zero;

        Transform heroContent = this.transform.Find("Content/HeroInfo");
		// Offsets grow with screen height above 852. At RealHeight 1136 the extra height is 284,
		// so hero content y = 284 * 0.30282 + 100 ≈ 186 and soul content y = -284 * 0.09155 - 134
		// ≈ -160.
		localPosition.y = ((Config.RealHeight - 852f) * 0.30282f + 100f);
		heroContent.localPosition = localPosition;

        Transform soulContent = this.transform.Find("Content/SoulInfo");
		localPosition.y = -(Config.RealHeight - 852f) * 0.09155f - 134f;
		soulContent.localPosition = localPosition;

        mTabHero = ToggleTabController.Show(heroContent, "卡牌強化", 2, 220, 50);
        mTabHero.transform.localPosition = new Vector3(-110f, 206f);
        mTabHero.gameObject.SetActive(false); // FOR v2.0, HIDE THIS
        mTabSoul = ToggleTabController.Show(heroContent, "元氣強化", 2, 220, 50);
        mTabSoul.transform.localPosition = new Vector3( 0f, 206f);
        // The soul tab is the starting selection, since the hero tab is hidden.
        mTabSoul.value = true;

        // The flag is looked up under the soul tab.
        mFlag = UnityHelper.GetObject(mTabSoul ,"Flag");

        mStrengthenLabel = UnityHelper.GetLabel(this.transform, "Border/Bottom/SoulStrengthen/Label");
        mStrengthenPrice = UnityHelper.GetLabel(this.transform, "Border/Bottom/SoulStrengthen/Price");

        // Create body render.
        GameObject container = AssetManager.LoadAtControls("HeroBodyRender");
		GameObject body = Instantiate(container) as GameObject;
        body.transform.parent = heroContent;
		body.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
		body.transform.localPosition = new Vector3(-140f, 0f);
		mBodyRender = body.GetComponent<UIHeroBodyRender>();
    }

    private void InitComponent()
    {
        GameObject content = UnityHelper.GetObject(this.transform, "Content");

        mSilverCost = UnityHelper.GetLabel(content, "Text/SilverCost");
        mExpCount = UnityHelper.GetLabel(content, "Text/ExpCount");
        mAttribute = UnityHelper.Get<PartHeroPopup.HeroStrengthenAttribute>(content, "HeroInfo/Attribute");
        mSoulInfo = UnityHelper.Get<PartHeroPopup.HeroStrengthenSoulInfo>(content, "SoulInfo");

        #region Hard code for NOW
        GameObject bottom = UnityHelper.GetObject(this.transform, "Border/Bottom");
        mBtnSoulStrengthen = UnityHelper.GetButton(bottom, "SoulStrengthen");
        mBtnSoulMultiStrengthen = UnityHelper.GetButton(bottom, "SoulMultiStrengthen");
        #endregion

        // Each tab handler first checks its own toggle, so only the tab that just became selected
        // resets the view.
        EventDelegate.Add(mTabHero.onChange, new EventDelegate.Callback(OnChangeHero));
        EventDelegate.Add(mTabSoul.onChange, new EventDelegate.Callback(OnChangeSoul));
        EventDelegate.Add(mBtnSoulStrengthen.onClick, new EventDelegate.Callback(OnSoulStrengthen));
        EventDelegate.Add(mBtnSoulMultiStrengthen.onClick, new EventDelegate.Callback(OnSoulMultiStrengthen));
    }

	private void OnClickRender(GameObject go)
	{
		// Opens the material picker with the current selection; the picker's result comes back
		// through ConfirmHandler.
		StrengthenMaterialPopup.Show (Data, mSelectItems, new EventHandler (ConfirmHandler));
	}

    private void ConfirmHandler(object data)
    {
        // Copies the returned collection into a new list, so later edits do not touch the caller's
        // collection; data must be an ICollection.
        mSelectItems = new ArrayList(data as ICollection);
        UpdateMaterialItem(); // FOR NOW
        UpdateMaterialText(); // FOR NOW
    }

    private void ResetMaterial()
    {
		XmlHero ht = XmlModel.Get<XmlHero>(Data.hero_id);
		XmlHeroLevelUp up = XmlModel.Get<XmlHeroLevelUp> (ht.level_exp);
		if (Data.hero_level < GlobalModel.GetUser().max_level) {
			// Bar progress is current exp divided by the exp this level needs; at or above the
			// user's max level the bar is shown full.
			mAttribute.SetExpProgress ((float)Data.exp / (float)up.lv [Data.hero_level-1]);
		} else {
			mAttribute.SetExpProgress (1f);
		}
		mAttribute.SetExpLight (0f);
		mAttribute.SetAttributeChangeActive (false);
		mAttribute.SetLevel (Data.hero_level);

        mSilverCost.text = "消耗銀幣:    " + 0;
        mExpCount.text = "獲得經驗: " + 0;

        mSelectItems = null; // FOR NOW
        UpdateMaterialItem();

    }

    /// <summary>
    /// Adds a hero to the selection and adds its exp to the caller's running total. It refuses when
    /// 10 heroes are already chosen, when the hero is already in the list, or when the new total
    /// would raise the hero above the user's level. The total is raised before the level check, so
    /// after that refusal it still includes the rejected hero.
    /// </summary>
    private bool AddMaterialItem(HeroValue value, ref int exp)
    {
        if (mSelectItems.Count >= 10)
        {
            return false;
        }

        if (mSelectItems.IndexOf(value) != -1)
        {
            return false;
        }

        exp += HeroHelper.CalculateExperience(value);
        int level = HeroHelper.CalculateLevelIncrease(Data, exp);
        // E.g. a level-18 hero with a level-20 user: a gain of 3 levels would reach 21, which is
        // above 20, so the hero is refused.
        if ((Data.hero_level + level) > GlobalModel.GetUser().level)
        {
            return false;
        }

        mSelectItems.Add(value);
        return true;
    }

    private void UpdateMaterialItem()
    {
        for (int i = 0; i < mMaterialRenders.Length; i++)
        {
            // When the selection is null, every slot is cleared; otherwise only the slots past its
            // count are cleared.
            if (mSelectItems != null && i < mSelectItems.Count)
            {
                mMaterialRenders[i].SetHero(mSelectItems[i] as HeroValue);
            }
            else
            {
                mMaterialRenders[i].SetHero(null);
            }
        }
    }

    private void UpdateMaterialText()
    {
        XmlHero ht = XmlModel.Get<XmlHero>(Data.hero_id);
        XmlHeroLevelUp up = XmlModel.Get<XmlHeroLevelUp>(ht.level_exp);

        int totalExp = 0;
        for (int i = 0; i < mSelectItems.Count; i++)
        {
            totalExp += HeroHelper.CalculateExperience(mSelectItems[i] as HeroValue);
        }
        int levelIncrease = HeroHelper.CalculateLevelIncrease(Data, totalExp);
        int exp = Data.exp + totalExp;

        // The silver cost shown equals the total exp gained, one silver for each exp point.
        mSilverCost.text = "消耗銀幣:    " + totalExp;
        mExpCount.text = "獲得經驗: " + totalExp;

		// Below max level, the light shows (current + gained) / needed, which goes above 1 once
		// the gain covers a level-up. At max level the light and change markers stay off, but the
		// gain is still computed when levels increase.
		if (Data.hero_level < GlobalModel.GetUser().max_level) {
			mAttribute.SetExpLight ((float)exp / (float)up.lv [Data.hero_level - 1]);
			mAttribute.SetAttributeChangeActive (levelIncrease > 0);
			mAttribute.SetLevel (Data.hero_level + levelIncrease);
			if (levelIncrease > 0) {
				UpdateChangeAttribute (levelIncrease);
			}
		} else {
			mAttribute.SetExpLight (0f);
			mAttribute.SetAttributeChangeActive (false);
			mAttribute.SetLevel (Data.hero_level);
			if (levelIncrease > 0) {
				UpdateChangeAttribute (levelIncrease);
			}
		}
    }

    /// <summary>
    /// Works out the soul needed to finish the current level: need = max(0, lv[level-1] - exp), and
    /// the spend is min(owned soul, need). E.g. with an entry of 500, exp 320 and 100 soul owned,
    /// the cost is 180, the exp gain is 100 and the light is 420/500 = 0.84. The next level is
    /// always previewed.
    /// </summary>
    private void ResetSoul()
    {
        UserValue user = GlobalModel.GetUser();

        if (Data.hero_level < user.max_level)
        {
            XmlHero ht = XmlModel.Get<XmlHero>(Data.hero_id);
            XmlHeroLevelUp up = XmlModel.Get<XmlHeroLevelUp>(ht.level_exp);
            int maxExp = up.lv[Data.hero_level - 1];
            int needSoulCost = Mathf.Max(0, maxExp - Data.exp);
            // The outer Max keeps a negative soul count from producing a negative exp gain.
            int soul = Mathf.Max(0, Mathf.Min(user.hero_soul, needSoulCost));

            mSoulInfo.SetSoulCount(user.hero_soul);
            mSoulInfo.SetSoulCost(needSoulCost);
            mSoulInfo.SetExpCount(soul);
            // The silver cost shown is the full exp of the current level, not just the part still
            // missing.
            mSoulInfo.SetSilverCost(maxExp);

            int exp = Data.exp + soul;

            bool increase = true;
            mAttribute.SetAttributeChangeActive(increase);
            mAttribute.SetExpLight((float)exp / (float)up.lv[Data.hero_level - 1]);
			mAttribute.SetLevel(increase ? Data.hero_level + 1 : Data.hero_level);
			if (increase)
			{
				UpdateChangeAttribute(1);
			}
            mStrengthenLabel.text = "強   化";
            mStrengthenPrice.gameObject.SetActive(false);
        }
        else
        {
            // At or above the user's max level, every cost and gain shows zero and no preview is
            // drawn.
            mSoulInfo.SetSoulCount(user.hero_soul);
            mSoulInfo.SetSoulCost(0);
            mSoulInfo.SetSilverCost(0);
            mSoulInfo.SetExpCount(0);

            mAttribute.SetAttributeChangeActive(false);
            mAttribute.SetExpLight(0f);
            
            mCanSoulStrengthen = true;
        }
    }

	/// <summary>
	/// Saves the current attributes in mSaveAttribute and shows the gain for each stat at level +
	/// change. Each gain is clamped at zero, so a stat that drops shows 0.
	/// </summary>
	private void UpdateChangeAttribute(int change)
	{
		int level = Data.hero_level + change;
		mSaveAttribute = HeroHelper.CalculateAttribute(Data);
		AttributeValue attribute = HeroHelper.CalculateLevelupAttribute (Data, level);
		AttributeValue change2 = new AttributeValue ();
		change2.damage = Mathf.Max (0f, attribute.damage - mSaveAttribute.damage);
		change2.hp = Mathf.Max(0f, attribute.hp - mSaveAttribute.hp);
		change2.phyDefend = Mathf.Max (0f, attribute.phyDefend - mSaveAttribute.phyDefend);
		change2.magDefend = Mathf.Max (0f, attribute.magDefend - mSaveAttribute.magDefend);
		mAttribute.SetAttributeChange (change2);
	}

    /// <summary>
    /// Hero data refreshes always go through the soul-tab reset.
    /// </summary>
    private void ResetHero()
    {
        ResetSoul();
    }

    /// <summary>
    /// Runs only if UpdateChangeAttribute has run since the last call. It compares the refreshed
    /// attributes with the saved ones, pops up the difference, and clears the saved copy so the
    /// same gain is not shown twice.
    /// </summary>
    private void ShowChangeAttribute()
    {
        if (mSaveAttribute == null)
        {
            return;
        }

        AttributeValue attribute = HeroHelper.CalculateAttribute(Data);
        LabelPopup.Show(new AttributeValue()
        {
            damage = Mathf.Max(0f, attribute.damage - mSaveAttribute.damage),
            hp = Mathf.Max(0f, attribute.hp - mSaveAttribute.hp),
            phyDefend = Mathf.Max(0f, attribute.phyDefend - mSaveAttribute.phyDefend),
            magDefend = Mathf.Max(0f, attribute.magDefend - mSaveAttribute.magDefend)
        }, this.transform);
        mSaveAttribute = null;
    }

    private void OnChangeHero()
    {
        if (mTabHero.value)
        {
			mSoulInfo.gameObject.SetActive(false);
            mBtnSoulMultiStrengthen.gameObject.SetActive(false);
            mBtnSoulStrengthen.gameObject.SetActive(false);
			ResetMaterial();
        }
    }

    private void OnChangeSoul()
    {
        if (mTabSoul.value)
        {
			mSoulInfo.gameObject.SetActive(true);
            mBtnSoulMultiStrengthen.gameObject.SetActive(true);
            mBtnSoulStrengthen.gameObject.SetActive(true);
            mFlag.SetActive(false);
			ResetSoul();
        }
    }

    /// <summary>
    /// Fills the selection up to 10: first heroes from GetMaterialHeroes for this template, then
    /// heroes from GetExpMaterialHeroes, each list sorted by quality in ascending order. The exp
    /// total starts with the existing selection so the level cap counts it, and each list stops at
    /// its first refusal.
    /// </summary>
    private void OnAutoAdd()
    {
        AudioManager.PlayButtonSound();

        // A count above 9 means all 10 slots are already full.
        if (mSelectItems != null && mSelectItems.Count > 9)
        {
            return;
        }

        GlobalModel model = ModelManager.GetModel<GlobalModel>();
        ListCollection sameHeroes = new ListCollection(model.GetMaterialHeroes(Data.htid));
        sameHeroes.Sort(Compare);

        int totalExp = 0;
        if (mSelectItems == null)
        {
            mSelectItems = new ArrayList();
        }
        for (int i = 0; i < mSelectItems.Count; i++)
        {
            totalExp += HeroHelper.CalculateExperience(mSelectItems[i] as HeroValue);
        }
        for (int i = 0; i < sameHeroes.Count; i++)
        {
            if (!AddMaterialItem(sameHeroes[i] as HeroValue, ref totalExp))
            {
                break;
            }
        }

        // The second list is tried only while slots remain.
        if (mSelectItems.Count < 10)
        {
            ListCollection expHeroes = new ListCollection(model.GetExpMaterialHeroes(Data.htid));
            expHeroes.Sort(Compare);
            for (int i = 0; i < expHeroes.Count; i++)
            {
                if (!AddMaterialItem(expHeroes[i] as HeroValue, ref totalExp))
                {
                    break;
                }
            }
        }

        UpdateMaterialItem();
        UpdateMaterialText();
    }

    private void OnHeroStrengthen()
    {
        AudioManager.PlayButtonSound();
        // Without materials, an alert shows and no command is sent.
        if (mSelectItems == null || mSelectItems.Count == 0)
        {
            LabelAlert.Show("請選擇作為強化材料的卡牌");
            return;
        }

        if (Handler != null)
        {
            Handler.Invoke("DoHeroStrengthen", Data, mSelectItems);
        }
    }

    private void OnSoulStrengthen()
    {
        AudioManager.PlayButtonSound();
        if (Handler != null)
        {
            // A single soul strengthen sends payload 0; the multi button sends its own command
            // with a null payload.
            Handler.Invoke("DoHeroStrengthenSoul", Data, 0);
        }
    }

    private void OnSoulMultiStrengthen()
    {
        AudioManager.PlayButtonSound();
        if (Handler != null)
        {
            Handler.Invoke("DoHeroStrengthenSoulFive", Data, null);
        }
    }

    public void Open()
    {
        PopupManager.AddPopup(this.gameObject, true, false);
    }

    /// <summary>
    /// Tells the handler first, then clears the selection, handler, hero and static instance, so
    /// the next Show recreates the popup.
    /// </summary>
    public void Close()
    {
        if (Handler != null)
        {
            Handler.Invoke("CloseHeroStrengthen", null, null);
        }

        mSelectItems = null;
        
        Handler = null;
        Data = null;
        mInstance = null;
        PopupManager.RemovePopup(this.gameObject, true);
    }

    /// <summary>
    /// For type 1, plays a release animation on each visible material slot; 0.5 s later each one
    /// flies into the card over 0.4 s, which ends at 0.9 s, the same as the hit delay. Other types
    /// play the hit at once. When the hit ends, the lock lifts, the gain pops up, onFinish runs and
    /// the success name shows.
    /// </summary>
    public void PlayEffect(int type, EventDelegate.Callback onFinish)
    {
        if (mLocker == null)
        {
            mLocker = EffectManager.LockScreen(this.transform);
        }

        mLocker.SetActive(true);

        float delay = 0f;

        if (type == 1 && mMaterialRenders != null)
        {
            delay = 0.9f;

            for (int i = 0; i < mMaterialRenders.Length; i++)
            {
                if (mMaterialRenders[i].heroItem.activeSelf)
                {
                    UIAnimation animation = EffectManager.Show("Strengthen", "release_", mMaterialRenders[i].transform);
                    animation.depth = 45;
                    animation.width = 80;
                    animation.height = 78;
                    animation.framerate = 12;
                    animation.Play();

                    AudioManager.GetInstance().PlaySound("qianghua");

                    // Parent of animation = mMaterialRenders[i].transform;

                    UpdateManager.GetInstance().DelayCall(delegate(object arg)
                    {
                        UIAnimation ani = arg as UIAnimation;
                        // The animation's parent is the slot, so the card's world position is
                        // converted into the slot's local space for the tween.
                        Vector3 dest = ani.transform.parent.InverseTransformPoint(mBodyRender.transform.position);
                        TweenScale.Begin(ani.gameObject, 0.4f, new Vector3(0.6f, 0.6f, 1f));
                        TweenPosition tp = TweenPosition.Begin(ani.gameObject, 0.4f, dest);
                        tp.method = UITweener.Method.EaseOut;
                        EventDelegate.Add(tp.onFinished, delegate()
                        {
                            Destroy(ani.gameObject);
                        }, true);
                    }, 0.5f, animation);
                }
            }
        }

        UpdateManager.GetInstance().DelayCall(delegate()
        {
            UIAnimation animation2 = EffectManager.Show("Strengthen", "hit_", mBodyRender.transform);
            animation2.depth = 45;
            animation2.width = 306;
            animation2.height = 448;
            animation2.framerate = 18;
            animation2.destroyOnFinish = true;
            animation2.loop = false;
            animation2.Play();

            // Parent of animation2 = mBodyRender.transform;

            animation2.onFinished = delegate()
            {
                mLocker.SetActive(false);

                ShowChangeAttribute();

                if (onFinish != null)
                {
                    onFinish();
                }
                // This runs after onFinish and reads the static instance, so the popup must still
                // be registered at this point.
                EffectManager.ShowName("strengthen_succ", HeroStrengthenPopup.mInstance.transform, 999);
            };
            
        }, delay); 
    }

    /// <summary>
    /// Heroes whose template has level_exp 0 only get an alert. An open popup is reused, and the
    /// handler is replaced on every call, including with null.
    /// </summary>
    public static void Show(HeroValue value, DataTypeEventHandler handler = null)
    {
        XmlHero ht = XmlModel.Get<XmlHero>(value.hero_id);
        if (ht.level_exp == 0)
        {
            LabelAlert.Show("此英雄不能強化");
            return;
        }

        if (mInstance == null)
        {
            GameObject prefab = AssetManager.LoadAtControls("HeroStrengthenPopup");
            GameObject popup = Instantiate(prefab) as GameObject;
            mInstance = popup.GetComponent<HeroStrengthenPopup>();
            mInstance.Open();
        }

        mInstance.Handler = handler;
        mInstance.Data = value;
        mInstance.InvalidNow();
    }

    /// <summary>
    /// The caller passes the updated hero; after the recommit, ResetHero refreshes the soul
    /// preview. It does nothing when no popup is open.
    /// </summary>
    public static void Reset(HeroValue value)
    {
        if (mInstance != null)
        {
            mInstance.Data = value;
            mInstance.InvalidNow();
            mInstance.ResetHero();
        }
    }

    /// <summary>
    /// Does nothing when the popup is not open, so onFinish is not called in that case.
    /// </summary>
    public static void ShowEffect(int type, EventDelegate.Callback onFinish)
    {
        if (mInstance != null)
        {
            mInstance.PlayEffect(type, onFinish);
        }
    }

    public static void Hide()
    {
        if (mInstance != null)
        {
            mInstance.Close();
        }
    }
}
