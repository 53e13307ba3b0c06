/*
 * Displays one falling drop whose child sprites all take their sprite name from mData. StartDrop
 * makes it hop up 50 units and fall back, then after a pause it fades to 0.8 alpha while moving to
 * the target. When it arrives it destroys itself and then runs the callback. Every duration and
 * delay is divided by speed. For example, speed 2 gives 0.075 s up, 0.075 s down, a 0.5 s pause
 * and a 0.15 s move.
 */
using UnityEngine;
using LitJson;

/// <summary>
/// 戰鬥墜落對象
/// </summary>
public class BattleDropout : UIScriptBehaviour
{
	private UISprite[] mSprites;
	
	protected override void Start()
	{
		// Sprites are collected in Start; a CommitData before then does nothing because of the
		// null check below.
		mSprites = gameObject.GetComponentsInChildren<UISprite>();
		base.Start();
	}
	
	//提交數據
	protected override void CommitData()
	{
		if (mSprites != null) {
			for (int i=0; i<mSprites.Length; ++i) {
				mSprites[i].spriteName = mData.ToString();
			}
		}
	}
	
	//開始掉落
	public void StartDrop(Vector3 pos1, float speed, EventDelegate.Callback onfinish)
	{
		Vector3 pos = transform.localPosition;
		TweenPosition tween = TweenPosition.Begin(gameObject, 0.15f / speed, pos + new Vector3(0, 50, 0));
		tween.method = UITweener.Method.EaseOut;
		EventDelegate.Add(tween.onFinished, delegate () {
			tween = TweenPosition.Begin(gameObject, 0.15f / speed, pos);
			tween.method = UITweener.Method.EaseIn;
			EventDelegate.Add(tween.onFinished, delegate () {
				// The fade and the final move share the same delay, so they start together.
				TweenAlpha alpha = TweenAlpha.Begin(gameObject, 0.3f / speed, 0.8f);
				alpha.delay = 1f / speed;
				tween = TweenPosition.Begin(gameObject, 0.3f / speed, pos1);
				tween.delay = 1f / speed;
				EventDelegate.Add(tween.onFinished, delegate () {
					// Unity's Destroy takes effect at the end of the frame, so onfinish still runs
					// after this call.
					Destroy(gameObject);
					onfinish();
				}, true);
			}, true);
		}, true);
	}
}
