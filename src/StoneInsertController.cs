/*
 * Shows one formation hero's equipped stones in six slots, with its portrait, power, set bonuses
 * and summed stone attributes, and routes slot clicks into the stone popups. Start builds a head
 * list from the formation heroes with position 6 or lower, selects the first, and subscribes to
 * model events. ChangeHero redraws everything for a hero and ends by calling UpdateAttribute,
 * while mSelectHead remembers which head is current so that model callbacks can redraw the same
 * hero. Popup actions come back through OnTypeEvent as string commands, which either call the
 * StoneModel or reopen another popup. OnDestroy removes the same observers that Start added.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class StoneInsertController : UIScriptBehaviour
{
    /// <summary>
    /// Portrait of the selected hero; its child label shows the name in the quality colour.
    /// </summary>
    private UITexture mHeroImage;
    private UILabel mHeroName;
    private UIGrid mHeadGrid;
    /// <summary>
    /// Head renders in the order they were added to the grid, searched by ChangeFormationHero.
    /// </summary>
    private List<UIStoneHeroHeadRender> mHeroHead;
    private GameObject mHeadRender;
    /// <summary>
    /// Head whose HeroCheckValue is marked selected; callbacks read the current hero from it.
    /// </summary>
    private UIStoneHeroHeadRender mSelectHead;
    private UILabel mHeroPower;

    /// <summary>
    /// Slot widgets, matched by index to lights, tips and levels, so index i is the stone whose
    /// minor_type is i + 1.
    /// </summary>
    private UIStonePart[] mStoneParts;
    private UISprite[] mStoneLights;
    private UISprite[] mStoneTips;
    private UILabel[] mStoneLevels;

    private UILabel mSuitAttribute;

    private UIButton mBtnDesc;
    private UIButton mBtnShop;

    private UIGrid mAttributeGrid;
    private UILabel mAttributeTips;
    /// <summary>
    /// Reusable pool of attribute labels; UpdateAttribute grows it on demand and hides the unused
    /// tail.
    /// </summary>
    private List<UILabel> mAttributes;
    private GameObject mAttributeRender;

    /// <summary>
    /// Selection popup currently open, or null; CloseListPopup destroys it.
    /// </summary>
    private StoneSelectController mListPopup;

    private StoneModel mModel;
    private GlobalModel mGlobalModel;
    /// <summary>
    /// Receives "InitComplete", "ShowStoneSelectRender", "HideStoneSelectRender" and "OnClickShop"
    /// when set.
    /// </summary>
    private TypeEventHandler mHandler;

    public UISprite mAwakeSkillEffect;
    public UISpriteAnimation mAwakeSkillEffectAni;

    protected override void Start()
    {
        GameObject _top = UnityHelper.GetObject(transform, "Top");
        GameObject _bottom = UnityHelper.GetObject(transform, "Bottom");

        mAwakeSkillEffect = UnityHelper.GetSprite(transform, "Top/Heroes/Image/AwakeSkill/AwakeSkillEffect");
        mAwakeSkillEffect.gameObject.SetActive(false);
        mAwakeSkillEffectAni = UnityHelper.Get<UISpriteAnimation>(transform, "Top/Heroes/Image/AwakeSkill/AwakeSkillEffect");
        mHeroImage = UnityHelper.Get<UITexture>(_top, "Heroes/Image");
        mHeroName = UnityHelper.GetLabel(mHeroImage, "Label");

        mHeadGrid = UnityHelper.Get<UIGrid>(_top, "Heroes/ScrollView/Grid");
        mHeadRender = AssetManager.LoadAtModule("StoneHeroHeadRender", "Stone");
        mHeroHead = new List<UIStoneHeroHeadRender>();

        mHeroPower = UnityHelper.GetLabel(transform, "Power/Power");
        // The y offset works out to Config.RealHeight - 635, so at a height of 960 the label sits
        // at 325; the desc button uses the same formula to stay level with it.
        mHeroPower.transform.localPosition = new Vector3(-9.4f, 351f + Config.RealHeight - 960f - 46f - 20f + 40f, 0f);
        mSuitAttribute = UnityHelper.GetLabel(_top, "Attribute/Value");

        mBtnDesc = UnityHelper.GetButton(transform, "Desc/BtnDesc");
        mBtnDesc.transform.localPosition = new Vector3(-240f, 351f + Config.RealHeight - 960f - 46f - 20f + 40f, 0f);

        EventDelegate.Add(mBtnDesc.onClick, OnClickDesc);

        mBtnShop = UnityHelper.GetButton(_bottom, "BtnShop");
        EventDelegate.Add(mBtnShop.onClick, OnClickShop);

        mAttributeGrid = UnityHelper.Get<UIGrid>(_bottom, "ScrollView/Grid");
        mAttributeTips = UnityHelper.GetLabel(_bottom, "Tips");
        mAttributeRender = AssetManager.LoadAtModule("StoneAttributeRender", "Stone");
        mAttributes = new List<UILabel>();

        GameObject _parts = UnityHelper.GetObject(_top, "Stone/Parts");
        mStoneParts = _parts.GetComponentsInChildren<UIStonePart>(true);

        GameObject _lights = UnityHelper.GetObject(_top, "Stone/Lights");
        mStoneLights = _lights.GetComponentsInChildren<UISprite>(true);

        GameObject _tips = UnityHelper.GetObject(_top, "Stone/Tips");
        mStoneTips = _tips.GetComponentsInChildren<UISprite>(true);

        GameObject _levels = UnityHelper.GetObject(_top, "Stone/Levels");
        // Level labels are looked up by the names Level1 to Level6, giving exactly six entries
        // whatever the slot count.
        mStoneLevels = new UILabel[6];

        for (int i = 1; i <= 6; i++)
        {
            mStoneLevels[i - 1] = UnityHelper.GetLabel(_levels, "Level" + i);
        }

        for (int i = 0; i < mStoneParts.Length; i++)
        {
            UIEventListener.Get(mStoneParts[i].gameObject).onClick = OnClickInsertStone;
        }

        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mGlobalModel.AddObserver("UPDATE_USER_HERO_POWER", OnUpdateHeroPower);
        mModel = ModelManager.GetModel<StoneModel>();
        mModel.AddObserver("InsertSucceed", OnInsertSucceed);
        mModel.AddObserver("IdentifySucceed", OnIdentifySucceed);
        mModel.AddObserver("RefineSucceed", OnRefineSucceed);
        mModel.AddObserver("DropSucceed", OnDropSucceed);
        // An upgrade, and an ExchangeSucceed event from the ExploreModel, are handled like an
        // insert: the current hero is redrawn and the list popup closed.
        mModel.AddObserver("UpgradeSuccess", OnInsertSucceed);

        ExploreModel _model = ModelManager.GetModel<ExploreModel>();
        _model.AddObserver("ExchangeSucceed", OnInsertSucceed);

        List<HeroValue> _heroes = mGlobalModel.GetFormationHeroes();
        // After sorting, index 0 is both the head marked selected and the hero shown first.
        _heroes.Sort(new FormationHeroComparer());

        for (int i = 0; i < _heroes.Count; i++)
        {
            // Heroes in a position above 6 get no head, yet the loop index still decides
            // isSelected, so only the hero at index 0 can start selected.
            if (_heroes[i].hpos > 6)
            {
                continue;
            }

            GameObject _o = NGUITools.AddChild(mHeadGrid.gameObject, mHeadRender);
            UIStoneHeroHeadRender _r = _o.GetComponent<UIStoneHeroHeadRender>();
            HeroCheckValue _v = new HeroCheckValue();
            _v.hero = _heroes[i];
            _v.isSelected = i == 0;
            _r.Data = _v;
            mHeroHead.Add(_r);

            UIEventListener.Get(_o).onClick = OnClickHeroHead;
        }

        mHeadGrid.repositionNow = true;

        mSelectHead = mHeroHead[0];
        ChangeHero(_heroes[0]);

        mHeroPower.text = GetHeroPowerByPos(_heroes[0]).ToString();

        // Raised at the end of Start, so only a handler assigned before Start runs receives it.
        if (mHandler != null)
        {
            mHandler("InitComplete", null);
        }

        base.Start();
    }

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

    protected void OnDestroy()
    {
        if (mModel != null)
        {
            mGlobalModel.RemoveObserver("UPDATE_USER_HERO_POWER", OnUpdateHeroPower);
            mModel.RemoveObserver("InsertSucceed", OnInsertSucceed);
            mModel.RemoveObserver("IdentifySucceed", OnIdentifySucceed);
            mModel.RemoveObserver("RefineSucceed", OnRefineSucceed);
            mModel.RemoveObserver("DropSucceed", OnDropSucceed);
            mModel.RemoveObserver("UpgradeSuccess", OnInsertSucceed);

            ExploreModel _model = ModelManager.GetModel<ExploreModel>();
            _model.RemoveObserver("ExchangeSucceed", OnInsertSucceed);

            mModel = null;
        }
    }

    /// <summary>
    /// Rebuilds the slot display for a hero: clears all slots, fills those that have a stone, sums
    /// stones per set id, lights and describes the reached set tiers, marks the empty slots, and
    /// refreshes the attribute list.
    /// </summary>
    private void ChangeHero(HeroValue hero)
    {
        List<StoneValue> _stoneValues = mGlobalModel.GetStoneByHPos(hero.hpos);

        XmlHero _xml = XmlModel.Get<XmlHero>(hero.hero_id);

        mHeroImage.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(_xml.body_img));
        SetAwakenLevel(hero.hero_id, hero.awaken_lv);
        mHeroName.text = hero.hero_name;
        mHeroName.color = ColorConfig.GetColor(_xml.quality);

        for (int i = 0; i < mStoneParts.Length; i++)
        {
            // Almost transparent rather than inactive; an alpha of exactly 1 later marks a slot as
            // filled.
            mStoneParts[i].icon.alpha = 0.005f;
            mStoneParts[i].value = null;
        }

        for (int i = 0; i < mStoneLights.Length; i++)
        {
            mStoneLights[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < mStoneLevels.Length; i++)
        {
            mStoneLevels[i].gameObject.SetActive(false);
        }

        Dictionary<int, int> _suits = new Dictionary<int, int>();

        for (int i = 0; i < _stoneValues.Count; i++)
        {
            XmlFushi _xml2 = XmlModel.Get<XmlFushi>(_stoneValues[i].item_id);

            if (_xml2 == null)
            {
                continue;
            }

            // The set id's tens digit picks the icon family, so set 31 gives quality 3.
            int _quality = Mathf.FloorToInt(_xml2.suit / 10f);
            // The colour step is the wash_add count capped at 5.
            int _color = _stoneValues[i].wash_add.Length >= 5 ? 5 : _stoneValues[i].wash_add.Length;
            int _index = _xml2.minor_type - 1;

            if (_index >= 0 && _index < mStoneParts.Length)
            {
                mStoneParts[_index].icon.alpha = 1f;
                // The sprite number is minor_type + step * 6, with step 5 at level 30 or above.
                // For example, minor_type 2 with three wash_add entries at level 12 gives
                // fushi_3_14, and the same stone at level 30 gives fushi_3_32.
                mStoneParts[_index].icon.spriteName = string.Format("fushi_{0}_{1}", _quality, _xml2.minor_type + (_stoneValues[i].level >= 30 ? 5 : _color - 1) * 6);
                mStoneParts[_index].value = _stoneValues[i];

                if (_suits.ContainsKey(_xml2.suit))
                {
                    _suits[_xml2.suit]++;
                }
                else
                {
                    _suits.Add(_xml2.suit, 1);
                }

                mStoneLevels[_index].text = "Lv." + _stoneValues[i].level;
                mStoneLevels[_index].gameObject.SetActive(true);
                UnityHelper.GetLabel(mStoneLevels[_index], "Star").text = _xml2.star + "";
            }
        }

        string _attribute = string.Empty;

        foreach (KeyValuePair<int, int> kvp in _suits)
        {
            // A set with only one equipped piece gives no bonus.
            if (kvp.Value < 2)
            {
                continue;
            }

            XmlFushiSet _xml3 = XmlModel.Get<XmlFushiSet>(kvp.Key);

            if (_xml3 == null)
            {
                continue;
            }

            // Tiers are '|'-separated, with the count of pieces needed as the first comma field;
            // descriptions line up with the tiers by index.
            string[] _suits2 = _xml3.suit.Split('|');
            string[] _descs = _xml3.suit_desc.Split('|');

            int _suit = 0;

            for (int i = 0; i < _suits2.Length; i++)
            {
                string[] _suits3 = _suits2[i].Split(',');

                if (_suits3.Length < 3 || i >= _descs.Length)
                {
                    continue;
                }

                int _num = int.Parse(_suits3[0]);

                // Every tier reached is listed, and _suit keeps the largest reached count. With 3
                // pieces and tiers of 2 and 4, only the 2 tier is listed and _suit is 2.
                if (_num <= kvp.Value)
                {
                    _suit = Mathf.Max(_suit, _num);

                    if (_attribute != string.Empty)
                    {
                        _attribute += "\n";
                    }

                    _attribute += "[ffffff]" + _xml3.name + "(" + _num + ") [ffea00]" + _descs[i] + "[-]";
                }
            }

            // Lights the first _suit slots, in slot order, that hold a stone of this set.
            for (int i = 0; i < mStoneParts.Length; i++)
            {
                StoneValue _stone = mStoneParts[i].value;

                if (_stone == null)
                {
                    continue;
                }

                XmlFushi _xml4 = XmlModel.Get<XmlFushi>(_stone.item_id);

                if (_xml4.suit == kvp.Key)
                {
                    mStoneLights[i].gameObject.SetActive(true);

                    _suit--;

                    if (_suit == 0)
                    {
                        break;
                    }
                }
            }
        }

        mSuitAttribute.text = _attribute;

        // Only empty slots are marked: "add" when an unequipped stone of that slot's type exists,
        // otherwise "add_c".
        for (int i = 0; i < mStoneTips.Length; i++)
        {
            if (mStoneParts[i].icon.alpha == 1f)
            {
                continue;
            }

            int _stoneNum = mModel.GetStoneByTypeWithoutOnEquip(i + 1);
            mStoneTips[i].spriteName = _stoneNum > 0 ? "add" : "add_c";
        }

        // The hint label is shown only when the hero has no stones at all.
        UpdateAttribute(hero.hpos, _stoneValues.Count == 0);
    }

    /// <summary>
    /// Fills the attribute list from StoneHelper.CalculateAttribute for the position, reusing
    /// pooled labels in order and hiding any left over from a previous hero with more attributes.
    /// </summary>
    private void UpdateAttribute(int hpos, bool isEmpty)
    {
        Dictionary<int, float> _addAttributes = StoneHelper.CalculateAttribute(hpos);

        int _count = 0;

        foreach (KeyValuePair<int, float> kvp in _addAttributes)
        {
            // A label is added before the config check, so a key with no config can leave an extra
            // pooled label that the next key reuses.
            if (_count >= mAttributes.Count)
            {
                GameObject _o = NGUITools.AddChild(mAttributeGrid.gameObject, mAttributeRender);
                mAttributes.Add(_o.GetComponent<UILabel>());
            }

            XmlNumericBaseCell _xml = XmlModel.Get<XmlNumericBaseCell>(kvp.Key);

            if (_xml == null)
            {
                continue;
            }

            // Types 2 and 3 are fractions shown as percent with one decimal, for example 0.125
            // shows as 12.5%; other types print the raw value.
            string _value = _xml.num_type == 2f || _xml.num_type == 3f ? (kvp.Value * 100).ToString("0.0") + "%" : kvp.Value.ToString();
            // The short name is used unless it is empty, in which case the full display name is
            // used.
            string _text = _xml.display_st == string.Empty ? _xml.display : _xml.display_st;

            mAttributes[_count].text = _text + ":[ffff00] +" + _value;
            mAttributes[_count].gameObject.SetActive(true);

            _count++;
        }

        mAttributeTips.gameObject.SetActive(isEmpty);
        mAttributeGrid.repositionNow = true;

        for (int i = _count; i < mAttributes.Count; i++)
        {
            mAttributes[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Opens a stone selection popup as a child of this panel; openType is 1 for an empty slot and
    /// 2 when it replaces the given stone.
    /// </summary>
    private void ShowListPopup(int type, int openType = 1, StoneValue stone = null)
    {
        GameObject _p = AssetManager.LoadAtModule("StoneSelectRender", "Stone");
        GameObject _o = NGUITools.AddChild(gameObject, _p);

        if (mHandler != null)
        {
            mHandler("ShowStoneSelectRender", null);
        }

        mListPopup = _o.GetComponent<StoneSelectController>();
        mListPopup.mOpenType = openType;
        mListPopup.onTrigger = OnTypeEvent;
        mListPopup.mReplaceStoneData = stone;
        mListPopup.Data = type;
    }

    private void CloseListPopup()
    {
        if (mListPopup != null)
        {
            UnityEngine.Object.Destroy(mListPopup.gameObject);
            mListPopup = null;
        }
    }

    /// <summary>
    /// Does nothing on a click of the head that is already selected; otherwise it moves the
    /// selected flag, redraws both heads, and shows the new hero.
    /// </summary>
    private void OnClickHeroHead(GameObject go)
    {
        if (mSelectHead != null)
        {
            if (mSelectHead.gameObject == go)
            {
                return;
            }

            HeroCheckValue _v = mSelectHead.Data as HeroCheckValue;
            _v.isSelected = false;
            mSelectHead.InvalidNow();
        }

        mSelectHead = go.GetComponent<UIStoneHeroHeadRender>();
        HeroCheckValue _data = mSelectHead.Data as HeroCheckValue;
        _data.isSelected = true;
        mSelectHead.InvalidNow();

        ChangeHero(_data.hero);

        mHeroPower.text = GetHeroPowerByPos(_data.hero).ToString();
    }

    private void OnInsertSucceed(object data)
    {
        HeroCheckValue _hero = mSelectHead.Data as HeroCheckValue;
        ChangeHero(_hero.hero);

        CloseListPopup();
    }
    /// <summary>
    /// Selects the head whose hero has the same hero_id by going through the click path, so nothing
    /// happens if that hero has no head.
    /// </summary>
    public void ChangeFormationHero(HeroValue data)
    {
        for (int i = 0; i < mHeroHead.Count; i++)
        {
            var _head = mHeroHead[i];
            var _data = _head.Data as HeroCheckValue;

            if (_data.hero != null && _data.hero.hero_id == data.hero_id)
            {
                OnClickHeroHead(_head.gameObject);

                break;
            }
        }
    }

    private void OnIdentifySucceed(object data)
    {

    }

    /// <summary>
    /// Refreshes the attribute list only when the stone's suit equals the selected hero's position,
    /// then always shows the refine popup for the stone.
    /// </summary>
    private void OnRefineSucceed(object data)
    {
        StoneValue _stone = data as StoneValue;

        if (_stone.suit > 0 && mSelectHead != null)
        {
            HeroValue _hero = (mSelectHead.Data as HeroCheckValue).hero;

            if (_hero.hpos == _stone.suit)
            {
                UpdateAttribute(_hero.hpos, false);
            }
        }

        StoneRefinePopup.Show(_stone, OnTypeEvent);
    }

    private void OnDropSucceed(object data)
    {
        if (mSelectHead != null)
        {
            HeroValue _hero = (mSelectHead.Data as HeroCheckValue).hero;
            ChangeHero(_hero);
        }
    }

    /// <summary>
    /// A filled slot opens the stone detail popup; an empty slot opens the selection list for its
    /// type.
    /// </summary>
    private void OnClickInsertStone(GameObject go)
    {
        UIStonePart _part = go.GetComponent<UIStonePart>();

        if (_part == null)
        {
            return;
        }

        if (_part.value != null)
        {
            StonePopup.Show(_part.value, false, OnTypeEvent);
        }
        else
        {
            // The slot object's name must be four characters followed by the type number; a
            // four-letter name ending in "3" gives type 3.
            int _type = int.Parse(_part.name.Remove(0, 4));
            ShowListPopup(_type);
        }
    }

    /// <summary>
    /// Single dispatcher for commands raised by the list, detail and refine popups, which all
    /// receive this method as their callback.
    /// </summary>
    private void OnTypeEvent(string type, object data)
    {
        if (type == "DoInsertStone")
        {
            OnInsertStone(data);
        }
        else if (type == "DoRefine")
        {
            ASObject _obj = data as ASObject;
            // Refine data carries the "lock" string and the stone's "etid" through to the model
            // request.
            mModel.DoRefineStone((string)_obj["lock"], (int)_obj["etid"]);
        }
        else if (type == "ShowRefine")
        {
            StoneValue _stone = data as StoneValue;
            StoneRefinePopup.Show(_stone, OnTypeEvent);
        }
        else if (type == "DropStone")
        {
            StoneValue _stone = data as StoneValue;
            mModel.DoDropStone(_stone.etid);
        }
        else if (type == "ShowListPopup")
        {
            StoneValue _stone = data as StoneValue;
            XmlFushi _xml = XmlModel.Get<XmlFushi>(_stone.item_id);

            // Reopens the list filtered to the stone's slot type in replace mode, passing the
            // stone being replaced.
            ShowListPopup(_xml.minor_type, 2, _stone);
        }
        else if (type == "ShowIdentifyStone")
        {
            StoneValue _stone = data as StoneValue;

            // An is_can of 0 only shows an alert; otherwise the stone is stored on the model and
            // the sibling identify tab is switched on.
            if (_stone.is_can == 0)
            {
                LabelAlert.Show("符石已達到鑑定的最大等級!");
            }
            else
            {
                mModel.SelectStone = _stone;
                UIToggle _toggle = UnityHelper.Get<UIToggle>(transform.parent, "Menu/TabIdentify");
                _toggle.value = true;
            }
        }
        else if (type == "ClosePopup")
        {
            CloseListPopup();
        }
        else if (type == "ShowUpgrade")
        {
            StoneController _controller = transform.parent.GetComponent<StoneController>();
            // Upgrade requests are passed to the parent StoneController rather than handled here.
            _controller.EventHandler(type, data);
        }
        else if (type == "CloseStoneSelect")
        {
            if (mHandler != null)
            {
                mHandler("HideStoneSelectRender", null);
            }
        }
    }

    /// <summary>
    /// Inserts the chosen stone into the selected hero's position; the view redraws when the model
    /// reports InsertSucceed.
    /// </summary>
    private void OnInsertStone(object data)
    {
        StoneValue _stone = data as StoneValue;
        HeroCheckValue _head = mSelectHead.Data as HeroCheckValue;

        mModel.DoInsertStone(_head.hero.hpos, _stone.etid);
    }

    protected void OnClickDesc()
    {
        AudioManager.PlayButtonSound();

        // Shows a fixed explanation of stone rules in a popup.
        ExplainPopup.Show("1. 相同部位的符石主属性是随机的。\n" +
            "2. 符石的副属性有几率在获得符石时随机生成，属性也是随机的。\n" +
            "3. 符石每强化3级会随机生成一条附加属性，如果新的属性与原有的附加属性相同则叠加；如果新的属性与原有附件属性不同则新增一条附件属性。\n" +
            "4.一个符石最多只有4条不同的附加属性，当满4条附加属性后，再通过升级生成的属性必定与原有的其中一条附加属性相同，然后叠加到原有的附加属性中。\n" +
            "5. 符石的颜色会根据副属性的数量而变化，0条=白色、1条=绿色、2条=蓝色、3条=紫色、4条=橙色。\n" +
            "6. 符石最高强化等级为30级，当符石达到30级时无论该符石有多少条副属性都会变成红色符石。\n" +
            "7. 符石的星数越高，强化提升的属性越多。符石星数不能通过其他途径提升，获得时是多少星数就是多少星数，最高为6星符石。\n" +
            "8. 符石套装只需要任意位置2件相同名字的符石即可激活，不需要相连。"
            );
    }

    private void OnClickShop()
    {
        AudioManager.PlayButtonSound();

        if (mHandler != null)
        {
            mHandler("OnClickShop", null);
        }
    }


    /// <summary>
    /// Linear search of the user's hero power list by formation position; returns 0 when the list
    /// is null, empty, or has no entry for that position.
    /// </summary>
    private long GetHeroPowerByPos(HeroValue mData)
    {

        List<UserHeroPowerValue> heroPower = GlobalModel.GetUser().heroPower;

        if (heroPower != null && heroPower.Count > 0)
        {
            for (int i = 0; i < heroPower.Count; i++)
            {
                if (heroPower[i].pos == mData.hpos)
                {
                    return heroPower[i].power;
                }
            }
        }

        return 0;
    }
    private void OnUpdateHeroPower(object data)
    {
        HeroCheckValue _hero = mSelectHead.Data as HeroCheckValue;
        // Animates the label from its current value to the new power over half a second.
        UITweenLongNumber.Begin(mHeroPower, GetHeroPowerByPos(_hero.hero), 0.5f);
    }

    public void SetAwakenLevel(int heroID, int level)
    {
        // A shown effect is hidden first, so switching heroes does not keep the previous hero's
        // effect.
        if (mAwakeSkillEffect != null && mAwakeSkillEffect.gameObject.activeSelf == true)
        {
            mAwakeSkillEffect.gameObject.SetActive(false);
        }
        XmlHero heroData = XmlModel.Get<XmlHero>(heroID);
        // awaken_eff holds '|'-separated "level,name" pairs. Every pair whose level is reached
        // reloads the effect atlas, so the last qualifying pair wins: with "1,a|3,b" at level 3
        // the atlas is AwakeSkill_b.
        if (!string.IsNullOrEmpty(heroData.awaken_eff))
        {
            var strs1 = heroData.awaken_eff.Split('|');
            for (int i = 0; i < strs1.Length; i++)
            {
                var strs2 = strs1[i].Split(',');
                if (level >= int.Parse(strs2[0]))
                {
                    if (mAwakeSkillEffect != null)
                    {
                        mAwakeSkillEffect.gameObject.SetActive(true);
                        // The sprite name is cleared before the new atlas is assigned, and the
                        // animation rebuilds its frame list from that atlas.
                        mAwakeSkillEffect.spriteName = string.Empty;
                        string path = AssetURI.GetUIEffectsPath("AwakeSkill_" + strs2[1]);
                        var atla = AssetManager.Load<UIAtlas>(path);
                        mAwakeSkillEffect.atlas = atla;
                        mAwakeSkillEffect.MakePixelPerfect();
                        mAwakeSkillEffectAni.RebuildSpriteList();
                    }
                }
            }

        }
    }
}
