/*
 * Builds a vertical strip of five number sprites, spaced 95 units apart under a grid, and slides
 * the grid to make a rolling-digit cell. Start creates the sprites. CommitData fills them from a
 * WishingItemRendererValue and resets the grid to its rest position. BeginTweenPosition then
 * animates the grid and reports "finish_one_wishing_rolling" with this cell's index through
 * eventHandler.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 祈愿显示――摇摆条
/// </summary>
public class UIWishingGoldCellItemRenderer : UIItemRenderer
{
	public int index;
	private const int MAX_COUNT = 5;
	private UIGrid mGrid;
	private TweenPosition mTweenPostion;
	private Vector3 mVec1;
	private Vector3 mVec2;
	private List<UISprite> mNumbers;

	protected override void Start()
	{
		mGrid = UnityHelper.Get<UIGrid>(transform, "Grid");
		mNumbers = new List<UISprite>();
		// With MAX_COUNT 5 this is (0, -380, 0), four cell heights of 95, which is the tween
		// target; mVec2 is the rest position that CommitData restores before each roll.
		mVec1 = new Vector3(0, -(95 * (MAX_COUNT - 1)), 0);
		mVec2 = new Vector3(0, 0, 0);
		
		InitView();
		base.Start();
	}
	
	private void InitView()
	{
		GameObject go = AssetManager.LoadAtModule("WishingGoldCellNumberItemRenderer", "Wishing");
		for (int i = 0; i < MAX_COUNT; i++)
		{
			GameObject mGameObject = Instantiate(go) as GameObject;
			mGameObject.transform.parent = mGrid.transform;
			mGameObject.transform.localScale = Vector3.one;
			// Each sprite sits one cell height below the previous one: y = 0, -95, -190, -285,
			// -380.
			mGameObject.transform.localPosition = new Vector3(0, -95 * i, 0);
			UISprite mUISprite = mGameObject.GetComponentInChildren<UISprite>();
			mUISprite.spriteName = "-";
			mNumbers.Add(mUISprite);
		}
		mGrid.repositionNow = true;
	}
	
	protected override void CommitData()
	{
		WishingItemRendererValue value = (WishingItemRendererValue)mData;
		if (value != null)
		{
			mGrid.transform.localPosition = mVec2;
			if (value.gold != "-")
			{
				mNumbers[0].spriteName = value.gold.ToString();
				mNumbers[0].MakePixelPerfect();

				// The sprites between the first and the last only show random digits as filler for
				// the roll.
				for (int i = 1; i < MAX_COUNT; i++)
				{
					mNumbers[i].spriteName = NGUITools.RandomRange(0, 9).ToString();
					mNumbers[i].MakePixelPerfect();
				}

				// When isOld is false the last cell shows "-"; when it is true the last cell shows
				// the same gold digit as the first.
				if (!value.isOld)
				{
					mNumbers[MAX_COUNT - 1].spriteName = "-";
				}
				else
				{
					mNumbers[MAX_COUNT - 1].spriteName = value.gold.ToString();
				}
				mNumbers[MAX_COUNT - 1].MakePixelPerfect();
			}
			else
			{
				// A gold value of "-" fills all five cells with "-".
				for (int i = 0; i < MAX_COUNT; i++)
				{
					mNumbers[i].spriteName = value.gold.ToString();
					mNumbers[i].MakePixelPerfect();
				}
			}
		}
	}

	public void BeginTweenPosition()
	{
		mTweenPostion = TweenPosition.Begin(mGrid.gameObject, 0.2f * MAX_COUNT, mVec1);
		mTweenPostion.method = UITweener.Method.EaseInOut;
		// The tween lasts 0.2 * 5 = 1 second. Cells with index 0 to 3 report at the halfway point,
		// 0.5 s, and the cell with index 4 reports only when its tween finishes.
		if (index < MAX_COUNT - 1)
		{
			UpdateManager.GetInstance().DelayCall(OnfinishTweenPostion, 0.2f * MAX_COUNT / 2f);
		}
		else
		{
			mTweenPostion.AddOnFinished(OnfinishTweenPostion);
		}
	}

	private void OnfinishTweenPostion()
	{
		eventHandler("finish_one_wishing_rolling", index);
	}
}
