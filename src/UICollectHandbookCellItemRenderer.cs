/*
 * Draws one activatable handbook cell in the detail canvas's left list. CommitData builds the
 * attribute text, reuses a pool of child slots (one per entry in listItemValue) and works out
 * whether the cell can be activated. Clicks from a child slot, or from the cell itself, raise
 * ON_CLICK_ACTIVATE with this cell's HandbookListCellValue, but only while the cell is
 * activatable. The detail canvas handles that event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UICollectHandbookCellItemRenderer : UIItemRenderer
{
    private UILabel mAttributeAdd;
    private UILabel mOpenCondition;
    private UISprite mShine;
    private UIGrid mListGrid;
    private UISprite mStatus;
    private List<GameObject> mGo;
    /// <summary>
    /// Starts as true, so before the first CommitData a click is allowed through if data is
    /// present.
    /// </summary>
    private bool mIsCanActivity = true;
    protected override void Start()
    {
        InitView();
        InitEvent();
        base.Start();
    }

    private void InitView()
    {
        mAttributeAdd = UnityHelper.GetLabel(this.transform, "AttributeAdd");
        mShine = UnityHelper.GetSprite(transform, "Shine");
        UIPanel panel = UnityHelper.Get<UIPanel>(transform, "ScrollView");
        mListGrid = panel.GetComponentInChildren<UIGrid>();
        mStatus = UnityHelper.GetSprite(transform, "Status/Background");
        mGo = new List<GameObject>();
    }

    private void InitEvent()
    {
    }

    protected override void CommitData()
    {
        HandbookListCellValue value = mData as HandbookListCellValue;
        if (value != null)
        {
            //设置属性add
            string str = string.Empty;
            // The attribute has the form "id,amount|id,amount", which uses '|' where the
            // achievement strings use ';'. For example, "101,20|102,3" gives two bonus entries.
            string[] addGroup = value.xmlHandbookCell.attribute.Split('|');
            // The colour code goes in first. Because str is then non-empty, even the first entry
            // is preceded by a space.
            if (value.status == 0)
            {
                str += ColorConfig.WhiteString;
            }
            else
            {
                str += ColorConfig.GreenString;
            }
            for (int i = 0; i < addGroup.Length; i++)
            {
                string[] group = addGroup[i].Split(',');
                XmlNumericBaseCell xmlNumeric = XmlModel.Get<XmlNumericBaseCell>(group[0]);
                if(xmlNumeric == null)
                {
                    continue;
                }
                if (str != string.Empty)
                {
                    str += " ";
                }
                str += xmlNumeric.display + ": +" + group[1];
                if(xmlNumeric.num_type == 2 || xmlNumeric.num_type == 3)
                {
                    str += "%";
                }
            }
            mAttributeAdd.text = str;

            //设置星星
            List<HandbookCellListItemValue> lstItemValue = value.listItemValue;
            GameObject collectHandbookCellBaseItemRenderer = AssetManager.LoadAtModule("CollectHandbookCellBaseItemRenderer", "CollectActivity");
            //当数量不足时，添加iyem
            if(mGo.Count < lstItemValue.Count)
            {
                int missCount = lstItemValue.Count - mGo.Count;
                for(int i = 0; i < missCount; i ++)
                {
                    GameObject ui = Instantiate(collectHandbookCellBaseItemRenderer) as GameObject;
                    ui.transform.parent = mListGrid.transform;
                    ui.transform.localScale = Vector3.one;
                    UICollectHandbookCellBaseItemRenderer temp = ui.GetComponent<UICollectHandbookCellBaseItemRenderer>();
                    // The refresh loop below assigns the matching entry to every active slot, so
                    // this value is overwritten.
                    temp.Data = lstItemValue[i];
                    temp.eventHandler = OnClickItem;
                    mGo.Add(ui);
                }
            }
            //刷新数据
            for(int i = 0; i < mGo.Count; i ++)
            {
                mGo[i].gameObject.SetActive(i < lstItemValue.Count);
                if (i < lstItemValue.Count)
                {
                    UICollectHandbookCellBaseItemRenderer temp = mGo[i].GetComponent<UICollectHandbookCellBaseItemRenderer>();
                    temp.Data = lstItemValue[i];
                }
            }
            mListGrid.Reposition();
            //判断该子项是否已经完成激活
            mIsCanActivity = (value.status == 0);
            for(int i = 0; i < value.listItemValue.Count; i ++)
            {
                if (value.listItemValue[i].openLevel > value.listItemValue[i].level)
                {
                    mIsCanActivity = false;
                }
            }
            mShine.gameObject.SetActive(mIsCanActivity);
            // The status sprite is empty when the cell is activatable, "weidacheng" when
            // requirements are unmet, and "yijihuo" once activated.
            if(mIsCanActivity)
            {
                mStatus.spriteName = string.Empty;
            }
            else
            {
                if (value.status == 0)
                {
                    mStatus.spriteName = "weidacheng";
                }
                else
                {
                    mStatus.spriteName = "yijihuo";
                }
            }
        }
    }

    private void OnClickItem(string type ,object data)
    {
        OnClick();
    }

    private void OnClick()
    {
        // Clicks on cells that are already active or not yet ready raise nothing.
        if (mIsCanActivity && eventHandler != null)
        {
            HandbookListCellValue value = mData as HandbookListCellValue;
            eventHandler(CollectActivityEventType.ON_CLICK_ACTIVATE, value);
        }
    }
}
