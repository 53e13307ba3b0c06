using UnityEngine;

/// <summary>
/// Text over a card in a battle (a skill or state name): rises and fades, then destroys itself.
/// </summary>
public class UIBattleLabelRenderer : MonoBehaviour
{
	public UILabel label;

	public void SetText(string text)
	{
		label.text = text;
	}

	public void StartTween()
	{
		TweenPosition.Begin(gameObject, 1f, transform.localPosition + new Vector3(0, 40, 0));
		TweenAlpha ta = TweenAlpha.Begin(gameObject, 0.3f, 0f);
		ta.delay = 0.7f;
		EventDelegate.Add(ta.onFinished, delegate() { Object.Destroy(gameObject); }, true);
	}
}
