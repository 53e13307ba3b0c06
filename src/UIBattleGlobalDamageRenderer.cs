/*
 * Pops up a damage number that fades in, holds, fades out and then destroys its own object.
 * Meanwhile the title slides to x -40 and then settles at x 10.
 */
using UnityEngine;

public class UIBattleGlobalDamageRenderer : MonoBehaviour
{
	public GameObject title;
	
	public NumberSprite numberSprite;
	
	public UIBattleGlobalDamageRenderer()
	{
		
	}
	
	public void SetNumber(long number, float timeScale)
	{
		numberSprite.Number = number.ToString();	
		
		// Every duration and the hold delay are divided by timeScale; with a timeScale of 2, the 1
		// second hold becomes 0.5 seconds.
		TweenAlpha tween = TweenAlpha.Begin(gameObject, 0.2f / timeScale, 1f);
		tween.from = 0;
		
		EventDelegate.Add(tween.onFinished, delegate() 
		{
			tween = TweenAlpha.Begin(gameObject, 0.2f / timeScale, 0f);
			tween.delay = 1.0f / timeScale;
			EventDelegate.Add(tween.onFinished, OnDispose);
		}, true);
		
		TweenPosition position = TweenPosition.Begin(title, 0.3f / timeScale, new Vector3(-40, 0, 0));
		position.method = UITweener.Method.EaseOut;
		EventDelegate.Add(position.onFinished, delegate() 
		{
			TweenPosition.Begin(title, 0.1f / timeScale, new Vector3(10, 0, 0));
		}, true);
		
		TweenAlpha.Begin(title, 0.5f / timeScale, 1f);
	}
	
	private void OnDispose()
	{
		Object.Destroy(gameObject);
	}
}
