// Replaces NGUI's utility classes (NGUITools, NGUIMath, NGUIText, ByteReader, BetterList<T>, RealTime):
// the same names and the members the game calls, working headless on the engine stand-in.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// Helpers for building widget trees.
public static class NGUITools
{
	/// Random integer from min to max, both included.
	public static int RandomRange(int min, int max)
	{
		if (min == max) return min;
		return UnityEngine.Random.Range(min, max + 1);
	}

	/// An empty child object under the parent.
	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject();
		if (parent != null) Attach(go.transform, parent.transform);
		return go;
	}

	/// An instance of the prefab under the parent, at the parent's origin with unit scale.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go != null && parent != null) Attach(go.transform, parent.transform);
		return go;
	}

	static void Attach(Transform t, Transform parent)
	{
		t.parent = parent;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
	}

	/// A child holding a new widget of type T, drawn above the widgets already under go.
	public static T AddWidget<T>(GameObject go) where T : UIWidget
	{
		int depth = CalculateNextDepth(go);
		GameObject child = AddChild(go);
		string name = typeof(T).Name;
		child.name = name.StartsWith("UI") ? name.Substring(2) : name;
		T widget = child.AddComponent<T>();
		widget.width = 100;
		widget.height = 100;
		widget.depth = depth;
		return widget;
	}

	public static UISprite AddSprite(GameObject go, UIAtlas atlas, string spriteName)
	{
		UISprite sprite = AddWidget<UISprite>(go);
		sprite.type = UIBasicSprite.Type.Simple;
		sprite.atlas = atlas;
		sprite.spriteName = spriteName;
		return sprite;
	}

	static int CalculateNextDepth(GameObject go)
	{
		int depth = -1;
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>()) depth = Mathf.Max(depth, w.depth);
		return depth + 1;
	}

	/// The first T on go or on one of its parents.
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		T comp = go.GetComponent<T>();
		Transform t = go.transform.parent;
		while (t != null && comp == null)
		{
			comp = t.gameObject.GetComponent<T>();
			t = t.parent;
		}
		return comp;
	}
}

/// Geometry helpers.
public static class NGUIMath
{
	/// Bounds of every active widget under trans, in trans's local space.
	public static Bounds CalculateRelativeWidgetBounds(Transform trans)
	{
		return CalculateRelativeWidgetBounds(trans, trans);
	}

	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
	{
		bool first = true;
		Bounds b = new Bounds(Vector3.zero, Vector3.zero);
		foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>())
		{
			if (!w.enabled) continue;
			foreach (Vector3 corner in w.worldCorners)
			{
				Vector3 v = relativeTo.InverseTransformPoint(corner);
				if (first) { b = new Bounds(v, Vector3.zero); first = false; }
				else b.Encapsulate(v);
			}
		}
		if (first) b = new Bounds(relativeTo.InverseTransformPoint(content.position), Vector3.zero);
		return b;
	}

	/// Where the pivot lies in a rectangle: (0,0) bottom-left to (1,1) top-right.
	public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
	{
		Vector2 v = Vector2.zero;
		if (pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom) v.x = 0.5f;
		else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight) v.x = 1f;
		if (pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right) v.y = 0.5f;
		else if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight) v.y = 1f;
		return v;
	}

	/// Framerate-independent spring: the step NGUI takes, one lerp of 0.001 * strength per millisecond.
	public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
	{
		if (deltaTime > 1f) deltaTime = 1f;
		int ms = Mathf.RoundToInt(deltaTime * 1000f);
		float keep = Mathf.Pow(1f - Mathf.Clamp01(0.001f * strength), ms);
		return to + (from - to) * keep;
	}
}

/// Text layout settings of the label being measured (set by UILabel.UpdateNGUIText). There are no font
/// files: a glyph is fontSize wide for CJK characters and half of that for the rest.
public static class NGUIText
{
	public enum Alignment { Automatic, Left, Center, Right, Justified }

	public static int fontSize = 16;
	public static float rectWidth = 1000000f;
	public static float spacingX;
	public static float spacingY;
	public static Alignment alignment = Alignment.Left;

	static float GlyphWidth(char ch)
	{
		return ch >= 0x2E80 ? fontSize : fontSize * 0.5f;
	}

	/// Two corners per character of text (bottom-left, then top-right, lines going down from 0), and
	/// the character's index. Every character gets its pair, so verts[i * 2] belongs to text[i].
	public static void PrintExactCharacterPositions(string text, BetterList<Vector3> verts, BetterList<int> indices)
	{
		float lineHeight = fontSize + spacingY;
		float x = 0f, y = 0f;
		for (int i = 0; i < text.Length; ++i)
		{
			char ch = text[i];
			float w = ch == '\n' ? 0f : GlyphWidth(ch);
			if (x > 0f && x + w > rectWidth)
			{
				x = 0f;
				y += lineHeight;
			}
			verts.Add(new Vector3(x, -y - lineHeight));
			verts.Add(new Vector3(x + w, -y));
			indices.Add(i);
			if (ch == '\n')
			{
				x = 0f;
				y += lineHeight;
			}
			else x += w + spacingX;
		}
	}
}

/// Reads text line by line from bytes (a TextAsset or a byte array).
public class ByteReader
{
	byte[] mBuffer;
	int mOffset;

	public ByteReader(byte[] bytes)
	{
		mBuffer = bytes;
		// A UTF-8 byte-order mark is not part of the first line.
		if (mBuffer != null && mBuffer.Length >= 3 && mBuffer[0] == 0xEF && mBuffer[1] == 0xBB && mBuffer[2] == 0xBF) mOffset = 3;
	}

	public ByteReader(TextAsset asset) : this(asset != null ? asset.bytes : null) { }

	public bool canRead { get { return mBuffer != null && mOffset < mBuffer.Length; } }

	/// The next line without its line break, or null at the end.
	public string ReadLine(bool skipEmptyLines)
	{
		if (mBuffer == null) return null;
		int max = mBuffer.Length;
		if (skipEmptyLines) while (mOffset < max && mBuffer[mOffset] < 32) ++mOffset;
		if (mOffset >= max) return null;
		int end = mOffset;
		while (end < max && mBuffer[end] != '\n' && mBuffer[end] != '\r') ++end;
		string line = Encoding.UTF8.GetString(mBuffer, mOffset, end - mOffset);
		if (end < max && mBuffer[end] == '\r' && end + 1 < max && mBuffer[end + 1] == '\n') ++end;
		mOffset = end + 1;
		return line;
	}

	/// "key = value" lines as a dictionary; lines starting with // and lines without '=' are skipped,
	/// "\n" in a value becomes a line break.
	public Dictionary<string, string> ReadDictionary(bool skipEmptyLines)
	{
		Dictionary<string, string> dict = new Dictionary<string, string>();
		char[] separator = { '=' };
		while (canRead)
		{
			string line = ReadLine(skipEmptyLines);
			if (line == null) break;
			if (line.StartsWith("//")) continue;
			string[] split = line.Split(separator, 2, System.StringSplitOptions.RemoveEmptyEntries);
			if (split.Length == 2) dict[split[0].Trim()] = split[1].Trim().Replace("\\n", "\n");
		}
		return dict;
	}
}

/// Growable array with direct access to its buffer size.
public class BetterList<T>
{
	public T[] buffer = new T[8];
	public int size;

	public T this[int i]
	{
		get { if (i < 0 || i >= size) throw new System.IndexOutOfRangeException(); return buffer[i]; }
		set { if (i < 0 || i >= size) throw new System.IndexOutOfRangeException(); buffer[i] = value; }
	}

	public void Add(T item)
	{
		if (size == buffer.Length) System.Array.Resize(ref buffer, buffer.Length * 2);
		buffer[size++] = item;
	}
}

/// Frame time that NGUI's animations use.
public static class RealTime
{
	public static float deltaTime { get { return Time.deltaTime; } }
}
