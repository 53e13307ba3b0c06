/*
 * Shows a popup listing the heroes of one quality from the hero exchange table, one item each, and
 * opens item details when an entry is clicked. Show creates the single instance on first use, then
 * stores the quality and calls InvalidNow, after which CommitData rebuilds the list from the table
 * rows loaded in Start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class HeroExchangeListPopup : UIAutoCommitBehaviour {

    /// <summary>
    /// Single open popup; set by Show and reused on later calls rather than loading the prefab
    /// again.
    /// </summary>
    private static HeroExchangeListPopup mInstance = null;
    private int mQualifications;
    private List<XmlHeroExchange> mXmls;

    private UIListLayoutTiled mListContent;
    private ListCollection mListCollection;

    protected override void Start() {
        UnityHelper.GetLabel(transform, "Background/Title").text = "可置換列表";

        mListContent = UnityHelper.Get<UIListLayoutTiled>(transform, "ScrollView/ListContent");
        mListContent.ItemRenderer = AssetManager.LoadAtControls("GoodsItemRenderer");
        mListContent.EventHandler = new TypeEventHandler(Handler);

        EventDelegate.Add(UnityHelper.GetButton(transform, "Background/Close").onClick, new EventDelegate.Callback(OnClickClose));

        // Loaded before base.Start because CommitData iterates these rows.
        mXmls = XmlModel.GetAll<XmlHeroExchange>();
        base.Start();
    }

    private void OnClickClose() {
        PopupManager.RemovePopup(gameObject, true);
    }

    protected override void CommitData() {
        if (mListCollection == null) {
            mListCollection = new ListCollection();
        }

        // 只顯示對應品質的英雄
        mListCollection.Clear();
        // Only rows whose quality equals the value given to Show are kept; each becomes a
        // HeroValue with num 1, so quality 3 with two matching rows yields two items.
        for (int i = 0; i < mXmls.Count; i++) {
            if (mXmls[i].quality == mQualifications) {
                HeroValue heroValue = new HeroValue();
                heroValue.hero_id = mXmls[i].hero_id;
                heroValue.num = 1;
                mListCollection.Add(heroValue);
            }
        }

        mListContent.DataProvider = mListCollection;

        base.CommitData();
    }

    private void Handler(string name, object data) {
        if (name == "clickGoodsItem" && data != null) {
            UIGoodsItemRenderer.ShowItem(data);
        }
    }

    public static void Show(int qualifications, Transform parent = null) {
        if (mInstance == null) {
            GameObject go = AssetManager.LoadAtModule("HeroExchangeListPopup", "HeroExchange");
            GameObject window = Instantiate(go) as GameObject;
            PopupManager.AddPopup(window, true, false, parent);

            mInstance = window.GetComponent<HeroExchangeListPopup>();
        }

        mInstance.mQualifications = qualifications;
        mInstance.InvalidNow();
    }

}
