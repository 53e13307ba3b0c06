/*
 * Short-lived on-screen message. Show instantiates the prefab under the given parent, or under the
 * first UIRoot, sets its text and its panel depth, and calls Open. Open slides the message into
 * place, holds it, slides it out and destroys it. A static counter of started messages raises each
 * new panel's depth.
 */
using UnityEngine;

public class LabelAlert : DisableBehaviour {
	public UILabel label;
	private static int mCount = 0;

	protected override void Start() {
		mCount ++;
		base.Start();
	}

	public void Open() {
		transform.localPosition = new Vector3(0,-50,0);
		// It rises from y -50 to 0 in 0.2s. The one-shot finish handler then waits 1s and moves it
		// from -10 to 100 in 0.3s before calling Close.
		TweenPosition tp = TweenPosition.Begin(gameObject,0.2f,new Vector3(0,0,0));
		tp.method = UITweener.Method.EaseOut;
		EventDelegate.Add(tp.onFinished, delegate() { 
			tp = TweenPosition.Begin(gameObject,0.3f,new Vector3(0,100,0));
			tp.delay = 1;
			tp.method = UITweener.Method.EaseIn;
			tp.from = new Vector3(0,-10,0);
			EventDelegate.Add(tp.onFinished, Close);
		},true);
	}

	public void Close() {
		Destroy(gameObject);
		mCount --;
	}

	public static LabelAlert Show(string text, Transform parent = null) {
		GameObject obj = AssetManager.LoadAtCommon("LabelAlert");
		if(obj == null)
			return null;
		if(parent == null && UIRoot.list.Count > 0) 
			parent = UIRoot.list[0].transform;

		GameObject go = Instantiate(obj) as GameObject;
		go.transform.parent = parent;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;

		UIPanel panel = go.GetComponent<UIPanel>();
		panel.depth = 888 + mCount;

		LabelAlert alert = go.GetComponent<LabelAlert>();
		alert.label.text = text;
		alert.Open();
		return alert;
	}
}
