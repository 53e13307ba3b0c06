/*
 * Lists what a shop entry contains: a caption built from the entry's name and one list row per
 * '|'-separated part of its vip_show text. The Data setter only stores the entry and raises a
 * dirty flag, and Update commits it later, so the label and list looked up in Start are in place
 * first.
 */
using System;
using UnityEngine;

public class PacksShowWin : MonoBehaviour
{
    private UILabel mInfoLabel;

    private UIListContent mList;

    private UIButton mCloseBtn;

    private bool mInvalidData;

    private object mData;

    private void Start()
    {
        mInfoLabel = UnityHelper.GetLabel(transform, "InfoLabel");
        mList = UnityHelper.Get<UIListContent>(transform, "Canvas/ScrollView/ListContent");
        mList.ItemRenderer = AssetManager.LoadAtModule("PacksShowItemRenderer", "Shop");
        mCloseBtn = UnityHelper.GetButton(transform, "CloseBtn");
        EventDelegate.Add(mCloseBtn.onClick, OnClose);
    }

    private void Update()
    {
        // Unity runs Start before the first Update, so a value set right after instantiation is
        // committed only once the widgets exist.
        if (mInvalidData)
        {
            mInvalidData = false;
            CommitData();
        }
    }

    private void CommitData()
    {
        if (mData != null)
        {
            XmlItemShop xmlItemShop = mData as XmlItemShop;
            mInfoLabel.text = xmlItemShop.name + "包含以下物品";
            ListCollection listCollection = new ListCollection();
            // For example, "a|b|c" gives three rows, and an empty string still gives one empty
            // row.
            string[] array = xmlItemShop.vip_show.Split('|');
            for (int i = 0; i < array.Length; i++)
            {
                listCollection.Add(array[i]);
            }
            mList.DataProvider = listCollection;
        }
    }

    public object Data
    {
        set
        {
            mData = value;
            mInvalidData = true;
        }
    }

    private void OnClose()
    {
        gameObject.SetActive(false);
    }
}
