/*
 * Builds and drives the hero breakthrough panel, which shows a hero portrait, its breakthrough
 * level, the cost of the next level, four material slots and four awakening-skill slots. Start
 * instantiates the slot prefabs and caches every widget, so it must run before CommitData or
 * PlayEffect touch them. CommitData redraws everything from mData, an AwakeVO, by parsing
 * separated strings from the hero and awaken tables. Clicks are not handled here; they are
 * forwarded as AwakeEventType events through onTrigger. PlayEffect and OnClearAwakeHero play the
 * success animations after a breakthrough and then raise further events carrying the updated hero
 * data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Panel view; mData is the shared state that CommitData reads and the click handlers pass on.
/// </summary>
public class AwakeCanvas : UIScriptBehaviour
{
    private UITexture mHero;
    private UILabel mLblAwakeLevel;
    private GameObject mHeroCanvas;
    private UISprite mAdd;
    private UISprite mAwakeSkillEffect;
    private UISpriteAnimation mAwakeSkillEffectAni;
    private UIButton mBtnBag;
    private UIButton mBtnStore;
    /// <summary>
    /// Four material slots created in Start; slot index j matches awaken_equip(j+1) on the hero and
    /// the j-th material entry for the next level.
    /// </summary>
    private List<AwakeMaterial> mMaterialRenders;
    private UIButton mBtnAwake;
    private UILabel mLblDesc;
    private UISprite mSilverItem;
    private UILabel mLblSilverNum;
    private UISprite mOtherItem;
    private UILabel mLblOtherNum;
    private UISprite mImgClear;
    private UIGoodsItemRenderer mHeroItemRender;
    private UILabel mLblHeroItemNum;
    private UILabel mLblMax;
    private UILabel mLblSpendDesc;
    /// <summary>
    /// Four awakening-skill slots, each tagged with place 1 to 4 so the slot order matches the
    /// hero's awaken_skill list.
    /// </summary>
    private List<AwakeSkillItemRenderer> mAwakeSkillRenders;
    /// <summary>
    /// Full-screen input blocker, created lazily by the first PlayEffect and then only toggled on
    /// and off.
    /// </summary>
    private GameObject mLocker;
    private UIButton mBtnLook;
    /// <summary>
    /// Detail text shown by OnClickLook; CommitData only assigns it when the next level raises the
    /// rage skill, which is also the only case that shows the look button.
    /// </summary>
    private string mStrDesc;
    /// <summary>
    /// Silver needed for the next level; CommitData resets it to 0 and sets it from the silver cost
    /// entry, and OnClickAwake checks it.
    /// </summary>
    private int mNeedSilver;
    /// <summary>
    /// Lays out the panel against the screen height, creates the slot renderers and wires each
    /// button to a handler, leaving cost widgets hidden until CommitData fills them.
    /// </summary>
    protected override void Start()
    {
        var bottom = UnityHelper.Get<Transform>(transform, "Bottom");
        // Anchors the bottom block 410 units above the screen's lower edge; with RealHeight 960
        // this gives -480 + 410 = -70.
        bottom.localPosition = new Vector3(0, -Config.RealHeight / 2 + 250 + 40 + 120);
        var itemCanvas = UnityHelper.GetSprite(bottom, "ItemCanvas");
        var grid = UnityHelper.Get<UIGrid>(itemCanvas, "ItemSelect/Bg/Grid");
        var itemAsset = AssetManager.LoadAtModule("AwakeMaterial", "Awake");
        mMaterialRenders = new List<AwakeMaterial>();
        // Exactly four material slots are created; CommitData indexes them as 0 to 3 without
        // further checks.
        for (int i = 0; i < 4; i++)
        {
            GameObject goItem = Instantiate(itemAsset) as GameObject;
            goItem.transform.parent = grid.transform;
            goItem.transform.localScale = Vector3.one;
            mMaterialRenders.Add(goItem.GetComponent<AwakeMaterial>());
            // All slots share one handler, which reads the clicked slot's own Data to tell them
            // apart.
            UIEventListener.Get(mMaterialRenders[i].gameObject).onClick = OnClickRender;
        }
        grid.repositionNow = true;
        mLblDesc = UnityHelper.GetLabel(bottom, "DescCanvas/Label");
        mLblDesc.text = "5星英雄，且達到70級以及進階+5才可進行突破";
        mLblDesc.MakePixelPerfect();
        var Border = UnityHelper.Get<Transform>(transform, "Border");
        // Keeps the top border 50 units below the screen's upper edge, e.g. 430 for a height of
        // 960.
        Border.localPosition = new Vector3(0, Config.RealHeight / 2 - 50);
        mBtnBag = UnityHelper.GetButton(transform, "Border/BtnBag");
        EventDelegate.Add(mBtnBag.onClick, new EventDelegate.Callback(OnClickBag));
        mBtnStore = UnityHelper.GetButton(transform, "Border/BtnStore");
        EventDelegate.Add(mBtnStore.onClick, new EventDelegate.Callback(OnClickStore));
        var skillCanvas = UnityHelper.Get<UIGrid>(Border, "AwakeSkillCanvas");
        mHero = UnityHelper.Get<UITexture>(transform, "HeroCanvas/Hero");
        mHero.mainTexture = null;
        // Screens 960 units tall or less shrink the border and hero by 0.8 so they fit.
        if (Config.RealHeight < 961)
        {
            Border.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            mHero.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }
        else
        {
            Border.localScale = Vector3.one;
            mHero.transform.localScale = Vector3.one;
        }
        mLblAwakeLevel = UnityHelper.GetLabel(bottom, "AwakeTittle/Label");
        mLblAwakeLevel.text = string.Empty;
        mLblAwakeLevel.MakePixelPerfect();
        mSilverItem = UnityHelper.GetSprite(itemCanvas, "ItemSilver");
        mSilverItem.gameObject.SetActive(false);
        mLblSilverNum = UnityHelper.GetLabel(itemCanvas, "ItemSilver/Label");
        mLblSilverNum.text = "0";
        mLblSilverNum.MakePixelPerfect();
        mOtherItem = UnityHelper.GetSprite(itemCanvas, "ItemOther");
        mOtherItem.gameObject.SetActive(false);
        mLblOtherNum = UnityHelper.GetLabel(itemCanvas, "ItemOther/Label");
        mLblOtherNum.text = "0";
        mLblOtherNum.MakePixelPerfect();
        var itemHero = UnityHelper.GetObject(bottom, "ItemCanvas/ItemHero");
        var grInstant = AssetManager.LoadAtControls("GoodsItemRenderer");
        var goInstantHero = Instantiate(grInstant) as GameObject;
        goInstantHero.transform.parent = itemHero.transform;
        goInstantHero.transform.localScale = Vector3.one;
        goInstantHero.transform.localPosition = Vector3.zero;
        mHeroItemRender = goInstantHero.GetComponent<UIGoodsItemRenderer>();
        UnityHelper.GetLabel(mHeroItemRender, "Name").gameObject.SetActive(false);
        // The hero card slot stays hidden until CommitData finds a hero-card cost for the next
        // level.
        mHeroItemRender.gameObject.SetActive(false);
        mLblHeroItemNum = UnityHelper.GetLabel(itemHero, "Label");
        mLblHeroItemNum.text = string.Empty;
        mLblHeroItemNum.MakePixelPerfect();
        var item = AssetManager.LoadAtModule("AwakeSkillItemRenderer", "Awake");
        mAwakeSkillRenders = new List<AwakeSkillItemRenderer>();
        for (int i = 0; i < 4; i++)
        {
            GameObject goItem = Instantiate(item) as GameObject;
            goItem.transform.parent = skillCanvas.transform;
            goItem.transform.localScale = Vector3.one;
            var render = goItem.GetComponent<AwakeSkillItemRenderer>();
            var skill = new AwakenSkillVO();
            // Places are 1-based here and again in CommitData, so they match the 1-based skill
            // slot numbers in the awaken table.
            skill.place = i + 1;
            render.Data = skill;
            render.eventHandler = OnClickSkill;
            mAwakeSkillRenders.Add(render);
        }
        skillCanvas.repositionNow = true;
        mHeroCanvas = UnityHelper.GetObject(transform, "HeroCanvas");
        UIEventListener.Get(mHeroCanvas.gameObject).onClick = OnHero;
        mAdd = UnityHelper.GetSprite(mHeroCanvas, "Add");
        mAdd.gameObject.SetActive(true);
        mAwakeSkillEffect = UnityHelper.GetSprite(mHero, "Effect/Sprite");
        mAwakeSkillEffect.gameObject.SetActive(false);
        mAwakeSkillEffectAni = UnityHelper.Get<UISpriteAnimation>(mHero, "Effect/Sprite");
        mBtnAwake = UnityHelper.GetButton(itemCanvas, "BtnAwake");
        // Stays disabled until CommitData sees all four material slots equipped.
        mBtnAwake.isEnabled = false;
        EventDelegate.Add(mBtnAwake.onClick, new EventDelegate.Callback(OnClickAwake));
        var lbl = UnityHelper.GetLabel(mBtnAwake, "Label");
        lbl.text = "突破";
        lbl.MakePixelPerfect();
        mImgClear = UnityHelper.GetSprite(mHeroCanvas, "Clear/ImgClear");
        mImgClear.gameObject.SetActive(false);
        mLblMax = UnityHelper.GetLabel(itemCanvas, "Label");
        mLblMax.text = "[FFDE00]已達到最高突破等級";
        mLblMax.MakePixelPerfect();
        mLblMax.gameObject.SetActive(false);
        mBtnLook = UnityHelper.GetButton(bottom, "DescCanvas/BtnLook");
        mBtnLook.gameObject.SetActive(false);
        EventDelegate.Add(mBtnLook.onClick, new EventDelegate.Callback(OnClickLook));
        var lblLook = UnityHelper.GetLabel(mBtnLook, "Label");
        lblLook.text = "[ffff00]檢視";
        lblLook.MakePixelPerfect();
        mLblSpendDesc = UnityHelper.GetLabel(itemCanvas, "LabelDesc");
        mLblSpendDesc.text = "[ffff00]突破消耗";
        mLblSpendDesc.MakePixelPerfect();
        mLblSpendDesc.gameObject.SetActive(false);
        base.Start();
    }
    void OnClickStore()
    {
        onTrigger(AwakeEventType.ON_CLICK_STORE, null);
    }
    void OnClickLook()
    {
        // Shows mStrDesc from the last CommitData together with a fixed note in a single-button
        // alert.
        Alert.Show(mStrDesc + "\n[FFDE00](角色每突破5級，會提升1次怒技強度)", "怒氣技能強度提升", 1u, null, null);
    }
    /// <summary>
    /// Success stamp: grows to scale 1 over 0.2 s, holds for 0.5 s, then TweenPosFinish floats and
    /// fades it.
    /// </summary>
    public void OnClearAwakeHero()
    {
        mImgClear.gameObject.SetActive(true);
        var ts = TweenScale.Begin(mImgClear.gameObject, 0.2f, Vector3.one);
        EventDelegate.Add(ts.onFinished, () =>
        {
            UIDelayCall.Begin(mImgClear.gameObject, 0.5f, TweenPosFinish);
        });
    }
    /// <summary>
    /// Moves the stamp 100 units up while fading it to zero alpha over the same 0.9 s, so both
    /// finish together.
    /// </summary>
    void TweenPosFinish()
    {
        TweenPosition.Begin(mImgClear.gameObject, 0.9f, new Vector3(mImgClear.transform.localPosition.x, mImgClear.transform.localPosition.y + 100));
        var ta = TweenAlpha.Begin(mImgClear.gameObject, 0.9f, 0);
        EventDelegate.Add(ta.onFinished, () =>
        {
            mImgClear.gameObject.SetActive(false);
            mImgClear.transform.localPosition = Vector3.zero;
            // Restores hidden state, origin position, scale 2 and full alpha so the next
            // OnClearAwakeHero grows it from 2 back to 1 as before.
            mImgClear.transform.localScale = new Vector3(2, 2, 2);
            mImgClear.alpha = 1;
        });
    }
    //點擊覺醒
    void OnClickAwake()
    {
        // Only the silver cost is checked locally; when it is short the silver alert opens and no
        // request event is sent.
        if (mNeedSilver > GlobalModel.GetUser().silver)
        {
            ItemAlert.Show(ItemAlert.SILVER, 0);
            return;
        }
        onTrigger(AwakeEventType.ON_CLICK_AWAKEN_HERO_TO_AWAKE, mData);
    }
    //點選英雄
    void OnHero(GameObject go)
    {
        onTrigger(AwakeEventType.ON_CLICK_AWAKEN_HERO, mData);
    }
    //點覺醒技能
    void OnClickSkill(string type, object data)
    {
        // Skill renderers can report several event types; only the skill click is passed up.
        if (type == AwakeEventType.ON_CLICK_AWAKEN_SKILL)
        {
            onTrigger(AwakeEventType.ON_CLICK_AWAKEN_SKILL, data);
        }
    }
    //背包
    void OnClickBag()
    {
        onTrigger(AwakeEventType.ON_CLICK_AWAKE_BAG, null);
    }
    //點覺醒的裝備
    void OnClickRender(GameObject go)
    {
        // Clicks are ignored until CommitData has given the panel data and filled the slots.
        if (mData != null)
        {
            var render = go.GetComponent<AwakeMaterial>();
            // Each slot's Data is the AwakeBagValue built in CommitData, including its place and
            // equip state.
            var value = (AwakeBagValue)render.Data;
            onTrigger(AwakeEventType.ON_CLICK_AWAKE_EQUIP, value);
        }
    }
    //覺醒裝備後
    public void OnClearAwakeEquip(object data)
    {
        var str = (string)data;
        // data must be a string; it is floated in green above the hero canvas.
        FloatText.show(str, 40, ColorConfig.GreenString, 0, -70, 0, 40, 1.0f, 0x378, false, "normal", mHeroCanvas.transform);
    }
    //覺醒英雄 播動畫
    public void PlayEffect(object data)
    {
        //清空四格資料
        for(int i=0;i<mMaterialRenders.Count;i++) {
            mMaterialRenders [i].SetData (null);
        }

        // The lock blocks input from here until the last slot's effect has reached the hero.
        if (mLocker == null)
        {
            mLocker = EffectManager.LockScreen(transform);
        }
        mLocker.SetActive(true);
        //每個材料上，生成特效
        for (int i = 0; i < mMaterialRenders.Count;++i)
        {
            // Each of the four slots gets its own effect and sound, all started in the same frame.
            UIAnimation ani = EffectManager.Show("Strengthen", "release_", mMaterialRenders[i].transform);
            ani.depth = 40;
            ani.width = 80;
            ani.height = 78;
            ani.framerate = 12;
            ani.Play();
            AudioManager.GetInstance().PlaySound("qianghua");
            // Captured per iteration so each delayed callback knows whether it belongs to the
            // final slot.
            var isLast = i == mMaterialRenders.Count - 1;

            // After 0.5 s each effect flies to the hero over 0.4 s and is destroyed. Only the last
            // slot's callback unlocks the screen and opens the success popup, so both run once.
            UpdateManager.GetInstance().DelayCall((arg) =>
            {
                var ani1 = arg as UIAnimation;
                // Converts the hero canvas world position into the effect parent's local space,
                // because TweenPosition moves in local coordinates.
                var v1 = ani1.transform.parent.InverseTransformPoint(mHeroCanvas.transform.position);
                TweenScale.Begin(ani1.gameObject, 0.4f, new Vector3(0.6f, 0.6f, 1));
                var tween = TweenPosition.Begin(ani1.gameObject, 0.4f, v1);
                tween.method = UITweener.Method.EaseOut;

                EventDelegate.Add(tween.onFinished, () =>
                {
                    GameObject.Destroy(ani1.gameObject);
                    if (!isLast) return;
                    mLocker.SetActive(false);
                    HeroReliveSuccPopup.ShowEffect(() =>
                    {
                        // data must be the AwakeVO for the hero after the breakthrough, so
                        // awaken_lv is already the new level.
                        var vo = (AwakeVO)data;
                        var t_hero = XmlModel.Get<XmlHero>(vo.heroinfo.hero_id);
                        var line = XmlModel.Get<XmlHeroAwaken>(t_hero.awaken_line);
                        // add_awaken_skill holds "level,slot" pairs split by '|'; the second field
                        // is a 1-based index into awaken_skill.
                        var skills = line.add_awaken_skill.Split('|');
                        for (int k = 0; k < skills.Length; k++)
                        {
                            var s = skills[k].Split(',');
                            // For "5,1|10,2" with the new awaken_lv 10, only the second pair
                            // matches and raises the clear event for awaken_skill[1].
                            if (vo.heroinfo.awaken_lv == int.Parse(s[0]))
                            {
                                int idx = int.Parse(s[1]) - 1;
                                onTrigger(AwakeEventType.HERO_AWAKEN_CLEAR, vo.heroinfo.awaken_skill[idx]);
                            }
                        }
                        // Skill-unlock events fire first, then the stamp plays and the updated
                        // hero data is passed on.
                        OnClearAwakeHero();
                        onTrigger(AwakeEventType.AWAKE_HERO_INFO, vo);
                    }, mHeroCanvas.transform);
                }, true);
            }, 0.5f, ani);
        }
    }
    /// <summary>
    /// Redraws from the AwakeVO in mData: portrait and level, the description for the next level,
    /// its costs, the four material slots and the four skill slots.
    /// </summary>
    protected override void CommitData()
    {
        if (mData != null)
        {
            mAdd.gameObject.SetActive(false);
            mSilverItem.gameObject.SetActive(false);
            // Widgets are reset first so that costs from a previous hero do not stay visible when
            // the new level has none.
            mNeedSilver = 0;
            mOtherItem.gameObject.SetActive(false);
            mAwakeSkillEffect.gameObject.SetActive(false);
            mLblSpendDesc.gameObject.SetActive(true);
            var vo = (AwakeVO)mData;
            XmlHero t_hero = XmlModel.Get<XmlHero>(vo.heroinfo.hero_id);
            // awaken_eff holds "level,name" pairs split by '|'; each pair whose level is reached
            // loads atlas AwakeSkill_name.
            if (!string.IsNullOrEmpty(t_hero.awaken_eff))
            {
                var eff = t_hero.awaken_eff.Split('|');
                for (int i = 0; i < eff.Length; i++)
                {
                    var e = eff[i].Split(',');
                    // With "3,a|6,b" and awaken_lv 7 both pairs match, so atlas b is the one left
                    // on the sprite; with awaken_lv 4 only a loads.
                    if (vo.heroinfo.awaken_lv >= int.Parse(e[0]))
                    {
                        mAwakeSkillEffect.gameObject.SetActive(true);
                        mAwakeSkillEffect.spriteName = string.Empty;
                        var path = AssetURI.GetUIEffectsPath("AwakeSkill_" + e[1]);
                        var atlas = AssetManager.Load<UIAtlas>(path);
                        mAwakeSkillEffect.atlas = atlas;
                        mAwakeSkillEffect.MakePixelPerfect();
                        mAwakeSkillEffectAni.RebuildSpriteList();
                    }
                }
            }
            // The portrait reloads on every CommitData from the hero's body_img.
            mHero.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(t_hero.body_img));
            mLblAwakeLevel.text = "[ff0000]突破 [00ff00]+" + vo.heroinfo.awaken_lv;
            mLblAwakeLevel.MakePixelPerfect();
            // Without an awaken table row, none of the description, cost, slot or skill sections
            // below are updated.
            var t_awaken = XmlModel.Get<XmlHeroAwaken>(t_hero.awaken_line);
            if (t_awaken != null)
            {
                // add_baseskill lists the breakthrough levels that raise the rage skill, separated
                // by commas.
                var open_skill = t_awaken.add_baseskill.Split(',');
                for (int i = 0; i < open_skill.Length; i++)
                {
                    // With "5,10" and awaken_lv 9, the first entry sets the default text, then 10
                    // matches, sets the look text and stops the loop.
                    if (vo.heroinfo.awaken_lv + 1 == int.Parse(open_skill[i]))
                    {
                        mBtnLook.gameObject.SetActive(true);
                        mLblDesc.width = 470;
                        var t_baseskill_id = XmlModel.Get<XmlBaseSkill>(t_hero.rageskill_id);
                        mStrDesc = "本次突破後，怒：" + AwakeHelper.GetDesc(t_baseskill_id, int.Parse(open_skill[i]), "[ffffff]", "[00ff00]");
                        mLblDesc.text = "[FFDE00]本次突破後，[FF8A00]角色的怒氣技能強度將獲得提升\n[FFDE00]已穿戴的突破醒飾物屬性將被角色吸收";
                        break;
                    }
                    else
                    {
                        mBtnLook.gameObject.SetActive(false);
                        mLblDesc.width = 580;
                        mLblDesc.text = "[FFDE00]本次突破後，已穿戴的突破飾物屬性將被角色吸收";
                    }
                }
                //判斷是否最高階，然後設定消耗開啟
                var awaken_spend = t_awaken.nomal_spend.Split('|');
                // The last nomal_spend entry's level is treated as the highest breakthrough level.
                var max = awaken_spend[awaken_spend.Length  - 1].Split('_');
                // At or above that level the awake button and spend caption are hidden and the max
                // label is shown instead.
                if (vo.heroinfo.awaken_lv >= int.Parse(max[0]))
                {
                    mLblDesc.text = "[FFDE00]已達最高突破等級，所有突破技能已開放，英雄怒氣技能加成已達最高";
                    mLblMax.gameObject.SetActive(true);
                    mBtnAwake.gameObject.SetActive(false);
                    mLblSpendDesc.gameObject.SetActive(false);
                }
                else
                {
                    mLblMax.gameObject.SetActive(false);
                    mBtnAwake.gameObject.SetActive(true);
                    mLblSpendDesc.gameObject.SetActive(true);
                }
                mLblDesc.MakePixelPerfect();
                //開啟的條件
                for (int i = 0; i < awaken_spend.Length; i++)
                {
                    // Each nomal_spend entry reads "level_bid:id:amount,..." and only the entry
                    // for awaken_lv + 1 is used.
                    var spend = awaken_spend[i].Split('_');
                    if (vo.heroinfo.awaken_lv + 1 == int.Parse(spend[0]))
                    {
                        var ns = spend[1].Split(',');
                        for (int j = 0; j < ns.Length; j++)
                        {
                            var s = ns[j].Split(':');
                            // The second colon field is the item id and the third is the amount;
                            // the first is not read in this loop.
                            var id = int.Parse(s[1]);
                            //銀幣
                            if (id == 99901)
                            {
                                mSilverItem.gameObject.SetActive(true);
                                mSilverItem.spriteName = "coin_silver";
                                // The amount turns red when the player holds less than it;
                                // mNeedSilver is reset at the top of CommitData and set in this
                                // branch, and OnClickAwake compares it against the player's
                                // silver before sending the request.
                                var color = GlobalModel.GetUser().silver < int.Parse(s[2]) ? "[ff0000]" : "[00ff00]";
                                mLblSilverNum.text = color + s[2];
                                mNeedSilver = int.Parse(s[2]);
                            }
                            //元寶
                            else if (id == 99902)
                            {
                                // Gold shares the silver sprite and label, so only one of the two
                                // can be shown at once.
                                mSilverItem.gameObject.SetActive(true);
                                mSilverItem.spriteName = "gold";
                                var color = GlobalModel.GetUser().gold < int.Parse(s[2]) ? "[ff0000]" : "[00ff00]";
                                mLblSilverNum.text = color + s[2];
                            }
                            else
                            {
                                mOtherItem.gameObject.SetActive(true);
                                // Other items take their icon from the direct-item table; their
                                // count comes from the player's bag and is 0 when the player has
                                // none.
                                mOtherItem.spriteName = XmlModel.Get<XmlItemDirect>(id).head_icon;
                                var userData = ModelManager.GetModel<GlobalModel>();
                                var bag = userData.GetDirectByID(id);
                                int num = 0;
                                if (bag != null)
                                {
                                    num = bag.num;
                                }
                                var color = num < int.Parse(s[2]) ? "[ff0000]" : "[00ff00]";
                                // Shown as held/required, e.g. 2 held of 5 needed prints
                                // "[ff0000]2/5".
                                mLblOtherNum.text = color + num + "/" + s[2];
                            }
                        }
                    }
                }
                mLblSilverNum.MakePixelPerfect();
                mLblOtherNum.MakePixelPerfect();
                //英雄卡
                mHeroItemRender.gameObject.SetActive(false);
                mLblHeroItemNum.text = string.Empty;
                var heros = t_awaken.special_spend.Split('|');
                // The hero-card cost applies only when special_spend contains at least one '|' and
                // so splits into two or more entries.
                if (heros.Length > 1)
                {
                    for (int i = 0; i < heros.Length; i++)
                    {
                        var s = heros[i].Split('_');
                        if (vo.heroinfo.awaken_lv + 1 == int.Parse(s[0]))
                        {
                            mHeroItemRender.gameObject.SetActive(true);
                            var res = new ResourceValue();
                            res.id = vo.heroinfo.hero_id;
                            res.num = 1;
                            res.bid = 7;
                            mHeroItemRender.Data = res.ToValueByBID();
                            GlobalModel model = ModelManager.GetModel<GlobalModel>();
                            // Counts the player's copies of this hero, passing htid as well as the
                            // hero id.
                            var heroNum = model.GetHeroesCountByID(vo.heroinfo.hero_id, vo.heroinfo.htid);
                            var color = heroNum < int.Parse(s[1]) ? "[ff0000]" : "[00ff00]";
                            mLblHeroItemNum.text = color + heroNum + "/" + s[1];
                        }
                    }
                }
                mLblHeroItemNum.MakePixelPerfect();
                //放需要的材料
                var awaken = t_awaken.awaken_spend.Split('|');
                for (int i = 0; i < awaken.Length; i++)
                {
                    var spend = awaken[i].Split('_');
                    if (vo.heroinfo.awaken_lv + 1 == int.Parse(spend[0]))
                    {
                        var spendValue = spend[1].Split(',');
                        for (int j = 0; j < spendValue.Length; j++)
                        {
                            var s = spendValue[j].Split(':');
                            var value = new AwakeBagValue();
                            value.bid = int.Parse(s[0]);
                            value.item_id = int.Parse(s[1]);
                            value.num = int.Parse(s[2]);
                            GlobalModel model = ModelManager.GetModel<GlobalModel>();
                            var bagvalue = model.GetAwakeEquipByID(value.item_id);
                            int num = 0;
                            int equip = 0;
                            if (bagvalue != null)
                            {
                                num = bagvalue.num;
                                equip = bagvalue.etid;
                            }
                            value.place = j + 1;
                            // The required amount parsed above is replaced by the held count, so a
                            // slot's num is what the player owns.
                            value.num = num;
                            value.etid = equip;
                            // Clearing first drops the previous slot state before the new value is
                            // set.
                            mMaterialRenders[j].SetData(null);
                            mMaterialRenders[j].Data = value;
                        }
                    }
                }
                //已經覺醒過的
                var equipNum = 0;
                // A nonzero awaken_equip field marks its slot as equipped; each field maps to a
                // fixed slot, 1 to 0 through 4 to 3.
                if (vo.heroinfo.awaken_equip.awaken_equip1 != 0)
                {
                    equipNum++;
                    var value = (AwakeBagValue)mMaterialRenders[0].Data;
                    value.equip = 0x01;
                    mMaterialRenders[0].SetData(value);
                }
                if (vo.heroinfo.awaken_equip.awaken_equip2 != 0)
                {
                    equipNum++;
                    var value = (AwakeBagValue)mMaterialRenders[1].Data;
                    value.equip = 0x01;
                    mMaterialRenders[1].SetData(value);
                }
                if (vo.heroinfo.awaken_equip.awaken_equip3 != 0)
                {
                    equipNum++;
                    var value = (AwakeBagValue)mMaterialRenders[2].Data;
                    value.equip = 0x01;
                    mMaterialRenders[2].SetData(value);
                }
                if (vo.heroinfo.awaken_equip.awaken_equip4 != 0)
                {
                    equipNum++;
                    var value = (AwakeBagValue)mMaterialRenders[3].Data;
                    value.equip = 0x01;
                    mMaterialRenders[3].SetData(value);
                }

                // Awakening is allowed only when all four slots are equipped; three of four keeps
                // the button disabled.
                if (equipNum == 4)
                {
                    mBtnAwake.isEnabled = true;
                }
                else
                {
                    mBtnAwake.isEnabled = false;
                }

                for (int i = 0; i < mAwakeSkillRenders.Count; i++)
                {
                    var skill = new AwakenSkillVO();
                    skill.place = i + 1;
                    // Each skill slot's open level is the first field of its add_awaken_skill
                    // pair, taken in slot order.
                    var awaken_skill = t_awaken.add_awaken_skill.Split('|');
                    var res = awaken_skill[i].Split(',');
                    skill.lvOpen = int.Parse(res[0]);
                    mAwakeSkillRenders[i].Data = skill;
                }
                // Skills the hero already has overwrite id, level and wash id on the matching
                // slots, keeping the open level just set.
                for (int i = 0; i < vo.heroinfo.awaken_skill.Count; i++)
                {
                    var skill = (AwakenSkillVO)mAwakeSkillRenders[i].Data;
                    skill.id = vo.heroinfo.awaken_skill[i].id;
                    skill.level = vo.heroinfo.awaken_skill[i].level;
                    skill.place = i + 1;
                    skill.wash = vo.heroinfo.awaken_wash_skill[i].id;
                    mAwakeSkillRenders[i].Data = skill;
                }
            }
        }
    }
}
