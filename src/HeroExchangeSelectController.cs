/*
 * Opens a single selection popup listing heroes that can be put into the exchange and hands the
 * chosen HeroValue items back through a delegate. Show creates the instance once and stores the
 * callback, tab index and a copy of the preselected items; Start, which runs once, lays the window
 * out by screen height and selects the tab, which makes OnHero build the list. Ticks in the list
 * arrive through OnListTrigger at ChangeHero, which keeps mSelectItems and the counter mNum in
 * step with the rows. OK filters the selection, calls the delegate and closes; closing clears the
 * selection and frees the instance slot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 置換進入欄位選擇
/// </summary>
public class HeroExchangeSelectController : Controller {
    private static HeroExchangeSelectController mInstance = null;
    public delegate void EventHandler(ArrayList items);

    private UIToggle mTabHero;

    private UIPanel mPnlList;
    private UIListContent mListContent;
    private ListCollection mListCollection;

    private UILabel mLblDesc;
    private UILabel mLblNum;
    private UIButton mBtnOK;

    private GlobalModel mGlobalModel;

    private UIButton mBtnClose;
    private EventHandler Handler;

    private int mIndex;             // 紀錄tab index

    private int mMajorType;
    private ArrayList mSelectItems;    // 紀錄已被選過的值
    /// <summary>
    /// Count of selected heroes shown by SetLblNum; ChangeHero refuses new picks once it reaches 5.
    /// </summary>
    private int mNum;

    /// <summary>
    /// The mIndex read at the end of Start was stored by Show before Start first ran.
    /// </summary>
    protected override void Start() {
        base.Start();
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        UITexture bg = UnityHelper.Get<UITexture>(transform, "Background");
        bg.transform.localPosition = Vector3.zero;

        // 上方框框
        Transform border = UnityHelper.Get<Transform>(transform, "Border");
        // Keeps the tab strip 145 units below the top edge whatever the screen height.
        border.localPosition = new Vector3(0f, Config.RealHeight / 2 - 145, 0f);
        UIGrid tab = UnityHelper.Get<UIGrid>(border, "Tab");
        mTabHero = ToggleTabController.Show(tab.transform, "英雄", 2, 156, 66);
        EventDelegate.Add(mTabHero.onChange, OnHero);
        tab.repositionNow = true;

        mPnlList = UnityHelper.Get<UIPanel>(transform, "ListPanel");
        Vector4 range = mPnlList.baseClipRegion;
        // Clip height is screen height minus 225, centered at -height/2 so the region hangs below
        // the panel origin; the panel is then raised by that half-height less 42. With RealHeight
        // 1136, the region is 911 high and the panel sits at y 413.5.
        range.w = Config.RealHeight - 225;
        range.y = -range.w / 2;
        mPnlList.baseClipRegion = range;
        mPnlList.transform.localPosition = new Vector3(0, -range.y - 42, 0);

        mListContent = mPnlList.GetComponentInChildren<UIListContent>();
        mListContent.eventHandler = new TypeEventHandler(OnListTrigger);
        mListContent.itemSize = 158;

        Transform b = UnityHelper.Get<Transform>(transform, "Bottom/Bottom");
        // Anchors the bottom bar to the bottom edge of the screen.
        b.localPosition = new Vector3(0, -Config.RealHeight / 2, 0);

        mLblDesc = UnityHelper.GetLabel(b, "LabelDesc");
        mLblNum = UnityHelper.GetLabel(b, "LabelNum");

        mBtnOK = UnityHelper.GetButton(b, "BtnOK");
        EventDelegate.Add(mBtnOK.onClick, OnClickOK);

        mBtnClose = UnityHelper.GetButton(b, "BtnClose");
        EventDelegate.Add(mBtnClose.onClick, OnClickClose);


        // 開啟指定選項頁面
        SetTab(mIndex);
    }

    /// <summary>
    /// 取消
    /// </summary>
    private void OnClickClose() {
        AudioManager.PlayButtonSound();
        Clear();
        // Cleared so the next Show loads a fresh window instead of reusing this closed one.
        mInstance = null;
        PopupManager.RemovePopup(gameObject, true);
    }

    /// <summary>
    /// 確定
    /// </summary>
    private void OnClickOK() {
        AudioManager.PlayButtonSound();
        ArrayList tmpSelectItems = new ArrayList();
        for (int i = 0; i < mSelectItems.Count; i++) {
            // Only HeroValue entries under major type 7 are passed on; with none the popup stays
            // open and asks for a hero.
            if (mMajorType == 7 && mSelectItems[i] is HeroValue) {
                tmpSelectItems.Add(mSelectItems[i]);
            }
        }
        if (tmpSelectItems.Count > 0) {
            Handler(tmpSelectItems);
            OnClickClose();

        } else {
            LabelAlert.Show("請選擇一個英雄");
        }
    }

    private void OnListTrigger(string type, object data) {
        if (type == "Change" && mMajorType == 7) {
            ChangeHero(data as HeroCheckValue);
        }
    }

    private void OnHero() {
        if (mTabHero.value) {
            mNum = 0;
            ListCollection dataProvider = new ListCollection();
            List<HeroCheckValue> listCheck = new List<HeroCheckValue>();
            List<HeroValue> listHero = mGlobalModel.Heroes;
            foreach (HeroValue v in listHero) {
                XmlHero xml = XmlModel.Get<XmlHero>(v.hero_id);
                // Eligible heroes have relive level 0, level 1, is_on equal to 8 and table
                // aptitude 12 or 13.
                if (v.relive_level == 0 && v.is_on == 8 &&
                    v.hero_level == 1 && (xml.qualifications == 12 || xml.qualifications == 13)) {
                    HeroCheckValue check = new HeroCheckValue();
                    check.hero = v;
                    check.isSelected = false;
                    listCheck.Add(check);
                }
            }
            for (int i = 0; i < listCheck.Count; i++) {
                HeroCheckValue check = listCheck[i];
                // Rows whose htid matches a preselected HeroValue start ticked and add to mNum.
                for (int j = 0; j < mSelectItems.Count; j++) {
                    if (mSelectItems[j] is HeroValue) {
                        HeroValue v = (HeroValue)mSelectItems[j];
                        if (v.htid == check.hero.htid) {
                            check.isSelected = true;
                            listCheck[i] = check;
                            mNum++;
                        }
                    }
                }
            }

            listCheck.Sort(DragonHeroValueComparer.Instance); // 排序
            foreach (HeroCheckValue value in listCheck) {
                dataProvider.Add(value);
            }

            GameObject renderer = AssetManager.LoadAtModule("HeroExchangeSelectItemRenderer", "HeroExchange");
            SetData(dataProvider, renderer, 7);

            mLblDesc.text = "已選擇英雄";
            SetLblNum();
        }
    }

    private void ChangeHero(HeroCheckValue value) {
        if (value.isSelected) {
            // Ticking a new hero clears every earlier choice and every row's tick, leaving only
            // this hero selected and mNum at 1; rows are pushed back with UpdateItem so the
            // renderers redraw.
            if (mSelectItems.IndexOf(value.hero) == -1) {
                if (mNum < 5) {
                    mSelectItems.Clear();

                    mNum = 0;
                    for (int i = 0; i < mListContent.DataProvider.Count; i++) {
                        HeroCheckValue hcv = (HeroCheckValue)mListContent.DataProvider[i];
                        hcv.isSelected = false;
                        if (value.hero.htid == hcv.hero.htid) {
                            hcv.isSelected = true;
                        }
                        mListContent.DataProvider.UpdateItem(hcv);
                    }

                    mSelectItems.Add(value.hero);
                    mNum++;
                } else {
                    // At the limit the tick is reverted, the alert shows the current count, and
                    // the row with this hero is redrawn unticked.
                    value.isSelected = false;
                    SetPopup(mNum);

                    for (int i = 0; i < mListContent.DataProvider.Count; i++) {
                        HeroCheckValue hcv = (HeroCheckValue)mListContent.DataProvider[i];
                        if (value.hero.htid == hcv.hero.htid) {
                            mListContent.DataProvider.UpdateItem(value);
                        }
                    }
                }
            }
        } else if (mSelectItems.IndexOf(value.hero) != -1) {
            // Drops a hero that was unticked but is still listed in mSelectItems.
            mSelectItems.Remove(value.hero);
            mNum--;
        }
        SetLblNum();
    }

    private void SetPopup(int value) {
        LabelAlert.Show("最多選擇" + value + "個");
    }

    private void SetData(ListCollection dataProvider, GameObject renderer, int majorType) {
        mMajorType = majorType;
        mListContent.ItemRenderer = renderer;
        mListContent.DataProvider = dataProvider;
        mListContent.InvalidAnimateNow(1);
    }

    private void Clear() {
        mNum = 0;
        mSelectItems.Clear();
    }

    private void SetLblNum() {
        int total = 0;
        // Label reads mNum over 1, e.g. 1/1 after a pick.
        total = 1;
        mLblNum.text = mNum + "/" + total;
    }
    

    /// <summary>
    /// items is copied, so selection changes leave the caller's list as it was.
    /// </summary>
    public static void Show(int value = 7, EventHandler handler = null, ArrayList items = null) {
        if (mInstance == null) {
            GameObject go = AssetManager.LoadAtModule("HeroExchangeSelect", "HeroExchange");
            GameObject window = Instantiate(go) as GameObject;
            mInstance = window.GetComponent<HeroExchangeSelectController>();
            PopupManager.AddPopup(mInstance.gameObject);
        }
        // On an existing instance only these three are replaced; Start does not run again, so the
        // tab is not reselected.
        mInstance.Handler = handler;
        mInstance.mIndex = value;
        if (items == null) {
            mInstance.mSelectItems = new ArrayList();
        } else {
            mInstance.mSelectItems = new ArrayList(items);
        }
    }

    /// <summary>
    /// 選擇指定分頁
    /// </summary>
    /// <param name="value"></param>
    private void SetTab(int value) {
        // Clearing first makes a value of 7 a change from false to true, which raises onChange and
        // runs OnHero.
        mTabHero.value = false;
        if (value == 7) {
            mTabHero.value = true;
        }
    }

}
