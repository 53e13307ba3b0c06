/*
 * Shows one hero's GenuineValue entries grouped into suits, with one toggle per suit; the checked
 * suit's full piece list feeds the upper tiled list and both suit-attribute renderers below. Show
 * keeps a single shared instance, stores the hero's list in mList and calls InvalidNow. CommitData
 * then groups mList by suit through GetGenuineSuits, names each visible toggle after its suit id
 * and hands off to OnChangeToggle. OnChangeToggle reads the suit id back from the checked toggle's
 * name, so the names must be set before it runs, which mIsInit enforces. Start must finish first,
 * since it finds the toggles, renderers and collections these steps use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WPFramework;

/// <summary>
/// 真氣大師介面
/// </summary>
public class FormationGenuineMasterPopup : UIAutoCommitBehaviour
{
    #region 成員變數
    /// <summary>
    /// Set by the first Show and reused by later calls, so a second Show only replaces mList on the
    /// popup already open.
    /// </summary>
    private static FormationGenuineMasterPopup mInstance = null; // pattern is singleton

    // game objects

    private GameObject mGoTop;
    private GameObject mGoBottom;

    /// <summary>
    /// UIListLayoutTiled
    /// </summary>
    private UIListLayoutTiled mListContent;

    /// <summary>
    /// ListCollection
    /// </summary>
    private ListCollection mListCollection;

    /// <summary>
    /// UIToggle
    /// </summary>
    private UIToggle[] mToggles;

    /// <summary>
    /// Labels found under the same Toggles node; CommitData writes each suit name into mLblsToggle
    /// at the same index as the toggle it names.
    /// </summary>
    private UILabel[] mLblsToggle;

    /// <summary>
    /// 真氣套裝 key:suit_id  value:套裝下的真氣
    /// </summary>
    private Dictionary<int, Dictionary<int, GenuineValue>> mDictGenuineSuits;

    /// <summary>
    /// 武將身上的真氣列表
    /// </summary>
    private List<GenuineValue> mList;

    /// <summary>
    /// UIHeroGenuineSuitAttributeItemRenderer
    /// </summary>
    private UIHeroGenuineSuitAttributeItemRenderer mNowSuitRender;

    /// <summary>
    /// UIHeroGenuineSuitAttributeItemRenderer
    /// </summary>
    private UIHeroGenuineSuitAttributeItemRenderer mNewSuitRender;

    /// <summary>
    /// 初始化
    /// </summary>
    private bool mIsInit;
    #endregion

    #region MonoBehaviour
    /// <summary>
    /// Start is called once
    /// </summary>
    protected override void Start()
    {
        mGoTop = UnityHelper.GetObject(this.transform, "Top");
        mGoBottom = UnityHelper.GetObject(this.transform, "Bottom");
        UnityHelper.GetLabel(this.transform, "Background/Title").text = "真氣大師";

        //【上半部分】
        mListContent = UnityHelper.Get<UIListLayoutTiled>(mGoTop, "ScrollView/ListContent");
        mListContent.ItemRenderer = AssetManager.LoadAtModule("HeroGenuineSuitItemRender", "Formation");

        mToggles = UnityHelper.GetObject(mGoTop, "Toggles").GetComponentsInChildren<UIToggle>();
        mLblsToggle = UnityHelper.GetObject(mGoTop, "Toggles").GetComponentsInChildren<UILabel>();
        // Every toggle starts hidden and reports its changes to OnChangeToggle; CommitData reveals
        // only as many toggles as there are suits.
        for (int i = 0; i < mToggles.Length; i++)
        {
            EventDelegate.Add(mToggles[i].onChange, OnChangeToggle);
            mToggles[i].gameObject.SetActive(false);
        }

        //【下半部分】
        mNowSuitRender = UnityHelper.Get<UIHeroGenuineSuitAttributeItemRenderer>(mGoBottom, "NowSuitRender");
        mNewSuitRender = UnityHelper.Get<UIHeroGenuineSuitAttributeItemRenderer>(mGoBottom, "NewSuitRender");

        //【关闭按钮】
        EventDelegate.Add(UnityHelper.GetButton(this.transform, "Background/Close").onClick, OnClickClose);

        // Both objects are reused across commits: GetGenuineSuits clears the dictionary and
        // OnChangeToggle clears the collection before refilling it.
        mDictGenuineSuits = new Dictionary<int, Dictionary<int, GenuineValue>>();
        mListCollection = new ListCollection();

        base.Start();
    }

    /// <summary>
    /// CommitData
    /// </summary>
    protected override void CommitData()
    {
        // Rebuilds the suit grouping from the current mList on every commit.
        GetGenuineSuits();

        if (mDictGenuineSuits.Count > 0)
        {
            for (int i = 0; i < mToggles.Length; i++)
            {
                // With two suits, toggles 0 and 1 are shown and the rest stay hidden.
                mToggles[i].gameObject.SetActive(i < mDictGenuineSuits.Count);
            }

            int index = 0;
            // Toggle positions follow the dictionary's key order, and each toggle's GameObject
            // name is set to its suit id so OnChangeToggle can parse it back.
            foreach (int suitID in mDictGenuineSuits.Keys)
            {
                XmlZhenqiSuit xmlSuit = XmlModel.Get<XmlZhenqiSuit>(suitID);
                mLblsToggle[index].text = xmlSuit.name;
                mToggles[index].name = suitID.ToString();

                string[] gIDs = xmlSuit.include.Split(',');
                for (int i = 0; i < gIDs.Length; i++)
                {
                    XmlZhenqi xmlGenuine = XmlModel.Get<XmlZhenqi>(gIDs[i]);
                    if (mDictGenuineSuits[suitID].ContainsKey(int.Parse(gIDs[i])))
                    {
                        mListCollection.Add(mDictGenuineSuits[suitID][int.Parse(gIDs[i])]);
                    }
                    else if (mDictGenuineSuits[suitID].ContainsKey(xmlGenuine.quality_up))
                    {
                        mListCollection.Add(mDictGenuineSuits[suitID][xmlGenuine.quality_up]);
                    }
                    else
                    {
                        // A piece the hero lacks still appears, as a level-0 entry with hpos 0.
                        GenuineValue genuine = new GenuineValue();
                        genuine.item_id = int.Parse(gIDs[i]);
                        genuine.level = 0;
                        genuine.hpos = 0;
                        mListCollection.Add(genuine);
                    }
                }

                index++;
            }
        }

        // mIsInit is set only here, so toggle changes raised before the first commit are ignored;
        // the direct call then fills the list for whichever toggle is checked.
        mIsInit = true;
        OnChangeToggle();

        base.CommitData();
    }
    #endregion

    #region 私有方法
    /// <summary>
    /// 按套装整理武将身上的真气
    /// </summary>
    private void GetGenuineSuits()
    {
        // Pieces whose config suit is 0 or less belong to no suit and are skipped. Within one
        // suit, pieces are keyed by item_id, so two entries with the same item_id in one suit make
        // Dictionary.Add throw.
        mDictGenuineSuits.Clear();
        for (int i = 0; i < mList.Count; i++)
        {
            GenuineValue genuineValue = mList[i];
            XmlZhenqi genuine = XmlModel.Get<XmlZhenqi>(genuineValue.item_id);
            if (genuine.suit > 0)
            {
                if (!mDictGenuineSuits.ContainsKey(genuine.suit))
                {
                    Dictionary<int, GenuineValue> suitDict = new Dictionary<int, GenuineValue>();
                    if (!suitDict.ContainsKey(genuineValue.item_id))
                    {
                        suitDict.Add(genuineValue.item_id, genuineValue);
                    }
                    mDictGenuineSuits.Add(genuine.suit, suitDict);
                }
                else
                {
                    mDictGenuineSuits[genuine.suit].Add(genuineValue.item_id, genuineValue);
                }
            }
        }
    }

    /// <summary>
    /// 关闭按钮
    /// </summary>
    private void OnClickClose()
    {
        PopupManager.RemovePopup(this.gameObject);
    }

    /// <summary>
    /// 改变toggle
    /// </summary>
    private void OnChangeToggle()
    {
        if (!mIsInit)
        {
            return;
        }

        // Only the first four toggles are checked, in order, and the first one with value true
        // wins; if none is checked, suitID stays 0 and nothing is refreshed.
        int suitID = 0;
        if (mToggles[0].value)
        {
            suitID = int.Parse(mToggles[0].name);
        }
        else if (mToggles[1].value)
        {
            suitID = int.Parse(mToggles[1].name);
        }
        else if (mToggles[2].value)
        {
            suitID = int.Parse(mToggles[2].name);
        }
        else if (mToggles[3].value)
        {
            suitID = int.Parse(mToggles[3].name);
        }

        if (suitID > 0 && mDictGenuineSuits.ContainsKey(suitID))
        {
            mListCollection.Clear();
            XmlZhenqiSuit xmlSuit = XmlModel.Get<XmlZhenqiSuit>(suitID);
            string[] gIDs = xmlSuit.include.Split(',');
            // For each id in the suit's comma-separated include list, the code uses the hero's
            // piece with that exact id, else the hero's piece whose id equals that entry's
            // quality_up, else a placeholder. With include "101,102,103", a hero holding 101 and
            // the quality_up of 102 yields the held 101, the upgraded piece, then a level-0 103.
            for (int i = 0; i < gIDs.Length; i++)
            {
                XmlZhenqi xmlGenuine = XmlModel.Get<XmlZhenqi>(gIDs[i]);
                if (mDictGenuineSuits[xmlSuit.id].ContainsKey(int.Parse(gIDs[i])))
                {
                    mListCollection.Add(mDictGenuineSuits[xmlSuit.id][int.Parse(gIDs[i])]);
                }
                else if (mDictGenuineSuits[xmlSuit.id].ContainsKey(xmlGenuine.quality_up))
                {
                    mListCollection.Add(mDictGenuineSuits[xmlSuit.id][xmlGenuine.quality_up]);
                }
                else
                {
                    GenuineValue genuine = new GenuineValue();
                    genuine.item_id = int.Parse(gIDs[i]);
                    genuine.level = 0;
                    genuine.hpos = 0;
                    mListCollection.Add(genuine);
                }
            }

            // The same collection object goes to both suit renderers and to the tiled list.
            mNowSuitRender.Data = mListCollection;
            mNewSuitRender.Data = mListCollection;
            mListContent.DataProvider = mListCollection;
        }
    }
    #endregion

    #region 公开方法
    /// <summary>
    /// 显示
    /// </summary>
    /// <param name="list"></param>
    public static void Show(List<GenuineValue> list)
    {
        // The prefab is instantiated and added to PopupManager only when no instance exists yet.
        if (mInstance == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("FormationGenuineMasterPopup", "Formation");
            GameObject popup = UnityEngine.Object.Instantiate(prefab) as GameObject;
            PopupManager.AddPopup(popup);
            mInstance = popup.GetComponent<FormationGenuineMasterPopup>();
        }
        mInstance.mList = list;
        mInstance.InvalidNow();
    }
    #endregion
}
