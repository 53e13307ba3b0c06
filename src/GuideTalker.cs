/*
 * Shows a dialogue bubble beside a hero portrait on the left or right. Show stores the texts and
 * flags and calls InvalidNow. CommitData hides the name and text, shows the overlay only when dark
 * is set, loads the portrait, and pops the background from scale zero over 0.15 s, revealing the
 * name and text once the tween ends. The right side mirrors the bubble through a target x scale of
 * -1.
 */
using UnityEngine;

public class GuideTalker : UIAutoCommitBehaviour
{
	public enum Type
	{
		Left,
		Right,
	}
	
	private UISprite mBackground;
	private UISprite mOverlay;
	private UITexture mLeftBody;
	private UITexture mRightBody;
	private UILabel mLeftName;
	private UILabel mRightName;
	private UILabel mDescription;
	private GuideShaker mLeftShaker;
	private GuideShaker mRightShaker;

	private Type mType;
	private string mBody;
	private string mName;
	private string mDesc;
	private bool mShake;
	private bool mDark;

	protected override void Start()
	{
		mBackground = UnityHelper.GetSprite(transform, "Background");
		mOverlay = UnityHelper.GetSprite(transform, "Overlay");
		mLeftBody = UnityHelper.Get<UITexture>(transform, "LeftBody");
		mRightBody = UnityHelper.Get<UITexture>(transform, "RightBody");
		mLeftName = UnityHelper.GetLabel(transform, "LeftName");
		mRightName = UnityHelper.GetLabel(transform, "RightName");
		mDescription = UnityHelper.GetLabel(transform, "Description");
		mLeftShaker = mLeftBody.GetComponent<GuideShaker>();
		mRightShaker = mRightBody.GetComponent<GuideShaker>();

		base.Start();
	}

	protected override void CommitData()
	{
		mLeftName.gameObject.SetActive(false);
		mRightName.gameObject.SetActive(false);
		mDescription.gameObject.SetActive(false);
		mOverlay.gameObject.SetActive(mDark);

		TweenScale scale = mBackground.GetComponent<TweenScale>();
		if (scale != null) {
			// Removing the old tween makes Begin below add a fresh TweenScale instead of reusing
			// the existing component, which NGUI's Begin would otherwise do.
			DestroyImmediate(scale);
		}
		
		if (mType == Type.Left) {
			mLeftBody.gameObject.SetActive(true);
			mRightBody.gameObject.SetActive(false);
			mBackground.transform.localScale = Vector3.zero;
			// The left bubble sits at (-235, 130); the right bubble uses x 235 instead.
			mBackground.transform.localPosition = new Vector3(-235f, 130f, 0f);
			
			string spritePath = AssetURI.GetHeroPath(mBody);
			mLeftBody.mainTexture = AssetManager.Load<Texture>(spritePath);
			mLeftName.text = mName;
			// Both sides share mDescription, formatted with ColorConfig.MiniumString.
			mDescription.text = ColorConfig.FormatText(mDesc, ColorConfig.MiniumString);
			
			scale = TweenScale.Begin(mBackground.gameObject, 0.15f, Vector3.one);
			scale.method = UITweener.Method.EaseOut;
			// The handler is added with oneShot true, so this reveal runs only once, when this
			// tween finishes.
			EventDelegate.Add(scale.onFinished, () => {
				mBackground.gameObject.SetActive(false);
				mBackground.gameObject.SetActive(true);
				mLeftName.gameObject.SetActive(true);
				mDescription.gameObject.SetActive(true);
			}, true);
			
			if (mShake) {
				// The shake flag gives the portrait's GuideShaker 0.15 s of jitter, starting
				// immediately.
				mLeftShaker.Shake(0f, 0.15f);
			}
		} else {
			mRightBody.gameObject.SetActive(true);
			mLeftBody.gameObject.SetActive(false);
			mBackground.transform.localScale = Vector3.zero;
			mBackground.transform.localPosition = new Vector3(235f, 130f, 0f);
			
			string spritePath = AssetURI.GetHeroPath(mBody);
			mRightBody.mainTexture = AssetManager.Load<Texture>(spritePath);
			mRightName.text = mName;
			mDescription.text = ColorConfig.FormatText(mDesc, ColorConfig.MiniumString);
			
			scale = TweenScale.Begin(mBackground.gameObject, 0.15f, new Vector3(-1f, 1f, 1f));
			scale.method = UITweener.Method.EaseOut;
			EventDelegate.Add(scale.onFinished, () => {
				mBackground.gameObject.SetActive(false);
				mBackground.gameObject.SetActive(true);
				mRightName.gameObject.SetActive(true);
				mDescription.gameObject.SetActive(true);
			}, true);
			
			if (mShake) {
				mRightShaker.Shake(0f, 0.15f);
			}
		}
	}

	public void Show(string body, string name, string desc, Type type, bool shake, bool dark)
	{
		if (!gameObject.activeSelf) {
			gameObject.SetActive(true);
		}

		mBody = body;
		mName = name;
		mDesc = desc;
		mType = type;
		mShake = shake;
		mDark = dark;

		InvalidNow();
	}

	public void Hide()
	{
		if (gameObject.activeSelf) {
			gameObject.SetActive(false);
		}
	}
}
