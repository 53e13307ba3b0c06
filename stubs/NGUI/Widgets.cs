// Replaces NGUI's widgets, panels and roots (UIRect, UIWidget, UIBasicSprite, UISprite, UITexture, UILabel, UIAtlas,
// UIPanel, UIRoot, UISpriteAnimation, UITextList): they keep the state the game reads and writes
// (text, sprite, texture, size, depth, colour, alpha, pivot, clip region) and draw nothing.
using System.Collections.Generic;
using UnityEngine;

/// What widgets and panels share: an alpha and the widget or panel they sit in.
public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }

	/// The nearest widget or panel above this one.
	public UIRect parent
	{
		get { return transform.parent != null ? NGUITools.FindInParents<UIRect>(transform.parent.gameObject) : null; }
	}
}

/// A rectangle of the UI with a size, a pivot, a depth and a colour.
public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth;

	public Color color { get { return mColor; } set { mColor = value; } }

	public override float alpha { get { return mColor.a; } set { mColor.a = value; } }

	/// Sizes are at least 2, as in NGUI.
	public int width { get { return mWidth; } set { mWidth = Mathf.Max(2, value); } }

	public int height { get { return mHeight; } set { mHeight = Mathf.Max(2, value); } }

	public int depth { get { return mDepth; } set { mDepth = value; } }

	/// Changing the pivot moves the widget so that its rectangle stays where it was.
	public Pivot pivot
	{
		get { return mPivot; }
		set
		{
			if (mPivot == value) return;
			Vector2 before = NGUIMath.GetPivotOffset(mPivot);
			Vector2 after = NGUIMath.GetPivotOffset(value);
			mPivot = value;
			Vector3 scale = transform.localScale;
			Vector3 pos = transform.localPosition;
			pos.x += (after.x - before.x) * mWidth * scale.x;
			pos.y += (after.y - before.y) * mHeight * scale.y;
			transform.localPosition = pos;
		}
	}

	/// Corners in world space: bottom-left, top-left, top-right, bottom-right.
	public Vector3[] worldCorners
	{
		get
		{
			Vector2 po = NGUIMath.GetPivotOffset(mPivot);
			float x0 = -po.x * mWidth, y0 = -po.y * mHeight, x1 = x0 + mWidth, y1 = y0 + mHeight;
			Transform t = transform;
			return new Vector3[]
			{
				t.TransformPoint(new Vector3(x0, y0, 0f)), t.TransformPoint(new Vector3(x0, y1, 0f)),
				t.TransformPoint(new Vector3(x1, y1, 0f)), t.TransformPoint(new Vector3(x1, y0, 0f)),
			};
		}
	}

	/// Rounds the position to whole units and resets the scale to 1 (keeping mirroring).
	public virtual void MakePixelPerfect()
	{
		Transform t = transform;
		Vector3 pos = t.localPosition;
		t.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), Mathf.Round(pos.z));
		Vector3 ls = t.localScale;
		t.localScale = new Vector3(Mathf.Sign(ls.x), Mathf.Sign(ls.y), 1f);
	}
}

public class UIBasicSprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled, Advanced }

	[SerializeField] protected Type mType = Type.Simple;

	public Type type { get { return mType; } set { mType = value; } }
}

/// A sprite of an atlas, named by spriteName.
public class UISprite : UIBasicSprite
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }

	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
}

/// A widget showing a whole texture.
public class UITexture : UIBasicSprite
{
	[SerializeField] Texture mTexture;
	[SerializeField] Material mMat;

	public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }

	public Material material { get { return mMat; } set { mMat = value; } }

	/// Takes the texture's own size when the texture has one (placeholders have none).
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (mTexture == null || mTexture.width <= 0 || mTexture.height <= 0) return;
		width = mTexture.width;
		height = mTexture.height;
	}
}

/// A text widget.
public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline }

	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;
	[SerializeField] Effect mEffectStyle = Effect.None;
	[SerializeField] NGUIText.Alignment mAlignment = NGUIText.Alignment.Automatic;
	[SerializeField] bool mApplyGradient;
	[SerializeField] Color mGradientTop = Color.white;
	[SerializeField] Color mGradientBottom = new Color(0.7f, 0.7f, 0.7f);

	public string text { get { return mText; } set { mText = value ?? ""; } }

	public int fontSize { get { return mFontSize; } set { mFontSize = value; } }

	public Effect effectStyle { get { return mEffectStyle; } set { mEffectStyle = value; } }

	public NGUIText.Alignment alignment { get { return mAlignment; } set { mAlignment = value; } }

	public bool applyGradient { get { return mApplyGradient; } set { mApplyGradient = value; } }

	public Color gradientTop { get { return mGradientTop; } set { mGradientTop = value; } }

	public Color gradientBottom { get { return mGradientBottom; } set { mGradientBottom = value; } }

	/// Hands this label's layout settings to NGUIText before measuring.
	public void UpdateNGUIText()
	{
		NGUIText.fontSize = mFontSize;
		NGUIText.rectWidth = mWidth;
		NGUIText.spacingX = 0f;
		NGUIText.spacingY = 0f;
		NGUIText.alignment = mAlignment == NGUIText.Alignment.Automatic ? NGUIText.Alignment.Left : mAlignment;
	}
}

/// A sprite atlas. Art is not committed, so an atlas only knows the sprite names it is given.
public class UIAtlas : MonoBehaviour
{
	public List<string> spriteList = new List<string>();
}

/// Clips its widgets to baseClipRegion (centre x, y and size z, w) moved by clipOffset; draws nothing.
public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth;
	[SerializeField] Vector4 mClipRange;
	[SerializeField] Vector2 mClipOffset;

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

	public int depth { get { return mDepth; } set { mDepth = value; } }

	public Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; } }

	public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }

	public GameObject cachedGameObject { get { return gameObject; } }

	/// Clip region after the offset, in the panel's local space.
	public Vector4 finalClipRegion
	{
		get { return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w); }
	}

	/// Size of the visible area: the clip region, or the screen when the panel does not clip.
	public float width { get { return mClipRange.z > 0f ? mClipRange.z : Screen.width; } }

	public float height { get { return mClipRange.w > 0f ? mClipRange.w : Screen.height; } }

	/// Corners of the visible area in world space: bottom-left, top-left, top-right, bottom-right.
	public Vector3[] worldCorners
	{
		get
		{
			Vector4 cr = finalClipRegion;
			float hx = width * 0.5f, hy = height * 0.5f;
			float x0 = cr.x - hx, x1 = cr.x + hx, y0 = cr.y - hy, y1 = cr.y + hy;
			Transform t = transform;
			return new Vector3[]
			{
				t.TransformPoint(new Vector3(x0, y0, 0f)), t.TransformPoint(new Vector3(x0, y1, 0f)),
				t.TransformPoint(new Vector3(x1, y1, 0f)), t.TransformPoint(new Vector3(x1, y0, 0f)),
			};
		}
	}
}

/// Root of a UI tree; every enabled root is in list.
public class UIRoot : MonoBehaviour
{
	public static List<UIRoot> list = new List<UIRoot>();

	void OnEnable() { list.Add(this); }

	void OnDisable() { list.Remove(this); }
}

/// Plays the atlas sprites whose names start with namePrefix on the UISprite beside it.
public class UISpriteAnimation : MonoBehaviour
{
	[SerializeField] int mFPS = 30;
	[SerializeField] string mPrefix = "";
	[SerializeField] bool mLoop = true;
	[SerializeField] bool mSnap = true;

	UISprite mSprite;
	float mDelta;
	int mIndex;
	bool mActive = true;
	List<string> mSpriteNames = new List<string>();

	public int framesPerSecond { get { return mFPS; } set { mFPS = value; } }

	public string namePrefix { get { return mPrefix; } set { if (mPrefix != value) { mPrefix = value; RebuildSpriteList(); } } }

	public bool loop { get { return mLoop; } set { mLoop = value; } }

	public bool isPlaying { get { return mActive; } }

	void Start() { RebuildSpriteList(); }

	void Update()
	{
		if (!mActive || mSpriteNames.Count < 2 || mFPS <= 0) return;
		mDelta += RealTime.deltaTime;
		float rate = 1f / mFPS;
		if (rate >= mDelta) return;
		mDelta = mDelta - rate;
		if (++mIndex >= mSpriteNames.Count)
		{
			mIndex = 0;
			mActive = mLoop;
		}
		if (mActive) ShowFrame();
	}

	void ShowFrame()
	{
		mSprite.spriteName = mSpriteNames[mIndex];
		if (mSnap) mSprite.MakePixelPerfect();
	}

	/// Collects the frame names from the sprite's atlas, in name order.
	public void RebuildSpriteList()
	{
		if (mSprite == null) mSprite = GetComponent<UISprite>();
		mSpriteNames.Clear();
		if (mSprite == null || mSprite.atlas == null) return;
		foreach (string name in mSprite.atlas.spriteList)
			if (string.IsNullOrEmpty(mPrefix) || name.StartsWith(mPrefix)) mSpriteNames.Add(name);
		mSpriteNames.Sort(System.StringComparer.Ordinal);
	}

	public void Play() { mActive = true; }

	public void Pause() { mActive = false; }

	public void ResetToBeginning()
	{
		mActive = true;
		mIndex = 0;
		if (mSprite != null && mSpriteNames.Count > 0) ShowFrame();
	}
}

/// A label that keeps the last lines added to it.
public class UITextList : MonoBehaviour
{
	public UILabel textLabel;
	public int paragraphHistory = 100;

	List<string> mParagraphs = new List<string>();

	public void Add(string text)
	{
		mParagraphs.Add(text);
		if (mParagraphs.Count > paragraphHistory) mParagraphs.RemoveAt(0);
		if (textLabel != null) textLabel.text = string.Join("\n", mParagraphs);
	}
}
