/*
 * Plays a story card. Show marks the id as seen in GuideModel, loads the XmlStory, adds the prefab
 * under the first UIRoot and keeps it in the static mInstance. CommitData splits the text on '#'
 * into lines; after 1 s, Play starts a 0.1 s timer whose OnTimer types one character per tick,
 * with a 0.5 s pause between lines. A click while typing reveals all lines, and a later click or
 * Skip fades the card out over 0.3 s, calls onClose and destroys it.
 */
using UnityEngine;

public class GuideStoryPopup : UIScriptBehaviour
{
	private UITexture mTexture;
	private UIGrid mGrid;
	private UILabel[] mLabels;
	private UISpriteAnimation mAnimation;

	private int mIndex1;
	private int mIndex2;
	private string[] mDescription;
	private bool mIsPlay;
	private UpdateManager mUpdateManager;
	private VoidEventHandler mOnClose;

	private static GuideStoryPopup mInstance = null;

	protected override void Start()
	{
		mTexture = UnityHelper.Get<UITexture>(transform, "Texture");
		mGrid = UnityHelper.Get<UIGrid>(transform, "Grid");
		mLabels = mGrid.GetComponentsInChildren<UILabel>();
		mAnimation = UnityHelper.Get<UISpriteAnimation>(transform, "Animation");
		UIButton button = UnityHelper.GetButton(transform, "Skip");
		EventDelegate.Add(button.onClick, OnClickSkip);
		mUpdateManager = UpdateManager.GetInstance();

		base.Start();
	}

	protected override void CommitData()
	{
		XmlStory story = mData as XmlStory;

		string spritePath = AssetURI.GetSpritePath("Guide", story.image);
		mTexture.mainTexture = AssetManager.Load<Texture>(spritePath);
		mIndex1 = 0;
		mIndex2 = 0;

		mDescription = story.desc.Split('#');

		for (int i = 0; i < mLabels.Length; i++) {
			mLabels[i].gameObject.SetActive(false);
			mLabels[i].text = string.Empty;
		}

		mAnimation.gameObject.SetActive(true);

		mUpdateManager.DelayCall(Play, 1f);
	}

	private void Play()
	{
		mAnimation.gameObject.SetActive(false);

		mUpdateManager.RemoveTimerHandler(OnTimer);
		// Removing the handler before adding it keeps a single timer registration if Play runs
		// twice.
		mUpdateManager.AddTimerHandler(OnTimer, 0.1f);
		mIsPlay = true;
	}

	private void Stop()
	{
		mIsPlay = false;

		mAnimation.gameObject.SetActive(false);
		mUpdateManager.RemoveDelayCall(Play);
		mUpdateManager.RemoveTimerHandler(OnTimer);
		UIDelayCall delay = GetComponent<UIDelayCall>();
		if (delay != null) {
			delay.enabled = false;
		}
	}

	private void OnDestroy()
	{
		if (mUpdateManager != null) {
			mUpdateManager.RemoveDelayCall(Play);
			mUpdateManager.RemoveTimerHandler(OnTimer);
		}
	}
	
	private void OnClick()
	{
		if (mIsPlay) {
			Stop();

			for (int i = 0; i < mDescription.Length; i++) {
				if (i < mLabels.Length) {
					string str = string.Empty;
					for (int j = 0; j < mDescription[i].Length; j++) {
						str += mDescription[i][j];
					}
					mLabels[i].text = str;
					mLabels[i].gameObject.SetActive(true);
				}
			}
		} else {
			Hide();
		}
	}

	private void OnTimer()
	{
		// Lines beyond the label count are not displayed, but their characters still advance the
		// indices.
		if (mIndex1 < mLabels.Length) {
			string str = mLabels[mIndex1].text;
			str += mDescription[mIndex1][mIndex2];
			mLabels[mIndex1].gameObject.SetActive(true);
			mLabels[mIndex1].text = str;
		}
		mIndex2++;
		if (mIndex2 >= mDescription[mIndex1].Length) {
			Stop();
			mIndex2 = 0;
			mIndex1++;
			if (mIndex1 < mDescription.Length) {
				// mIsPlay is set back to true so that a click during the 0.5 s gap still reveals
				// the full text instead of closing the card.
				mIsPlay = true;
				UIDelayCall.Begin(gameObject, 0.5f, Play);
			}
		}
	}

	private void OnClickSkip()
	{
		Hide();
	}

	public static void Show(int id, VoidEventHandler onClose)
	{
		GuideModel model = ModelManager.GetModel<GuideModel>();
		// The story is marked as seen before the lookup, so an id with no XmlStory is still
		// recorded as true.
		model.SetStory(id, true);

		XmlStory story = XmlModel.Get<XmlStory>(id);

		if (story == null) {
			return;
		}

		GameObject source = AssetManager.LoadAtModule("GuideStoryPopup", "Guide");
		GameObject parent = NGUITools.AddChild(UIRoot.list[0].gameObject, source);
		mInstance = parent.GetComponent<GuideStoryPopup>();
		mInstance.Data = story;
		mInstance.mOnClose = onClose;
	}

	public static void Hide()
	{
		if (mInstance != null) {
			TweenAlpha alpha = TweenAlpha.Begin(mInstance.gameObject, 0.3f, 0f);
			EventDelegate.Set(alpha.onFinished, () => {
				if (mInstance.mOnClose != null) {
					mInstance.mOnClose();
				}
				Object.Destroy(mInstance.gameObject);
			});
		}
	}
}
