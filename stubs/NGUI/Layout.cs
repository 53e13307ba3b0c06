// Replaces NGUI's layout and scrolling (UIGrid, UITable, UIScrollView, UIDragScrollView, UICenterOnChild,
// UIWrapContent, SpringPanel): children are laid out and scroll views moved with the same arithmetic as
// NGUI, headless.
using System.Collections.Generic;
using UnityEngine;

/// Lays its children out in cells of cellWidth x cellHeight, maxPerLine to a line (0: one line).
public class UIGrid : MonoBehaviour
{
	public delegate void OnReposition();

	public enum Arrangement { Horizontal, Vertical }

	public enum Sorting { None, Alphabetic }

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;
	public OnReposition onReposition;

	bool mReposition;

	/// Lays the children out again in the next Update.
	public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

	void Start() { Reposition(); }

	void Update()
	{
		if (mReposition) Reposition();
	}

	/// The children to lay out: the active ones when hideInactive, sorted as sorting says.
	public List<Transform> GetChildList()
	{
		Transform myTrans = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < myTrans.childCount; ++i)
		{
			Transform t = myTrans.GetChild(i);
			if (!hideInactive || t.gameObject.activeInHierarchy) list.Add(t);
		}
		if (sorting == Sorting.Alphabetic) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		return list;
	}

	/// Lays the rest out without t (which is about to go).
	public bool RemoveChild(Transform t)
	{
		List<Transform> list = GetChildList();
		if (!list.Remove(t)) return false;
		ResetPosition(list);
		return true;
	}

	public void Reposition()
	{
		mReposition = false;
		ResetPosition(GetChildList());
		if (onReposition != null) onReposition();
	}

	void ResetPosition(List<Transform> list)
	{
		int x = 0, y = 0, maxX = 0, maxY = 0;
		foreach (Transform t in list)
		{
			float depth = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, depth)
				: new Vector3(cellWidth * y, -cellHeight * x, depth);
			maxX = Mathf.Max(maxX, x);
			maxY = Mathf.Max(maxY, y);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
		if (pivot == UIWidget.Pivot.TopLeft) return;
		Vector2 po = NGUIMath.GetPivotOffset(pivot);
		float fx, fy;
		if (arrangement == Arrangement.Horizontal)
		{
			fx = Mathf.Lerp(0f, maxX * cellWidth, po.x);
			fy = Mathf.Lerp(-maxY * cellHeight, 0f, po.y);
		}
		else
		{
			fx = Mathf.Lerp(0f, maxY * cellWidth, po.x);
			fy = Mathf.Lerp(-maxX * cellHeight, 0f, po.y);
		}
		foreach (Transform t in list)
		{
			Vector3 pos = t.localPosition;
			t.localPosition = new Vector3(pos.x - fx, pos.y - fy, pos.z);
		}
	}
}

/// Lays its children out in rows of columns cells (0: one row), each cell as big as its widgets.
public class UITable : MonoBehaviour
{
	public enum Direction { Down, Up }

	public enum Sorting { None, Alphabetic }

	public int columns;
	public Direction direction = Direction.Down;
	public Sorting sorting = Sorting.None;
	public bool hideInactive = true;
	public Vector2 padding = Vector2.zero;

	void Start() { Reposition(); }

	public void Reposition()
	{
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!hideInactive || t.gameObject.activeInHierarchy) children.Add(t);
		}
		if (sorting == Sorting.Alphabetic) children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		if (children.Count == 0) return;

		int rows = columns > 0 ? children.Count / columns + 1 : 1;
		int cols = columns > 0 ? columns : children.Count;
		Bounds[,] bounds = new Bounds[rows, cols];
		Bounds[] colBounds = new Bounds[cols];
		Bounds[] rowBounds = new Bounds[rows];
		int x = 0, y = 0;
		foreach (Transform t in children)
		{
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(t);
			Vector3 scale = t.localScale;
			b.SetMinMax(Vector3.Scale(b.min, scale), Vector3.Scale(b.max, scale));
			bounds[y, x] = b;
			colBounds[x].Encapsulate(b);
			rowBounds[y].Encapsulate(b);
			if (++x >= columns && columns > 0)
			{
				x = 0;
				++y;
			}
		}

		float xOffset = 0f, yOffset = 0f;
		x = 0;
		y = 0;
		foreach (Transform t in children)
		{
			Bounds b = bounds[y, x];
			Vector3 pos = t.localPosition;
			pos.x = xOffset + b.extents.x - b.center.x + padding.x;
			if (direction == Direction.Down) pos.y = -yOffset - b.extents.y - b.center.y - padding.y;
			else pos.y = yOffset + b.extents.y - b.center.y + padding.y;
			t.localPosition = pos;
			xOffset += colBounds[x].size.x + padding.x * 2f;
			if (++x >= columns && columns > 0)
			{
				x = 0;
				xOffset = 0f;
				yOffset += rowBounds[y].size.y + padding.y * 2f;
				++y;
			}
		}
	}
}

/// A scrollable area: the panel beside it moves, and its clip offset moves the other way, so the clip region
/// stays where it is while the content scrolls.
public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted }

	public Movement movement = Movement.Horizontal;
	public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }

	public bool canMoveHorizontally { get { return movement != Movement.Vertical; } }

	public bool canMoveVertically { get { return movement != Movement.Horizontal; } }

	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		UIPanel p = panel;
		if (p == null) return;
		Vector2 co = p.clipOffset;
		co.x -= relative.x;
		co.y -= relative.y;
		p.clipOffset = co;
	}

	/// Scrolls back so that the content's contentPivot corner meets the same corner of the clip region.
	public void ResetPosition()
	{
		UIPanel p = panel;
		if (p == null || !gameObject.activeInHierarchy) return;
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null) sp.enabled = false;
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform);
		if (b.min.x == b.max.x || b.min.y == b.max.y) return;

		Vector2 pv = NGUIMath.GetPivotOffset(contentPivot);
		Vector4 clip = p.finalClipRegion;
		float hx = clip.z * 0.5f, hy = clip.w * 0.5f;
		float ox = Mathf.Lerp(b.min.x + hx, b.max.x - hx, pv.x);
		float oy = Mathf.Lerp(b.max.y - hy, b.min.y + hy, 1f - pv.y);
		MoveRelative(new Vector3(canMoveHorizontally ? clip.x - ox : 0f, canMoveVertically ? clip.y - oy : 0f, 0f));
	}
}

/// Lets a drag on this object scroll scrollView (the scroll view above it when not set).
public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	void Start()
	{
		if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
	}
}

/// Moves a panel to target a little more each frame, then calls onFinished.
public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	void Update()
	{
		Transform t = transform;
		Vector3 before = t.localPosition;
		Vector3 after = NGUIMath.SpringLerp(before, target, strength, RealTime.deltaTime);
		bool done = (after - target).sqrMagnitude < 0.01f;
		if (done)
		{
			after = target;
			enabled = false;
		}
		t.localPosition = after;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			Vector2 co = panel.clipOffset;
			co.x -= after.x - before.x;
			co.y -= after.y - before.y;
			panel.clipOffset = co;
		}
		if (done && onFinished != null) onFinished();
	}

	/// Starts (or restarts) the spring of go's panel towards pos; onFinished is cleared.
	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}

/// Springs the scroll view above it so that a child sits in the middle of the clip region.
public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public float springStrength = 8f;
	public SpringPanel.OnFinished onFinished;
	public OnCenterCallback onCenter;

	UIScrollView mScrollView;
	GameObject mCenteredObject;

	public GameObject centeredObject { get { return mCenteredObject; } }

	void Start() { Recenter(); }

	UIPanel FindPanel()
	{
		if (mScrollView == null) mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
		return mScrollView != null ? mScrollView.panel : null;
	}

	/// Panel centre in the panel's local space.
	static Vector3 Center(UIPanel panel)
	{
		Vector4 cr = panel.finalClipRegion;
		return new Vector3(cr.x, cr.y, 0f);
	}

	/// Centres on the active child nearest to the middle.
	public void Recenter()
	{
		UIPanel panel = FindPanel();
		if (panel == null) return;
		Transform pt = panel.transform;
		Vector3 center = Center(panel);
		float min = float.MaxValue;
		Transform closest = null;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeInHierarchy) continue;
			float sqr = (pt.InverseTransformPoint(t.position) - center).sqrMagnitude;
			if (sqr < min)
			{
				min = sqr;
				closest = t;
			}
		}
		CenterOn(closest, panel);
	}

	public void CenterOn(Transform target)
	{
		UIPanel panel = FindPanel();
		if (panel != null) CenterOn(target, panel);
	}

	void CenterOn(Transform target, UIPanel panel)
	{
		mCenteredObject = target != null ? target.gameObject : null;
		if (target != null)
		{
			Transform pt = panel.transform;
			Vector3 offset = pt.InverseTransformPoint(target.position) - Center(panel);
			if (!mScrollView.canMoveHorizontally) offset.x = 0f;
			if (!mScrollView.canMoveVertically) offset.y = 0f;
			offset.z = 0f;
			SpringPanel.Begin(panel.cachedGameObject, pt.localPosition - offset, springStrength).onFinished = onFinished;
			if (onCenter != null) onCenter(mCenteredObject);
		}
	}
}

/// An endless list from a few children spaced itemSize apart: a child that leaves the clip region is moved to
/// the other end and onInitializeItem fills it for its new index.
public class UIWrapContent : MonoBehaviour
{
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

	public int itemSize = 100;
	public int minIndex;
	public int maxIndex;
	public OnInitializeItem onInitializeItem;

	UIScrollView mScroll;
	UIPanel mPanel;
	bool mHorizontal;
	bool mFirstTime = true;
	List<Transform> mChildren = new List<Transform>();

	void Start()
	{
		SortBasedOnScrollMovement();
		WrapContent();
		mFirstTime = false;
	}

	/// NGUI wraps when the panel's clip moves; here the clip is checked every frame.
	void LateUpdate()
	{
		if (mPanel != null) WrapContent();
	}

	bool CacheScrollView()
	{
		mScroll = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (mScroll == null) return false;
		mPanel = mScroll.panel;
		mHorizontal = mScroll.movement != UIScrollView.Movement.Vertical;
		return mPanel != null;
	}

	/// Orders the children along the scroll direction and places them itemSize apart from 0.
	public void SortBasedOnScrollMovement()
	{
		if (!CacheScrollView()) return;
		mChildren.Clear();
		for (int i = 0; i < transform.childCount; ++i) mChildren.Add(transform.GetChild(i));
		if (mHorizontal) mChildren.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
		else mChildren.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
		for (int i = 0; i < mChildren.Count; ++i)
		{
			Transform t = mChildren[i];
			t.localPosition = mHorizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
			UpdateItem(t, i);
		}
	}

	void WrapContent()
	{
		if (mPanel == null || mChildren.Count == 0 || itemSize == 0) return;
		float extents = itemSize * mChildren.Count * 0.5f;
		Vector3[] corners = mPanel.worldCorners;
		Vector3 center = Vector3.Lerp(transform.InverseTransformPoint(corners[0]), transform.InverseTransformPoint(corners[2]), 0.5f);
		for (int i = 0; i < mChildren.Count; ++i)
		{
			Transform t = mChildren[i];
			Vector3 pos = t.localPosition;
			float distance = mHorizontal ? pos.x - center.x : pos.y - center.y;
			float shift = distance < -extents ? extents * 2f : distance > extents ? -extents * 2f : 0f;
			if (shift == 0f)
			{
				if (mFirstTime) UpdateItem(t, i);
				continue;
			}
			if (mHorizontal) pos.x += shift;
			else pos.y += shift;
			int realIndex = Mathf.RoundToInt((mHorizontal ? pos.x : pos.y) / itemSize);
			if (minIndex == maxIndex || (minIndex <= realIndex && realIndex <= maxIndex))
			{
				t.localPosition = pos;
				UpdateItem(t, i);
			}
		}
	}

	void UpdateItem(Transform item, int index)
	{
		if (onInitializeItem == null) return;
		Vector3 pos = item.localPosition;
		int realIndex = Mathf.RoundToInt((mHorizontal ? pos.x : pos.y) / itemSize);
		onInitializeItem(item.gameObject, index, realIndex);
	}
}
