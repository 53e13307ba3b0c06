/*
 * Drives the tactics strengthening screen, which has a horizontal, center-snapping list of
 * combined tactics on top and, below, either an experience panel with a fragment list or a
 * gold-only panel. Start looks up widgets, loads both item lists and registers model observers.
 * When the centered body changes, OnCenterBody assigns its tactic to Data, and CommitData reads
 * Data to redraw the bonus text and the level and experience panel. Button handlers send activate
 * and strengthen requests to TacticsModel. Its ActiveSucceed, StrengthenSucceed and ComposeSucceed
 * notifications, plus GlobalModel's fragment updates, then refresh the view. mIsFirst makes the
 * first centering event jump to the active tactic instead of reading whichever body happened to be
 * centered.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TacticsStrengthenController : UIScriptBehaviour
{
    /// <summary>
    /// True until the first centering event is handled. OnCenterBody sets it back to true when the
    /// centered body has no tactic, and ScrollToActive does nothing while it is true.
    /// </summary>
    private bool mIsFirst = true;

    GameObject mCenter;

    UILabel mName;
    UILabel mType;
    UILabel mLevel1;
    UIButton mActive;
    UISprite mActiveIcon;
    UIScrollView mAttScrollView;
    UILabel mTacticsAttribute;

    UIScrollView mScrollView;
    UIListLayoutHorizontal mContent;

    GameObject mNothing;
    GameObject mFragment;
    UIButton mStrengthen;                       // 強化按鈕
    UIButton mGoldStrengthen1, mGoldStrengthen2;// 金幣強化
    UILabel mGoldStrengthenPrice1;               // 金幣強化
    UILabel mGoldStrengthenPrice2;               // 金幣強化
    UIToggle mGoldToggle;                       // 金幣強化切換

    UILabel mTitle;
    UILabel mLevel2;                            // 等級
    UILabel mExp;                               // 進度數值
    UIProgressBar mExpProgress;                 // 進度條

    UIListLayout mLayout;                       // 材料布局
    GameObject mNextTips;

    UITacticsAttributePopup mAttributePopup;    // 屬性菜單
    UITacticsUseFragmentPopup mUsePopup;        // 碎片菜單
    UITacticsListPopup mListPopup;              // 列表菜單

    GlobalModel mGlobalModel;
    TacticsModel mModel;

    /// <summary>
    /// Combined tactics shown in the body list, reloaded from the model by MoveToLast, which
    /// indexes into it.
    /// </summary>
    List<TacticsValue> mTactics;
    /// <summary>
    /// Fragments offered as strengthen materials. It is the DataProvider of mLayout;
    /// OnUpdateFragment and OnClickMaterial edit it in place with Add, Remove and UpdateItem, and
    /// OnComposeSucceed replaces it with a fresh collection from the model.
    /// </summary>
    ListCollection mTacFragments;

    protected override void Start()
    {
        GameObject panel1 = UnityHelper.GetObject(transform, "Top");
        GameObject panel2 = UnityHelper.GetObject(transform, "Bottom");
        GameObject panel3 = UnityHelper.GetObject(panel2, "Experience");

        mCenter = UnityHelper.GetObject(transform, "Center");

        mNothing = UnityHelper.GetObject(panel2, "Nothing");
        mFragment = UnityHelper.GetObject(panel2, "Fragment");

        // 面板大小不一樣，調整位置
        int dy = (int)Config.RealHeight - 910;
        // Screens taller than 910 units keep the full bottom panel and push the top panel down by
        // half the surplus: a real height of 1010 gives dy 100 and a 50-unit shift. Shorter
        // screens instead get a 250-high bottom background, with the experience block and fragment
        // list moved up and the fragment label hidden.
        if (dy > 0)
        {
            panel1.transform.localPosition -= new Vector3(0, dy / 2.0f, 0);
        }
        else
        {
            UISprite background = UnityHelper.GetSprite(transform, "Bottom/Background");
            UISprite backSprite = UnityHelper.GetSprite(background, "Sprite");

            UILabel label = UnityHelper.GetLabel(mFragment, "Label");
            UILabel label_nothing = UnityHelper.GetLabel(mNothing, "Label");

            background.height = 250;
            backSprite.transform.localPosition = new Vector3(0, 248, 0);
            panel3.transform.localPosition = new Vector3(0, 210, 0);
            mFragment.transform.localPosition = new Vector3(0, 125, 0);
            label.gameObject.SetActive(false);
            label_nothing.transform.localPosition = new Vector3(0, -20, 0);
        }

        mStrengthen = UnityHelper.GetButton(mFragment, "Confirm");
        mGoldStrengthen1 = UnityHelper.GetButton(mFragment, "GoldStrengthen");
        mGoldStrengthenPrice1 = UnityHelper.GetLabel(mGoldStrengthen1, "Price");
        mGoldToggle = UnityHelper.Get<UIToggle>(mFragment, "GoldToggle");

        mGoldStrengthen2 = UnityHelper.GetButton(mNothing, "GoldStrengthen");
        mGoldStrengthenPrice2 = UnityHelper.GetLabel(mGoldStrengthen2, "Price");

        mName = UnityHelper.GetLabel(panel1, "Attribute/Name");
        mType = UnityHelper.GetLabel(panel1, "Attribute/Type");
        mLevel1 = UnityHelper.GetLabel(panel1, "Attribute/Level");
        mAttScrollView = UnityHelper.Get<UIScrollView>(panel1, "Attribute/ScrollView");
        mTacticsAttribute = UnityHelper.GetLabel(mAttScrollView, "Label");

        mActive = UnityHelper.GetButton(panel1, "Body/Active");
        mActiveIcon = UnityHelper.GetSprite(panel1, "Body/ActiveIcon");

        mTitle = UnityHelper.GetLabel(panel2, "Background/Sprite/Label");
        mLevel2 = UnityHelper.GetLabel(panel3, "Level/Label");
        mExp = UnityHelper.GetLabel(panel3, "ProgressBar/Label");
        mExpProgress = UnityHelper.Get<UIProgressBar>(panel3, "ProgressBar");

        mLayout = UnityHelper.Get<UIListLayout>(mFragment, "ScrollView/Layout");
        // Both list layouts instantiate item prefabs loaded from the Tactics module, and clicks on
        // material items come back through OnClickMaterial.
        mLayout.ItemRenderer = AssetManager.LoadAtModule("TacticsMaterialRender", "Tactics");
        mLayout.EventHandler = OnClickMaterial;

        mNextTips = UnityHelper.GetObject(mFragment, "Label");
        
        mScrollView = UnityHelper.Get<UIScrollView>(panel1, "Body/ScrollView");
        mContent = UnityHelper.Get<UIListLayoutHorizontal>(panel1, "Body/ScrollView/Content");
        mContent.ItemRenderer = AssetManager.LoadAtModule("TacticsBodyRender", "Tactics");

        // Centering a body is how the shown tactic changes, so OnCenterBody is the main path for
        // switching Data.
        UICenterOnChild center = mContent.GetComponent<UICenterOnChild>();
        center.onCenter = OnCenterBody;

        UIButton mOpenInfo = UnityHelper.GetButton(panel1, "Attribute/Open");
        EventDelegate.Add(mOpenInfo.onClick, OnOpenAttribute);

        // This is the same button as mStrengthen, since both are found by the "Confirm" path under
        // mFragment.
        UIButton confirm = UnityHelper.GetButton(mFragment, "Confirm");
        
        EventDelegate.Add(mActive.onClick, OnClickActive);
        EventDelegate.Add(confirm.onClick, OnClickConfirmStrengthen);
        EventDelegate.Add(mGoldToggle.onChange, OnClickGoldToggle);
        EventDelegate.Add(mGoldStrengthen1.onClick, OnClickGoldStrengthen);
        EventDelegate.Add(mGoldStrengthen2.onClick, OnClickGoldStrengthen);

        // Every observer registered here is removed in OnDestroy. A new one must be removed there
        // too, or the model keeps calling into a destroyed screen.
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mGlobalModel.AddObserver("UpdateTacticsFragment", OnUpdateFragment);

        mModel = ModelManager.GetModel<TacticsModel>();
        mModel.AddObserver("ActiveSucceed", OnActiveSucceed);
        mModel.AddObserver("StrengthenSucceed", OnStrengthenSucceed);
        mModel.AddObserver("ComposeSucceed", OnComposeSucceed);

        // The body list gets a new ListCollection around mTactics, while the fragment list uses
        // the model's collection directly.
        mTactics = mModel.GetAllCombineTactics();
        mTacFragments = mModel.GetAllFragments();
        mLayout.DataProvider = mTacFragments;
        mContent.DataProvider = new ListCollection(mTactics);

        base.Start();
    }


    protected override void CommitData()
    {
        // The screen redraws only when Data holds a TacticsValue; any other value leaves it as it
        // was.
        TacticsValue tactics = mData as TacticsValue;
        if (tactics != null)
        {
            UpdateAttribute();
            Updatelevel();
        }
    }

    void OnDestroy()
    {
        // The null checks cover a destroy before Start ran, when neither model was fetched, and
        // they make a repeated call do nothing.
        if (mGlobalModel != null)
        {
            mGlobalModel.RemoveObserver("UpdateTacticsFragment", OnUpdateFragment);
            mGlobalModel = null;
        }
        if (mModel != null)
        {
            mModel.RemoveObserver("ActiveSucceed", OnActiveSucceed);
            mModel.RemoveObserver("StrengthenSucceed", OnStrengthenSucceed);
            mModel.RemoveObserver("ComposeSucceed", OnComposeSucceed);
            mModel = null;
        }
    }


    // 更新
    void UpdateAttribute()
    {
        TacticsValue tactics = mData as TacticsValue;

        // Returns without touching any widget when the tactic's fid has no formation config.
        XmlFormation formation = XmlModel.Get<XmlFormation>(tactics.fid);
        if (formation == null)
        {
            return;
        }

        mName.text = formation.name;
        mName.color = ColorConfig.GetColor(formation.quality);
        mType.text = formation.formation_type;
        mLevel1.text = "+" + tactics.level;

        string str = string.Empty;
        // formation_att holds comma-separated "level:bonusId" entries. With "3:101,5:102" and
        // level 4, the first bonus line is yellow (reached) and the second grey. Entries without a
        // colon or with an unknown bonus id are skipped, and a non-numeric level part makes
        // int.Parse throw.
        string[] formgroup = formation.formation_att.Split(',');
        for (int i = 0; i < formgroup.Length; i++)
        {
            string[] attgroup = formgroup[i].Split(':');
            if (attgroup.Length < 2)
            {
                continue;
            }

            XmlFormationAdd xmlFormationAdd = XmlModel.Get<XmlFormationAdd>(attgroup[1]);
            if (xmlFormationAdd == null)
            {
                continue;
            }
            // The newline goes only between lines, so the text never starts with one even when
            // earlier entries were skipped.
            if (str != string.Empty)
            {
                str += "\n";
            }

            string mColor = "[aaaaaa]";
            if (tactics.level >= int.Parse(attgroup[0]))
            {
                mColor = "[ffff00]";
            }

            str += ColorConfig.FormatText("(" + attgroup[0] + "級) " + xmlFormationAdd.info, mColor);
        }
        mTacticsAttribute.text = str;
        // The scroll view is reset first so the spring below starts from the top. From level 4 on
        // it springs to y = level*18 - 134; for example, level 5 gives -44.
        mAttScrollView.ResetPosition();
        
        if (tactics.level > 3)
        {
            SpringPanel.Begin(mAttScrollView.gameObject, new Vector3(0, tactics.level * 18 - 36 - 98, 0), 10);
        }

        // 適用按鈕
        mActive.gameObject.SetActive(tactics.is_on == 0); mActiveIcon.gameObject.SetActive(tactics.is_on == 1);


        // Places the level label at half the name width plus 3 units, so it follows the name's
        // current text width.
        Vector3 dPos = mLevel1.transform.localPosition;
        dPos.x = mName.width / 2f + 3f;
        mLevel1.transform.localPosition = dPos;
    }

    void Updatelevel()
    {
        TacticsValue tactics = mData as TacticsValue;

        XmlFormation formation = XmlModel.Get<XmlFormation>(tactics.fid);
        if (formation == null)
        {
            return;
        }

        mLevel2.text = tactics.level.ToString();
        mNextTips.SetActive(tactics.fid != 3007);

        // At max level the bar reads Max and is full, and both gold prices read 0.
        if (tactics.level >= formation.max_level)
        {
            mExp.text = "Max";
            mExpProgress.value = 1;

            mGoldStrengthenPrice1.text = "0";
            mGoldStrengthenPrice2.text = "0";

            // 容錯處理策略，如果陣法已經滿級，檢查是否有是可以啟用的陣法
            List<XmlFormation> formations = XmlModel.GetAll<XmlFormation>();
            // Looks for the formation whose open_limit equals this one's id. If that tactic is
            // missing from GlobalModel or already combined, the search stops with find false and
            // the normal absorption panel is shown. If it exists uncombined, the title switches
            // and both bottom panels are hidden.
            bool find = false;
            for (int i = 0; i < formations.Count; i++)
            {
                if (formations[i].open_limit == formation.id)
                {
                    TacticsValue tactics1 = mGlobalModel.GetTacticsByID(formations[i].id);
                    if (tactics1 == null || tactics1.combine != 0)
                    {
                        break;
                    }

                    TacticsFragmentValue fragment = new TacticsFragmentValue();
                    fragment.item_id = formations[i].fragment_id;
                    fragment.compose_id = formations[i].id;

                    mTitle.text = "陣法啟用";

                    mNothing.SetActive(false);
                    mFragment.SetActive(false);

                    TacticsFragmentValue currentFragment = mGlobalModel.GetTacticsFragmentByID(formations[i].fragment_id);
                    int num = currentFragment != null ? currentFragment.num : 0;
                    string color = (num >= formations[i].fragment_nums) ? "[00ff00]" : "[ff0000]";

                    find = true;
                    break;
                }
            }

            if (find == false)
            {
                mTitle.text = "經驗吸收";
                mNothing.SetActive(mTacFragments.Count == 0);
                mFragment.SetActive(mTacFragments.Count > 0);
            }
        }
        else
        {
            mTitle.text = "經驗吸收";
            // lv is indexed by level - 1, so level 1 reads lv[0] as the experience needed to level
            // up.
            XmlHeroLevelUp xmlHeroLevelUp = XmlModel.Get<XmlHeroLevelUp>(formation.levelup_exp);
            int lvNeedExp = xmlHeroLevelUp.lv[tactics.level - 1];
            // The price rounds the missing experience up to blocks of 30 and charges 5 per block.
            // Needing 100 with 45 earned leaves 55, ceil(55/30) = 2, so the price is 10.
            int goldNeed = Mathf.CeilToInt(((lvNeedExp - tactics.exp) / 30f)) * 5;

            mExp.text = tactics.exp + "/" + lvNeedExp;
            mExpProgress.value = tactics.exp / (float)lvNeedExp;

            mGoldStrengthenPrice1.text = goldNeed.ToString();
            mGoldStrengthenPrice2.text = goldNeed.ToString();

            // The fragment panel shows when any fragment is listed, otherwise the gold-only panel.
            mNothing.SetActive(mTacFragments.Count == 0);
            mFragment.SetActive(mTacFragments.Count > 0);
        }
    }

    // 計算碎片所需數量
    int CalculateNeedFragment(TacticsFragmentValue frag)
    {
        // Returns 999 when either config is missing and 0 at max level. Otherwise it returns how
        // many of this fragment are needed to reach max level.
        TacticsValue tactics = mData as TacticsValue;

        XmlFormation formation = XmlModel.Get<XmlFormation>(tactics.fid);
        XmlFormationFragment fragment = XmlModel.Get<XmlFormationFragment>(frag.item_id);
        if (formation == null || fragment == null)
        {
            return 999;
        }

        if (tactics.level >= formation.max_level)
        {
            return 0;
        }

        XmlHeroLevelUp xml = XmlModel.Get<XmlHeroLevelUp>(formation.levelup_exp);
        // Starts from minus the current experience, then adds lv[level-1] through lv[max_level-2].
        // With level 2, max 4, lv[1] = 100, lv[2] = 200 and 30 earned, needExp is 270.
        int needExp = -tactics.exp;
        for (int i = tactics.level; i < formation.max_level; i++)
        {
            needExp += xml.lv[i - 1];
        }

        // Rounded up so a partial last fragment still counts: 270 with a formation_exp of 50 gives
        // 6.
        int needNum = (int)Mathf.Ceil((float)needExp / fragment.formation_exp);
        return needNum;
    }

    // 滾動到最新的陣法
    void MoveToLast()
    {
        // Reloads the combined tactics and rebuilds the body list before scrolling, so tactics
        // added since Start are included. An empty list stops here after the rebuild.
        mTactics = mModel.GetAllCombineTactics();
        mContent.DataProvider = new ListCollection(mTactics);
        if (mTactics == null || mTactics.Count <= 0)
        {
            return;
        }

        // Picks the first tactic with is_on == 1, falling back to index 0 when none is on.
        int idx = 0;
        for (int i = 0; i < mTactics.Count; i++)
        {
            if (mTactics[i].is_on == 1)
            {
                idx = i;
                break;
            }
        }

        // -318 * idx - 318 / 2
        if (idx >= 0)
        {
            Vector3 pos = mScrollView.transform.localPosition;
            // The target x is -318*idx - 159; for example, idx 2 gives -795. Data is set to the
            // same tactic before the spring starts.
            pos.x = -318 * idx - 159;
            Data = mTactics[idx];
            SpringPanel.Begin(mScrollView.gameObject, pos, 10);
        }
    }

    // 滾動中心處理
    void OnInitBody(GameObject go, int wrapIndex, int realIndex)
    {
        if (mTactics.Count == 0)
        {
            return;
        }

        int index = realIndex % mTactics.Count;
        if (index < 0)
        {
            index += mTactics.Count;
        }

        UITacticsBodyRender box = go.GetComponent<UITacticsBodyRender>();
        box.Data = mTactics[index];
    }

    // 點擊物品需求
    void OnClickNeedFrag(string type, object data)
    {
        DirectPopup.Show(data);
    }

    // 滾動中心
    void OnCenterBody(GameObject go)
    {
        // The first centering ignores the centered body and jumps to the active tactic through
        // MoveToLast.
        if (mIsFirst)
        {
            mIsFirst = false;
            MoveToLast();
            return;
        }

        UITacticsBodyRender body = go.GetComponent<UITacticsBodyRender>();
        TacticsValue cur = body.Data as TacticsValue;
        // A centered body without a tactic sets mIsFirst again, so the next centering runs
        // MoveToLast again.
        if (cur == null)
        {
            mIsFirst = true;
            return;
        }

        // check1 and check2 catch a stale activation display, where the icon state disagrees with
        // the tactic's is_on, as after a successful activation. Data is then reassigned, and it is
        // also reassigned whenever the centered tactic is a different object.
        bool check1 = mActiveIcon.gameObject.activeSelf && cur.is_on == 0;
        bool check2 = !mActiveIcon.gameObject.activeSelf && cur.is_on == 1;

        if (!(mData == body.Data) || check1 || check2)
        {
            Data = body.Data;
        }
    }

    // 打開屬性
    void OnOpenAttribute()
    {
        AudioManager.PlayButtonSound();

        // The popup is instantiated under mCenter on first use and reused afterwards; it
        // deactivates itself when closed.
        if (mAttributePopup == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("TacticsAttributePopup", "Tactics");
            GameObject go = NGUITools.AddChild(mCenter, prefab);
            mAttributePopup = go.GetComponent<UITacticsAttributePopup>();
        }


        mAttributePopup.Data = mData;
        mAttributePopup.gameObject.SetActive(true);
    }

    // 啟用
    void OnClickActive()
    {
        AudioManager.GetInstance().PlaySound("start_fight");
        // Sends activation for the tactic in Data. The screen refreshes when the model notifies
        // ActiveSucceed.
        TacticsValue tactics = mData as TacticsValue;
        if (tactics != null)
        {
            mModel.DoActive(tactics.tid);
        }
    }

    // 點擊強化
    void OnClickConfirmStrengthen()
    {
        // Requires the fragment currently selected in the model. Without one, a prompt shows and
        // nothing else happens.
        TacticsFragmentValue fragment = mModel.GetSelectFragment();
        if (fragment == null)
        {
            LabelAlert.Show("請選擇一個陣法碎片!", null);
            return;
        }

        if (mUsePopup == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("TacticsUseFragmentPopup", "Tactics");
            GameObject go = NGUITools.AddChild(mCenter, prefab);
            mUsePopup = go.GetComponent<UITacticsUseFragmentPopup>();
            mUsePopup.onTrigger = OnUseFragment;
        }

        // Need is the count from CalculateNeedFragment for the chosen fragment, and the popup's
        // onTrigger calls OnUseFragment.
        mUsePopup.Need = CalculateNeedFragment(fragment);
        mUsePopup.Data = fragment;
        mUsePopup.gameObject.SetActive(true);
    }

    // 金幣強化
    void OnClickGoldToggle()
    {
        // The gold button and the normal confirm button are never shown together; which one
        // appears follows the toggle's value.
        if (mGoldToggle.value)
        {
            mGoldStrengthen1.gameObject.SetActive(true);
            mStrengthen.gameObject.SetActive(false);
        }
        else
        {
            mGoldStrengthen1.gameObject.SetActive(false);
            mStrengthen.gameObject.SetActive(true);
        }
    }

    // 金幣強化
    void OnClickGoldStrengthen()
    {
        AudioManager.GetInstance().PlaySound("cupplay_open");
        TacticsValue tactics = mData as TacticsValue;
        // Passes 0 for both the fragment id and the count, unlike OnUseFragment, which passes the
        // chosen fragment's etid and number.
        mModel.DoStrengthenOnce(tactics.tid, 0, 0);
    }

    // 使用碎片
    void OnUseFragment(string type, object data)
    {
        AudioManager.GetInstance().PlaySound("cupplay_open");
        // data is unboxed as int and passed on as the count. The fragment is read back from the
        // popup's own Data.
        int num = (int) data;
        TacticsValue tactics = mData as TacticsValue;
        TacticsFragmentValue fragment = mUsePopup.Data as TacticsFragmentValue;
        if (tactics == null || fragment == null)
        {
            return;
        }

        mModel.DoStrengthenOnce(tactics.tid, fragment.etid, num);
    }

    // 得到新碎片
    void OnUpdateFragment(object data)
    {
        // Does nothing until Start has loaded the fragment list.
        if (mTacFragments == null)
        {
            return;
        }

        TacticsFragmentValue newFragment = 
            data as TacticsFragmentValue;
        TacticsFragmentValue currentFragment = 
            mModel.GetFragmentByTID(newFragment.etid);

        // A known fragment whose count fell to 0 leaves the list; if it was selected, selection
        // first moves to the list's first item. An unknown fragment is added, and it is selected
        // when the list was empty. Any other change redraws the existing item.
        if (currentFragment != null && currentFragment.num == 0)
        {
            if (currentFragment.selected && mTacFragments.Count > 0)
            {
                TacticsFragmentValue selected = mTacFragments[0] as TacticsFragmentValue;
                selected.selected = true;
                mTacFragments.UpdateItem(selected);
            }

            mTacFragments.Remove(currentFragment);
        } 
        else if (currentFragment == null)
        {
            if (mTacFragments.Count == 0)
            {
                newFragment.selected = true;
            }
            mTacFragments.Add(newFragment);
        }
        else
        {
            mTacFragments.UpdateItem(currentFragment);
        }
    }

    // 啟用成功
    void OnActiveSucceed(object data)
    {
        // Refreshes immediately only while this screen's object is active.
        if (gameObject.activeSelf)
        {
            InvalidNow();
    }
    }

    // 強化成功
    void OnStrengthenSucceed(object data)
    {
        // ret carries optional "exp" and "level" gains, and each one pops a label only when
        // present and above 0.
        ASObject ret = data as ASObject;

        // 顯示獲得經驗
        if (ret.ContainsKey("exp") && (int)ret["exp"] > 0)
        {
            LabelPopup.Show("獲得經驗+" + ret["exp"].ToString(), mCenter.transform, false);
        }

        // 顯示提升等級
        if (ret.ContainsKey("level") && (int)ret["level"] > 0)
        {
            LabelPopup.Show("陣法等級+" + ret["level"].ToString(), mCenter.transform, false);
        }

        // 播放強化特效
        UIAnimation animator = EffectManager.Show("DaoHengFood", 
            string.Empty, mCenter.transform);
        // The effect is a non-looping animation under mCenter that is destroyed when it finishes.
        animator.transform.localPosition = new Vector3(0, -74, 0);
        animator.destroyOnFinish = true;
        animator.loop = false;
        animator.depth = 10;
        animator.width = 320;
        animator.height = 250;
        animator.framerate = 8;
        animator.Play();

        // 刷新數據
        InvalidNow();
    }

    // 得到新的陣法
    void OnComposeSucceed(object data)
    {
        // Appends the new tactic to the body list's collection. It then reloads fragments from the
        // model and redraws the level panel.
        ListCollection cols = mContent.DataProvider;
        cols.Add(data);

        mTacFragments = mModel.GetAllFragments();
        mLayout.DataProvider = mTacFragments;
        Updatelevel();
    }

    // 點擊材料
    void OnClickMaterial(string type, object data)
    {
        TacticsFragmentValue select = mModel.GetSelectFragment();
        TacticsFragmentValue cur = data as TacticsFragmentValue;

        // Clicking the fragment that is already selected changes nothing. Otherwise the old
        // selection is cleared, the clicked fragment is selected, and UpdateItem redraws both.
        if (select == cur)
        {
            return;
        }

        if (select != null)
        {
            select.selected = false;
            mTacFragments.UpdateItem(select);
        }

        cur.selected = true;
        mTacFragments.UpdateItem(cur);
    }

    #region Public

    public void ScrollToActive()
    {
        // Does nothing until the first centering event has run MoveToLast.
        if (mIsFirst)
        {
            return;
        }
        
        MoveToLast();
    }

    #endregion
}
