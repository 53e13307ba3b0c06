/*
 * Plays guide visuals on this object's sprite. Show loads an atlas from Resources by name and
 * restarts the sprite animation, and the subtitle methods show or hide a child Label. ShowText
 * chains tweens: it fades out, swaps in a still hero image, fades back in, then reveals two text
 * sprites one after another. Hide fades the object out, destroys it and then calls the given
 * callback.
 */
using UnityEngine;

public class GuideAnimation : UIScriptBehaviour
{
	protected override void Start ()
	{
		base.Start();
	}
	
	public void Show(string name)
	{
		gameObject.SetActive(true);
		
		string path = AssetURI.GetAnimationPath("Guide", name);
		// Resources.Load returns null when nothing exists at the path, which would leave the
		// sprite without an atlas.
		UIAtlas atlas = Resources.Load<UIAtlas>(path);
		
		UISprite s = GetComponent<UISprite>();
		s.atlas = atlas;
		
		UISpriteAnimation a = GetComponent<UISpriteAnimation>();
		// Restarting from the first frame makes each Show play from the start.
		a.ResetToBeginning();
	}
	
	public void ShowSubtitle(string txt)
	{
		UILabel label = UnityHelper.GetLabel(transform, "Label");
		label.gameObject.SetActive(true);
		label.text = txt;
	}
	
	public void HideSubtitle()
	{
		GameObject label = UnityHelper.GetObject(transform, "Label");
		label.SetActive(false);
	}
	
	public void ShowText()
	{
		// The final true on each EventDelegate.Add makes the callback one-shot, so each stage runs
		// only once when its tween ends.
		TweenAlpha tween = TweenAlpha.Begin(gameObject, 1f, 0f);
		
		EventDelegate.Add(tween.onFinished, () => {
			string path = AssetURI.GetAnimationPath("Guide", "guide3");
			UIAtlas atlas = Resources.Load<UIAtlas>(path);
			UISprite s = GetComponent<UISprite>();
			s.atlas = atlas;
			s.spriteName = "hero";
			UISpriteAnimation a = GetComponent<UISpriteAnimation>();
			// The animation is disabled so it does not overwrite the fixed hero sprite.
			a.enabled = false;
			
			// Reassigning the captured variable lets the next stage hook the fade-in tween.
			tween = TweenAlpha.Begin(gameObject, 1f, 1f);
			EventDelegate.Add(tween.onFinished, () => {
				// ADD TEXT
				UISprite text1 = NGUITools.AddSprite(gameObject, atlas, "txt_1");
				UISprite text2 = NGUITools.AddSprite(gameObject, atlas, "txt_2");
				
				text1.transform.localPosition = new Vector3(225f, 56f, 0f);
				text2.transform.localPosition = new Vector3(-225f, -52f, 0f);
				
				text1.MakePixelPerfect();
				text2.MakePixelPerfect();
				// The second text stays hidden until the first one's 0.2-second scale tween ends,
				// and it appears with a second sound.
				text2.gameObject.SetActive(false);
				
				AudioManager.GetInstance().PlaySound("wujiangchuxian");
				TweenScale ts = TweenScale.Begin(text1.gameObject, .2f, Vector3.one);
				
				EventDelegate.Add(ts.onFinished, () => {
					AudioManager.GetInstance().PlaySound("wujiangchuxian");
					text2.gameObject.SetActive(true);
				}, true);
			}, true);
		}, true);
	}
	
	public void Hide(EventDelegate.Callback onFinish)
	{
		TweenAlpha tween = TweenAlpha.Begin(gameObject, .5f, 0f);
		EventDelegate.Add(tween.onFinished, () => {
			// Destroy takes effect at the end of the frame, so the callback below still runs; a
			// null onFinish would throw here.
			Destroy(gameObject);
			onFinish();
		}, true);
		
	}
	
}
