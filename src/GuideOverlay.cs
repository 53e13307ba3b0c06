/*
 * Dims the screen except for a rectangle around a target and places four widgets around that
 * rectangle. Every Show overload reduces its input to mData, whose x and y are the rectangle's
 * centre in the overlay parent's space with the origin at screen centre. It then calls InvalidNow,
 * and CommitData lays out the strips and focus effects before repainting the alpha mask. Hide only
 * deactivates the object.
 */
using UnityEngine;


public class GuideOverlay : UIAutoCommitBehaviour
{
	private UIWidget mTop;
	private UIWidget mBottom;
	private UIWidget mLeft;
	private UIWidget mRight;
	private UITexture mTexture;
	private Texture2D mMaskTexture2D;
	private UISprite mHalo;
	private UISprite mFocus;
	
	private int mTextureWidth;
	private int mTextureHeight;
	private Vector2 mTextureScale;
	private Color mSourceColor;
	private Color mMaskColor;

	private Rect mData;

	protected override void Start()
	{
		mTop = UnityHelper.Get<UIWidget>(transform, "Top");
		mBottom = UnityHelper.Get<UIWidget>(transform, "Bottom");
		mLeft = UnityHelper.Get<UIWidget>(transform, "Left");
		mRight = UnityHelper.Get<UIWidget>(transform, "Right");
		mTexture = UnityHelper.Get<UITexture>(transform, "Texture");
		mHalo = UnityHelper.GetSprite(transform, "Halo");
		mFocus = UnityHelper.GetSprite(transform, "Focus");

		mTextureWidth = mTexture.mainTexture.width;
		mTextureHeight = mTexture.mainTexture.height;

		mMaskTexture2D = new Texture2D(mTextureWidth, mTextureHeight, TextureFormat.ARGB32, false);
		mSourceColor = new Color(1f, 1f, 1f, 0.5f);
		mMaskColor = new Color(1f, 1f, 1f, 0f);

		mTextureScale = new Vector2();
		// mTextureScale converts screen units into mask pixels; for example, a 256-pixel texture
		// on a 1024-wide screen gives 0.25.
		mTextureScale.x = mTextureWidth / Config.RealWidth;
		mTextureScale.y = mTextureHeight / Config.RealHeight;

		mTexture.material = new Material(Shader.Find("Unlit/Transparent Colored With Mask"));
		mTexture.material.SetTexture("_AlphaTex", mMaskTexture2D);
		mTexture.width = (int) Config.RealWidth + 4;
		mTexture.height = (int) Config.RealHeight + 4;
		mTexture.alpha = 0f;

		base.Start();
	}

	protected override void CommitData()
	{
		CommitCollider();
		CommitMask();
	}

	private void CommitMask()
	{
		// These are the hole's edges in mask pixels. With scale 0.25, RealWidth 1024, centre x 0
		// and width 100, left = 0.25 * (0 - 50 + 512) = 115.5 and right = 140.5, so columns 116 to
		// 140 become clear.
		float left = mTextureScale.x * (mData.x - mData.width / 2f + Config.RealWidth / 2f);
		float bottom = mTextureScale.y * (mData.y - mData.height / 2f + Config.RealHeight / 2f);
		float right = left + mData.width * mTextureScale.x;
		float top = bottom + mData.height * mTextureScale.y;

		for (int x = 0; x < mTextureWidth; x++) {
			for (int y = 0; y < mTextureHeight; y++) {
				// Pixels outside the hole get the half-transparent colour and pixels inside get
				// alpha 0. A zero-width or zero-height rectangle clears nothing, so the whole mask
				// stays dimmed.
				if (x < left || x >= right || y < bottom || y >= top) {
					mMaskTexture2D.SetPixel(x, y, mSourceColor);
				} else {
					mMaskTexture2D.SetPixel(x, y, mMaskColor);
				}
			}
		}
		mMaskTexture2D.Apply(false);
	}

	private void CommitCollider()
	{
		if (mData.width == 0f || mData.height == 0f) {
			mTop.gameObject.SetActive(false);
			mBottom.gameObject.SetActive(false);
			mLeft.gameObject.SetActive(false);
			mRight.gameObject.SetActive(false);

			mHalo.gameObject.SetActive(false);
			mFocus.gameObject.SetActive(false);
		} else {
			mTop.gameObject.SetActive(true);
			mBottom.gameObject.SetActive(true);
			mLeft.gameObject.SetActive(true);
			mRight.gameObject.SetActive(true);

			mFocus.gameObject.SetActive(true);
			mHalo.gameObject.SetActive(false);

			mHalo.transform.localPosition = new Vector3(mData.x, mData.y);
			mFocus.transform.localPosition = new Vector3(mData.x, mData.y);
			// The focus starts at five times its size and shrinks to normal over 0.5 s. The
			// one-shot finish handler then swaps it for a halo that pulses in scale between 1 and
			// 1.5 and in alpha between 0 and 1.
			mFocus.transform.localScale = new Vector3(5f, 5f, 1f);

			TweenScale scale = TweenScale.Begin(mFocus.gameObject, 0.5f, Vector3.one);
			scale.method = UITweener.Method.EaseIn;
			EventDelegate.Add(scale.onFinished, () => {
				mFocus.gameObject.SetActive(false);
				mHalo.gameObject.SetActive(true);
				mHalo.transform.localScale = Vector3.one;
				scale = TweenScale.Begin(mHalo.gameObject, 0.5f, new Vector3(1.5f, 1.5f, 1f));
				scale.style = UITweener.Style.PingPong;
				scale.method = UITweener.Method.Linear;
				mHalo.alpha = 0f;
				TweenAlpha alpha = TweenAlpha.Begin(mHalo.gameObject, 0.5f, 1f);
				alpha.style = UITweener.Style.PingPong;
			}, true);

			Vector3 localPosition = new Vector3();
			Vector2 localSize = new Vector2();

			localSize.x = Config.RealWidth;
			// The top strip runs from the rectangle's top edge to the screen top. With RealHeight
			// 640, y 100 and height 40, it is 320 - 120 = 200 high and centred at 120 + 100 = 220.
			// localPosition.x is still 0 here, so the top and bottom strips are centred
			// horizontally.
			localSize.y = Config.RealHeight / 2f - mData.y - mData.height / 2f;
			localPosition.y = mData.y + mData.height / 2f + localSize.y / 2f;

			mTop.transform.localPosition = localPosition;
			mTop.width = (int)localSize.x;
			mTop.height = (int)localSize.y;


			localSize.x = Config.RealWidth;
			// For the same numbers, the bottom strip runs from -320 to 80, so its height is 320 +
			// 100 - 20 = 400 and its centre is 80 - 200 = -120.
			localSize.y = Config.RealHeight / 2f + mData.y - mData.height / 2f;
			localPosition.y = mData.y - mData.height / 2f - localSize.y / 2f;

			mBottom.transform.localPosition = localPosition;
			mBottom.width = (int)localSize.x;
			mBottom.height = (int)localSize.y;


			localPosition.y = mData.y;
			// The left and right strips are only as tall as the rectangle and fill the space
			// between its sides and the screen edges, so the four strips tile everything except
			// the hole.
			localSize.x = Config.RealWidth / 2f + mData.x - mData.width / 2f;
			localSize.y = mData.height;
			localPosition.x = mData.x - mData.width / 2f - localSize.x / 2f;
			
			mLeft.transform.localPosition = localPosition;
			mLeft.width = (int)localSize.x;
			mLeft.height = (int)localSize.y;


			localSize.x = Config.RealWidth / 2f - mData.x - mData.width / 2f;
			localSize.y = mData.height;
			localPosition.x = mData.x + mData.width / 2f + localSize.x / 2f;
			
			mRight.transform.localPosition = localPosition;
			mRight.width = (int)localSize.x;
			mRight.height = (int)localSize.y;
		}
	}

	public void Show(Rect rt)
	{
		if (!gameObject.activeSelf) {
			gameObject.SetActive(true);
		}

		mData = rt;
		InvalidNow();
	}

	public void Show(Rect rt, Vector3 posOffset, Vector3 sizeOffset)
	{
		rt.x += posOffset.x;
		rt.y += posOffset.y;
		rt.width += sizeOffset.x;
		rt.height += sizeOffset.y;

		Show(rt);
	}

	public void Show(Transform trans)
	{
		Vector3 zero = Vector3.zero;
		Show(trans, zero, zero);
	}

	public void Show(Transform trans, Vector3 posOffset, Vector3 sizeOffset)
	{
		// The size comes from the widget bounds under trans, while the centre is trans's own world
		// position converted into the overlay parent's space.
		Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(trans);
		
		Vector3 worldPosition = trans.position;
		Vector3 relativePosition = transform.parent.InverseTransformPoint(worldPosition);
		
		Rect data = new Rect();
		data.x = relativePosition.x + posOffset.x;
		data.y = relativePosition.y + posOffset.y;
		data.width = bounds.size.x + sizeOffset.x;
		data.height = bounds.size.y + sizeOffset.y;

		Show(data);
	}

	public void Hide()
	{
		if (gameObject.activeSelf) {
			gameObject.SetActive(false);
		}
	}
}
