/*
 * Lets the player pick one treasure from a list split into two tabs, then hands the pick back to
 * the caller. Show creates a single instance from the module prefab and stores the full item list
 * and a close callback on it. CommitData filters that full list into a second collection by the
 * active tab. Checkbox events from item renderers arrive in OnChange, which keeps only one entry
 * ticked. Confirm passes the chosen item to the callback and destroys the popup.
 */
using UnityEngine;
using System;

/// <summary>
/// 升级汇节点选择橙色宝物弹框
/// </summary>
public class TreasureEvoluationSelectPopup : UIAutoCommitBehaviour
{
    UIButton mConfirm;
    UIButton mCancel;
    UISprite mBackground;
    UIToggle mTabHorse;
    UIToggle mTabBook;

    TreasureEvoluationSelectItemValue mSelectedReward;

    ListCollection mData;

    /// <summary>
    /// UIGrid
    /// </summary>
    UIListLayoutTiled mListContent;
    ListCollection mListCollection;

    static TreasureEvoluationSelectPopup mInstance = null;

    protected EventHandler CloseHandler;

    protected override void Start()
    {
        // Controls must be resolved first, because InitEvent attaches handlers to mConfirm,
        // mCancel and both tabs.
        InitView();
        InitEvent();
        base.Start();
    }

    void InitView()
    {
        mConfirm = UnityHelper.GetButton(transform, "Background/Confirm");
        mCancel = UnityHelper.GetButton(transform, "Background/Cancel");
        mBackground = UnityHelper.GetSprite(transform, "Background");
        mTabHorse = UnityHelper.Get<UIToggle>(transform, "Background/TabHorse");
        mTabBook = UnityHelper.Get<UIToggle>(transform, "Background/TabBook");
        UIPanel panel = UnityHelper.Get<UIPanel>(transform, "Background/ScrollView");
        mListContent = UnityHelper.Get<UIListLayoutTiled>(panel, "ListContent");
        // Each row uses the select item renderer, whose checkbox events come back through
        // OnChange.
        mListContent.ItemRenderer = AssetManager.LoadAtModule("TreasureEvoluationSelectItemRenderer", "TreasureEvoluation");
        mListContent.EventHandler = OnChange;
        // Background size and the confirm button position are set here in code, overriding
        // whatever the prefab holds.
        mBackground.height = 550;
        mBackground.transform.localPosition = new Vector3(-2f, 265f, 0f);
        mConfirm.gameObject.transform.localPosition = new Vector3(140f, -486f, 0f);
    }

    void InitEvent()
    {
        mListCollection = new ListCollection();
        EventDelegate.Add(mConfirm.onClick, OnConfirm);
        EventDelegate.Add(mCancel.onClick, OnCancel);
        EventDelegate.Add(mTabBook.onChange, OnTabChange);
        EventDelegate.Add(mTabHorse.onChange, OnTabChange);
    }

    protected override void CommitData()
    {
        // mData keeps the full unfiltered list; mListCollection is rebuilt from it on every tab
        // change, so the same value objects, and their ticks, survive switching tabs.
        if (mData != null)
        {
            mListCollection.Clear();
            // The horse tab keeps entries whose treasure minor_type is 5 and the book tab keeps 6;
            // if neither tab is on, the list shown is empty.
            if (mTabHorse.value)
            {
                for (int i = 0; i < mData.Count; i++)
                {
                    XmlItemTreasure treasure = XmlModel.Get<XmlItemTreasure>((mData[i] as TreasureEvoluationSelectItemValue).treasureValue.item_id);
                    if (treasure.minor_type == 5)//马匹
                    {
                        mListCollection.Add(mData[i]);
                    }
                }
            }
            else if (mTabBook.value)
            {
                for (int i = 0; i < mData.Count; i++)
                {
                    XmlItemTreasure treasure = XmlModel.Get<XmlItemTreasure>((mData[i] as TreasureEvoluationSelectItemValue).treasureValue.item_id);
                    if (treasure.minor_type == 6)//兵书
                    {
                        mListCollection.Add(mData[i]);
                    }
                }
            }
            mListContent.DataProvider = mListCollection;
        }
    }

    void OnTabChange()
    {
        CommitData();
    }

    void OnChange(string type, object data)
    {
        if (type == TreasureEvoluationEventType.SELECT_REWARD)
        {
            TreasureEvoluationSelectItemValue enhanceData = data as TreasureEvoluationSelectItemValue;
            if (enhanceData == null)
            {
                return;
            }
            // Unticking an entry is ignored here, so mSelectedReward still points at it; OnConfirm
            // catches this by checking isSelected.
            if (enhanceData.isSelected == false)
            {
                return;
            }
            // Ticks are matched by item_id across the full list: every entry with the ticked
            // item_id is marked and the rest cleared, so entries that share an item_id end up
            // ticked together, and the last of them becomes mSelectedReward.
            for (int i = 0; i < mData.Count; i++)
            {
                TreasureEvoluationSelectItemValue vo = mData[i] as TreasureEvoluationSelectItemValue;
                if (enhanceData.treasureValue.item_id == vo.treasureValue.item_id)
                {
                    vo.isSelected = true;
                    if (mSelectedReward == null)
                    {
                        mSelectedReward = new TreasureEvoluationSelectItemValue();
                    }
                    mSelectedReward = vo;
                }
                else
                {
                    vo.isSelected = false;
                }
                mListCollection.UpdateItem(vo);
            }
        }
    }

    void OnConfirm()
    {
        // Confirm needs an entry that is both recorded and still ticked.
        if (mSelectedReward == null || mSelectedReward.isSelected == false)
        {
            LabelAlert.Show("請勾選橙色寶物");
            return;
        }

        if (CloseHandler != null)
        {
            CloseHandler(mSelectedReward);
            OnClose();
        }
    }

    void OnCancel()
    {
        OnClose();
    }

    void OnClose()
    {
        mSelectedReward = null;
        mListCollection.Clear();
        Destroy(gameObject);
    }

    /// <summary>
    /// Data and callback are stored only when a new instance is built. Unity compares a destroyed
    /// component as equal to null, so after OnClose destroys the popup, the next Show builds a
    /// fresh one.
    /// </summary>
    public static void Show(ListCollection data, EventHandler closeHandler = null, Transform parent = null)
    {
        if (mInstance == null)
        {
            GameObject go = AssetManager.LoadAtModule("TreasureEvoluationSelectPopup", "TreasureEvoluation");
            GameObject go2 = Instantiate(go) as GameObject;
            go2.name = "TreasureEvoluationSelectPopup";
            go2.transform.parent = parent;
            go2.transform.localScale = Vector3.one;
            go2.transform.localPosition = Vector3.zero;
            mInstance = go2.GetComponent<TreasureEvoluationSelectPopup>();
            mInstance.mData = data;
            mInstance.CloseHandler = closeHandler;
        }

        mInstance.InvalidNow();
    }
}
