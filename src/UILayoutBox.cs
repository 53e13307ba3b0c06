using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stacks its active children in child order, each gap after the size of the one before, from
/// padding: downward when style is Vertical, rightward when Horizontal. Setting layoutNow lays
/// them out again at the end of the frame. With autoSize the UIAutoSize above it then resizes.
/// </summary>
public class UILayoutBox : MonoBehaviour
{
    public enum Direction
    {
        Vertical,
        Horizontal,
    }

    public Direction style = Direction.Vertical;
    public float gap;
    public float padding;
    public bool autoSize;

    /// <summary>
    /// Runs after each layout.
    /// </summary>
    public EventDelegate.Callback onFinished;

    protected List<Transform> mChildren = new List<Transform>();
    protected bool mRelayout = true;

    /// <summary>
    /// Cleared by each layout: the box's size has changed since it was last measured.
    /// </summary>
    protected bool mCalculatedBounds;

    public bool layoutNow
    {
        get { return mRelayout; }
        set { mRelayout = value; }
    }

    /// <summary>
    /// The active children in child order (filled into mChildren).
    /// </summary>
    protected List<Transform> children
    {
        get
        {
            mChildren.Clear();
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                if (child.gameObject.activeSelf)
                {
                    mChildren.Add(child);
                }
            }
            return mChildren;
        }
    }

    protected virtual void LateUpdate()
    {
        if (mRelayout)
        {
            Layout();
        }
    }

    /// <summary>
    /// Places each child by the widget bounds of the one before it, scaled by its scale.
    /// </summary>
    public virtual void Layout()
    {
        float next = padding;
        foreach (Transform item in children)
        {
            Vector3 size = NGUIMath.CalculateRelativeWidgetBounds(item).size;
            Vector3 pos = item.localPosition;
            if (style == Direction.Vertical)
            {
                pos.y = next;
                next -= size.y * item.localScale.y + gap;
            }
            else
            {
                pos.x = next;
                next += size.x * item.localScale.x + gap;
            }
            item.localPosition = pos;
        }

        mRelayout = false;
        mCalculatedBounds = false;

        if (autoSize)
        {
            UIAutoSize auto = NGUITools.FindInParents<UIAutoSize>(gameObject);
            if (auto != null)
            {
                auto.resizeNow = true;
            }
        }

        if (onFinished != null)
        {
            onFinished();
        }
    }
}
