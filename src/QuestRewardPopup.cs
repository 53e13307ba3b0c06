/*
 * Slides the popup up into place while fading it in, holds it for closeTime seconds, then slides
 * it further up while fading it out and removes it through PopupManager.
 */
using ASGame;
using UnityEngine;

public class QuestRewardPopup : RewardPopup
{

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
    }

	public static void Show(object data, string title = "", float closeTime = 1.5f, bool isAuto = true, VoidEventHandler onClose = null) { 
	}

	public void PlayAnimation(float closeTime){
		var tp = TweenPosition.Begin(gameObject, 0.2f, Vector3.zero);
		tp.method = UITweener.Method.EaseOut;
		tp.from = new Vector3(0, -100);
		var ta = TweenAlpha.Begin(gameObject, 0.2f, 1);
		ta.from = 0;
		// The exit tweens start only after the entry move finishes, and each callback is added as
		// one-shot; alpha is forced to 1 so the panel is fully shown during the hold.
		EventDelegate.Add(tp.onFinished, delegate(){
			GetComponent<UIPanel>().alpha = 1;
			tp = TweenPosition.Begin(gameObject, 0.3f, new Vector3(0, 100));
			tp.delay = closeTime;
			tp.method = UITweener.Method.EaseIn;
			ta = TweenAlpha.Begin(gameObject, 0.3f, 0);
			ta.delay = closeTime;
			EventDelegate.Add(tp.onFinished, delegate () {
	            CloseCallback();
	        }, true);
		}, true);
	}

	private void CloseCallback(GameObject go = null) {
        PopupManager.RemovePopup(gameObject, true);
    }
}
