using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list inside a UIScrollView: makes childrenCount rows from the ItemRenderer prefab (one per
/// item when it is 0), places them itemSize apart from 0 (down, or right in a horizontal scroll
/// view) and gives each row its item as Data and eventHandler. While the panel scrolls,
/// UpdateContent moves the rows that left the view to the other end and gives them the items
/// there. The list redraws when DataProvider changes; UpdateItem on it redraws one row.
/// </summary>
public class UIListContent : UIAutoCommitBehaviour
{
    /// <summary>
    /// Distance between two rows.
    /// </summary>
    public int itemSize = 100;

    /// <summary>
    /// Number of rows made and reused while scrolling; 0 makes one row per item.
    /// </summary>
    public int childrenCount;

    protected ListCollection mDataProvider;
    protected UIScrollView mScroll;
    protected UIPanel mPanel;
    protected bool mHorizontal;

    private GameObject mItemRenderer;
    private TypeEventHandler mEventHandler;
    private List<Transform> mChildren = new List<Transform>();
    private Dictionary<Transform, int> mSlots = new Dictionary<Transform, int>();
    private int mAnimate;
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
            while (mChildren.Count > 0)
            {
                RemoveLastChild();
            }
            // The new rows are drawn at the next commit: callers set the data that goes with them on the next line.
            mInvalidate = true;
        }
    }

    /// <summary>
    /// Handler every row raises its events with.
    /// </summary>
    public TypeEventHandler eventHandler
    {
        get { return mEventHandler; }
        set
        {
            mEventHandler = value;
            foreach (Transform t in mChildren)
            {
                UIItemRenderer render = t.GetComponent<UIItemRenderer>();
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
        mHorizontal = mScroll != null && mScroll.movement == UIScrollView.Movement.Horizontal;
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
            UpdateContent();
        }
    }

    /// <summary>
    /// Rebuilds the rows from the data; animate (see InvalidAnimateNow) makes them come in.
    /// </summary>
    public void InvalidAnimateNow(int animate = 1)
    {
        mAnimate = animate;
        InvalidNow();
    }

    /// <summary>
    /// Ends the rows' coming-in animation, leaving each row in its place.
    /// </summary>
    public void ClearAnimate()
    {
        foreach (Transform t in mChildren)
        {
            TweenPosition tween = t.GetComponent<TweenPosition>();
            if (tween != null && tween.enabled)
            {
                tween.enabled = false;
                t.localPosition = tween.to;
            }
        }
    }

    /// <summary>
    /// Puts the rows back on the first items and scrolls the view back to the start.
    /// </summary>
    public void ResetPosition()
    {
        for (int i = 0; i < mChildren.Count; i++)
        {
            Place(mChildren[i], i);
        }
        if (mScroll != null)
        {
            mScroll.ResetPosition();
        }
    }

    /// <summary>
    /// Moves each row that is more than half the rows' span from the middle of the view by the
    /// whole span, when there is an item there, and gives it that item.
    /// </summary>
    public virtual void UpdateContent()
    {
        if (mPanel == null || mDataProvider == null || itemSize <= 0 || mChildren.Count == 0)
        {
            return;
        }

        float half = itemSize * mChildren.Count * 0.5f;
        Vector3[] corners = mPanel.worldCorners;
        Vector3 center = Vector3.Lerp(transform.InverseTransformPoint(corners[0]), transform.InverseTransformPoint(corners[2]), 0.5f);
        float middle = mHorizontal ? center.x : -center.y;

        foreach (Transform t in mChildren)
        {
            int slot = mSlots[t];
            float dif = slot * itemSize - middle;
            if (dif < -half)
            {
                slot += mChildren.Count;
            }
            else if (dif > half)
            {
                slot -= mChildren.Count;
            }
            else
            {
                continue;
            }

            if (slot >= 0 && slot < mDataProvider.Count)
            {
                Place(t, slot);
            }
        }
    }

    /// <summary>
    /// Gives a UIListScrollView above the list the bounds of all the items, not only of the rows
    /// that exist.
    /// </summary>
    protected virtual void CalculateBounds()
    {
        if (mDataProvider == null || !(mScroll is UIListScrollView))
        {
            return;
        }

        Vector3 size = new Vector3();
        Vector3 center = new Vector3();
        if (mHorizontal)
        {
            size.x = itemSize * mDataProvider.Count;
            size.y = mPanel.baseClipRegion.w;
            center.x = size.x / 2;
        }
        else
        {
            size.x = mPanel.baseClipRegion.z;
            size.y = itemSize * mDataProvider.Count;
            center.y = -size.y / 2;
        }
        (mScroll as UIListScrollView).CustomBounds = new Bounds(center, size);
    }

    /// <summary>
    /// Makes or drops rows to the needed number, then shows the items: rows that stay keep their
    /// place, a new set of rows starts at the first item.
    /// </summary>
    protected override void CommitData()
    {
        if (mItemRenderer == null)
        {
            return;
        }

        int count = mDataProvider != null ? mDataProvider.Count : 0;
        int needed = childrenCount > 0 ? childrenCount : count;
        if (mChildren.Count != needed)
        {
            while (mChildren.Count > needed)
            {
                RemoveLastChild();
            }
            while (mChildren.Count < needed)
            {
                Transform t = NGUITools.AddChild(gameObject, mItemRenderer).transform;
                mChildren.Add(t);
                UIItemRenderer render = t.GetComponent<UIItemRenderer>();
                if (render != null)
                {
                    render.eventHandler = mEventHandler;
                }
            }
            for (int i = 0; i < mChildren.Count; i++)
            {
                Place(mChildren[i], i);
            }
        }
        else
        {
            foreach (Transform t in mChildren)
            {
                Bind(t, mSlots[t]);
            }
        }

        CalculateBounds();

        if (mAnimate > 0)
        {
            Animate(mAnimate);
            mAnimate = 0;
        }
    }

    private void OnDataChange(object item)
    {
        if (item == null)
        {
            InvalidNow();
            return;
        }
        foreach (Transform t in mChildren)
        {
            UIScriptBehaviour render = t.GetComponent<UIScriptBehaviour>();
            if (render != null && render.Data == item)
            {
                render.InvalidNow();
            }
        }
    }

    private void Place(Transform t, int slot)
    {
        t.localPosition = mHorizontal ? new Vector3(slot * itemSize, 0, 0) : new Vector3(0, -slot * itemSize, 0);
        Bind(t, slot);
    }

    /// <summary>
    /// Shows the item of the slot on the row, or hides the row when there is none.
    /// </summary>
    private void Bind(Transform t, int slot)
    {
        mSlots[t] = slot;
        bool show = mDataProvider != null && slot >= 0 && slot < mDataProvider.Count;
        t.gameObject.SetActive(show);
        if (show)
        {
            UIScriptBehaviour render = t.GetComponent<UIScriptBehaviour>();
            if (render != null)
            {
                render.Data = mDataProvider[slot];
            }
        }
    }

    private void RemoveLastChild()
    {
        Transform t = mChildren[mChildren.Count - 1];
        mChildren.RemoveAt(mChildren.Count - 1);
        mSlots.Remove(t);
        t.gameObject.SetActive(false);
        Destroy(t.gameObject);
    }

    /// <summary>
    /// The shown rows come in one after another, 0.05 s apart, over 0.2 s: with animate 1 from
    /// the right edge of the screen, with 2 from one row further on.
    /// </summary>
    private void Animate(int animate)
    {
        Vector3 offset = animate == 2
            ? (mHorizontal ? new Vector3(itemSize, 0, 0) : new Vector3(0, -itemSize, 0))
            : new Vector3(Config.RealWidth, 0, 0);
        int order = 0;
        foreach (Transform t in mChildren)
        {
            if (!t.gameObject.activeSelf)
            {
                continue;
            }
            Vector3 to = t.localPosition;
            t.localPosition = to + offset;
            TweenPosition tween = TweenPosition.Begin(t.gameObject, 0.2f, to);
            tween.delay = 0.05f * order++;
        }
    }
}
