using UnityEngine;

/// <summary>
/// Word art over a card in a battle ("power_up", "dodge" ...): the sprite named by the text pops in,
/// holds and fades, then destroys itself.
/// </summary>
public class UIBattleTextRenderer : MonoBehaviour
{
	public UISprite sprite;

	public void SetText(string name)
	{
		sprite.spriteName = name;
		sprite.MakePixelPerfect();
	}

	public void StartTween(float timeScale)
	{
		TweenScale ts = TweenScale.Begin(gameObject, 0.2f / timeScale, transform.localScale);
		ts.from = transform.localScale * 1.5f;
		TweenAlpha ta = TweenAlpha.Begin(gameObject, 0.3f / timeScale, 0f);
		ta.from = 1f;
		ta.delay = 0.8f / timeScale;
		EventDelegate.Add(ta.onFinished, delegate() { Object.Destroy(gameObject); }, true);
	}
}
