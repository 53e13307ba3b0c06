using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the recycling lists UIListLayoutVertical, UIListLayoutHorizontal and UIListLayoutTiled:
/// makes childrenCount rows from the ItemRenderer prefab (one per item when it is 0) and gives
/// each row its item and EventHandler through UpdateItem. The subclasses place the rows
/// (ResetPosition), move them while the panel scrolls (UpdateContent) and size the scroll bounds
/// (CalculateBounds). The list rebuilds when DataProvider changes; UpdateItem on the collection
/// redraws the one row showing the item.
/// </summary>
public class UIListLayout : UIAutoCommitBehaviour
{
    /// <summary>
    /// Number of rows made and reused while scrolling; 0 makes one row per item.
    /// </summary>
    public int childrenCount;

    protected BetterList<Transform> mChildren = new BetterList<Transform>();
    protected ListCollection mDataProvider;
    protected UIScrollView mScroll;
    protected UIPanel mPanel;

    /// <summary>
    /// Data index to the row showing it.
    /// </summary>
    protected Dictionary<int, Transform> mRenderMap = new Dictionary<int, Transform>();

    private GameObject mItemRenderer;
    private TypeEventHandler mEventHandler;
    private Vector3 mPanelPosition;

    public ListCollection DataProvider
    {
        get { return mDataProvider; }
        set
        {
            if (mDataProvider != null)
            {
                mDataProvider.onChange -= OnDataChange;
            }
            mDataProvider = value;
            if (mDataProvider != null)
            {
                mDataProvider.onChange += OnDataChange;
            }
            InvalidNow();
        }
    }

    /// <summary>
    /// Prefab of one row; its root holds the UIScriptBehaviour that shows an item. Changing it
    /// throws the old rows away.
    /// </summary>
    public GameObject ItemRenderer
    {
        get { return mItemRenderer; }
        set
        {
            if (mItemRenderer == value)
            {
                return;
            }
            mItemRenderer = value;
            ClearChildren();
            InvalidNow();
        }
    }

    /// <summary>
    /// Handler every row raises its events with.
    /// </summary>
    public TypeEventHandler EventHandler
    {
        get { return mEventHandler; }
        set
        {
            mEventHandler = value;
            for (int i = 0; i < mChildren.size; i++)
            {
                UIItemRenderer render = mChildren[i].GetComponent<UIItemRenderer>();
                if (render != null)
                {
                    render.eventHandler = value;
                }
            }
        }
    }

    protected override void Start()
    {
        mScroll = NGUITools.FindInParents<UIScrollView>(gameObject);
        mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
        if (mPanel != null)
        {
            mPanelPosition = mPanel.transform.localPosition;
        }
        base.Start();
    }

    protected virtual void LateUpdate()
    {
        if (mPanel != null && mPanel.transform.localPosition != mPanelPosition)
        {
            mPanelPosition = mPanel.transform.localPosition;
            if (mDataProvider != null)
            {
                UpdateContent();
            }
        }
    }

    protected virtual void UpdateContent()
    {
    }

    /// <summary>
    /// Gives the rows the first items in order.
    /// </summary>
    protected virtual void ResetPosition()
    {
        mRenderMap.Clear();
        for (int i = 0; i < mChildren.size; i++)
        {
            UpdateItem(mChildren[i], i);
        }
    }

    protected virtual void CalculateBounds()
    {
    }

    /// <summary>
    /// Shows item index on the row, or hides the row when there is no such item. remap drops
    /// the item the row showed before.
    /// </summary>
    protected void UpdateItem(Transform t, int index, bool remap = false)
    {
        if (remap)
        {
            foreach (KeyValuePair<int, Transform> pair in new List<KeyValuePair<int, Transform>>(mRenderMap))
            {
                if (pair.Value == t)
                {
                    mRenderMap.Remove(pair.Key);
                }
            }
        }

        bool show = mDataProvider != null && index >= 0 && index < mDataProvider.Count;
        t.gameObject.SetActive(show);
        if (!show)
        {
            return;
        }

        mRenderMap[index] = t;
        UIScriptBehaviour render = t.GetComponent<UIScriptBehaviour>();
        if (render != null)
        {
            render.Data = mDataProvider[index];
        }
    }

    /// <summary>
    /// Makes the needed rows when their number changed, then lays the list out from its start.
    /// </summary>
    protected override void CommitData()
    {
        if (mItemRenderer == null)
        {
            return;
        }

        int count = mDataProvider != null ? mDataProvider.Count : 0;
        int needed = childrenCount > 0 ? childrenCount : count;
        if (mChildren.size != needed)
        {
            ClearChildren();
            for (int i = 0; i < needed; i++)
            {
                Transform t = NGUITools.AddChild(gameObject, mItemRenderer).transform;
                mChildren.Add(t);
                UIItemRenderer render = t.GetComponent<UIItemRenderer>();
                if (render != null)
                {
                    render.eventHandler = mEventHandler;
                }
            }
        }

        if (mScroll != null)
        {
            ResetPosition();
        }
        else
        {
            // Without a scroll view there is nothing to scroll back.
            mRenderMap.Clear();
            for (int i = 0; i < mChildren.size; i++)
            {
                UpdateItem(mChildren[i], i);
            }
        }
        CalculateBounds();
    }

    private void OnDataChange(object item)
    {
        Transform t;
        if (item == null)
        {
            InvalidNow();
        }
        else if (mRenderMap.TryGetValue(mDataProvider.IndexOf(item), out t))
        {
            UpdateItem(t, mDataProvider.IndexOf(item));
        }
    }

    private void ClearChildren()
    {
        for (int i = 0; i < mChildren.size; i++)
        {
            mChildren[i].gameObject.SetActive(false);
            Destroy(mChildren[i].gameObject);
        }
        mChildren = new BetterList<Transform>();
        mRenderMap.Clear();
    }
}
