/*
 * Runs a cup-shuffle reward screen. Start builds ten cups stacked off to the side and ten reward
 * slots on a fixed grid, and CommitData fills the slots from a CupPlayInfoVO. Pressing start
 * chains four tween stages, OnPlay, OnRandom, OnRun and OnFinish. Each stage starts when the
 * previous one ends and is guarded by mFlag. OnSetItemData then makes the cups clickable, and a
 * click is passed up through onTrigger.
 */
using UnityEngine;
using System.Collections.Generic;

public class CupPlayCanvas : UIScriptBehaviour
{
	int[] Xpos = { -120, 120, -230, 0, 230, -120, 120, -230, 0, 203};
	int[] Ypos  = { 32, 32, -87, -87, -87, -196, -196, -322, -322, -322};

	List<CupPlayItemRenderer> mListItem;
	List<CupPlayGoodItemRenderer> mListGood;

	GameObject mCupCanvas;
	GameObject mItemCanvas;
	UIButton mBtnStart;

	GameObject mBox;

	/// <summary>
	/// Stage counter for the shuffle: 0 before OnPlay's tweens end, then 1, 2, 3 and 4 as each
	/// stage ends; CommitData resets it to 0.
	/// </summary>
	int mFlag;
	int mGet;

	protected override void Start()
	{
		if (GlobalModel.GetUser ().ext_icon [23] != 1) {
			AudioManager.GetInstance().PlayMusic(!Config.IsShowVip && Config.TextureType > 0 ? "main_bg_" +  Config.TextureType : "main_bg", false);
		}

		mCupCanvas = UnityHelper.GetObject (transform, "Cup");
		mItemCanvas = UnityHelper.GetObject (transform, "Item");

		mListItem = new List<CupPlayItemRenderer> ();

		GameObject itemPrefab = AssetManager.LoadAtModule ("CupPlayItem", "CupPlay");

		mListGood = new List<CupPlayGoodItemRenderer> ();

		GameObject goodPrefab = AssetManager.LoadAtModule ("CupPlayGood", "CupPlay");

		for (int i = 0; i < 10; ++i) {

			GameObject obj = Instantiate (itemPrefab) as GameObject;
			obj.transform.parent = mCupCanvas.transform;
			obj.transform.localScale = Vector3.one;

			// Cups start in a column at x 234, stepping down 15 units each: cup 0 at y 165, cup 9
			// at y 30.
			obj.transform.localPosition = new Vector3(234, 165 + (i * -15));

			CupPlayItemRenderer renderer = obj.GetComponent<CupPlayItemRenderer>();

			renderer.eventHandler = OnClickItem;
			renderer.gameObject.SetActive(false);

			mListItem.Add(renderer);

			GameObject good = Instantiate (goodPrefab) as GameObject;
			good.transform.parent = mItemCanvas.transform;
			good.transform.localScale = Vector3.one;

			good.transform.localPosition = new Vector3(Xpos[i], Ypos[i]);

			mListGood.Add(good.GetComponent<CupPlayGoodItemRenderer>());
		}

		for (int i = 0; i < mListItem.Count; ++i) {
			mListItem[mListItem.Count-i-1].gameObject.SetActive(true);
		}

		mBtnStart = UnityHelper.GetButton (transform, "BtnStart");
		EventDelegate.Add (mBtnStart.onClick, OnClickStart);

		mBox = UnityHelper.GetObject (transform, "Box");
		mBox.gameObject.SetActive (false);

		mFlag = 0;

		base.Start();
	}
	
	void OnClickItem(string type, object data)
	{
		AudioManager.GetInstance ().PlaySound ("cupplay_open");

		onTrigger (CupPlayEventType.ON_CLICK_ITEM, data);
	}

	void OnClickStart()
	{
		if (mGet < 9) {
			OnPlay ();

			mBox.gameObject.SetActive(true);
		}
	}

	void OnPlay()
	{
		for (int i = 0; i < mListItem.Count; ++i) {
			TweenPosition tween = TweenPosition.Begin(mListItem[i].gameObject, 0.5f, new Vector3(Xpos[i], Ypos[i]));
			// All tweens last 0.5 seconds, so only the last cup's tween gets the finish handler.
			// The true argument makes the handler fire once, and the mFlag check keeps the stage
			// from running twice.
			if (i == 9) {
				EventDelegate.Add (tween.onFinished, delegate {
					if (mFlag == 0) {
						mFlag = 1;

						CupPlayInfoVO info = (CupPlayInfoVO) mData;

						for (int j = 0; j < info.reward.Count; ++j)
						{
							// Only collected rewards stay visible; the rest are hidden before the
							// cups move.
							mListGood[j].gameObject.SetActive (info.reward[j].get == 1);
						}

						UIDelayCall.Begin(gameObject, 0.2f, OnRandom);
					}
				}, true);
			}
		}
	}

	void OnRandom()
	{
		for (int i = 0; i < mListItem.Count; ++i) {
			// Places cup i on a circle of radius 30 around (0, -189), passing 36 * i to Math.Cos
			// and Math.Sin as radians; cup 0 lands at (30, -189).
			float x = (float)(30d * System.Math.Cos (36 * i));
			float y = (float)(-189d + 30d * System.Math.Sin (36 * i));

			TweenPosition tween = TweenPosition.Begin(mListItem[i].gameObject, 0.5f, new Vector3(x, y));
			if (i == 9) {
				EventDelegate.Add (tween.onFinished, delegate {
					if (mFlag == 1) {
						mFlag = 2;
						OnRun();
					}
				}, true);
			}
		}
	}
	
	void OnRun()
	{
		AudioManager.GetInstance().PlaySound("cupplay_play");

		for (int i = 0; i < mListItem.Count; ++i) {
			float x = (float)(30d * System.Math.Cos(36 * (i+6)));
			float y = (float)(-189d + 30d * System.Math.Sin (36 * (i+6)));

			TweenPosition tween = TweenPosition.Begin(mListItem[i].gameObject, 0.5f, new Vector3(x, y));
			if (i == 9) {
				EventDelegate.Add (tween.onFinished, delegate {
					if (mFlag == 2) {
						mFlag = 3;
						UIDelayCall.Begin(gameObject, 0.2f, OnFinish);
					}
				}, true);
			}
		}
	}

	void OnFinish()
	{
		for (int i = 0; i < mListItem.Count; ++i) {
			TweenPosition tween = TweenPosition.Begin(mListItem[i].gameObject, 0.5f, new Vector3(Xpos[i], Ypos[i]));
			if (i == 9) {
				EventDelegate.Add (tween.onFinished, delegate {
					if (mFlag == 3) {
						mFlag = 4;
						OnSetItemData();
					}
				}, true);
			}
		}
	}

	void OnSetItemData()
	{
		CupPlayInfoVO info = (CupPlayInfoVO) mData;
		
		// Only the first reward.Count cups get a line, which makes them clickable in
		// CupPlayItemRenderer.
		for (int i = 0; i < info.reward.Count; ++i)
		{
			mListItem[i].Data = true;
		}

		mBox.gameObject.SetActive (false);
	}

	/// <summary>
	/// Returns a random order of 0 to total - 1. Each step picks from the unused part of a, then
	/// moves the last unused value into the picked slot. For total 3 with picks 1, 0, 0 the result
	/// is {1, 0, 2}.
	/// </summary>
	public static int[] GetRandomSequence2(int total)
	{
		int[] a = new int[total];
		int[] b = new int[total];
		for (int i = 0; i < total; ++i) {
			a[i] = i;
		}

		System.Random rd = new System.Random();
		int last = total - 1;

		for (int i = 0; i < total; ++i) {
			int ran = rd.Next(0, last + 1);

			b[i] = a[ran];
			a[ran] = a[last];

			--last;
		}
		
		return b;
	}

	protected override void CommitData()
	{
		if (mData != null) {
			mGet = 0;
			mFlag = 0;
			CupPlayInfoVO info = (CupPlayInfoVO) mData;

			// Sorting by get descending puts collected rewards first, so the first mGet cups are
			// the ones hidden. For example, gets {0, 1, 0, 1} become {1, 1, 0, 0}, mGet is 2, and
			// cups 0 and 1 disappear.
			info.reward.Sort((CupPlayValue a, CupPlayValue b) => {
				return b.get.CompareTo(a.get);
			});

			for (int i = 0; i < info.reward.Count; ++i)
			{
				mListGood[i].Data = info.reward[i];
				if (info.reward[i].get == 1)
				{
					mGet += 1;
					mListItem[i].gameObject.SetActive(false);
				}
			}

			// With 9 collected there is no shuffle: the tenth reward slot is hidden, and every cup
			// is put on the grid and given its line at once.
			if (mGet == 9)
			{
				mListGood[9].gameObject.SetActive(false);

				for (int j = 0; j < mListItem.Count; ++j) {
					mListItem[j].transform.localPosition = new Vector3(Xpos[j], Ypos[j]);
					mListItem[j].Data = true;
				}
			}
		}
	}
}
