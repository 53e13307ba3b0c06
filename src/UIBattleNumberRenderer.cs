using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Floating damage or heal number in a battle. Get places one at a position under the effect layer;
/// Clear removes every number still shown when the battle ends.
/// </summary>
public class UIBattleNumberRenderer : MonoBehaviour
{
	public NumberSprite numberSprite;

	private static List<GameObject> mLive = new List<GameObject>();

	public static GameObject Get(Transform parent, Vector3 position)
	{
		GameObject asset = AssetManager.LoadAtModule("BattleNumberRenderer", "Battle");
		GameObject go = Object.Instantiate(asset) as GameObject;
		go.transform.parent = parent;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = position;
		mLive.Add(go);
		return go;
	}

	public static void Clear()
	{
		for (int i = 0; i < mLive.Count; i++)
		{
			if (mLive[i] != null)
			{
				Object.Destroy(mLive[i]);
			}
		}
		mLive.Clear();
	}

	/// <summary>
	/// The digit sprites are named prefix + character, e.g. "red_" + "-", "red_" + "5".
	/// </summary>
	public void SetPrefix(string prefix)
	{
		numberSprite.prefix = prefix;
	}

	public void SetNumber(string number)
	{
		numberSprite.Number = number;
	}

	/// <summary>
	/// Rises 60 units and fades out, then destroys itself; faster at a higher timeScale.
	/// </summary>
	public void StartTween(float timeScale)
	{
		TweenPosition tp = TweenPosition.Begin(gameObject, 0.6f / timeScale, transform.localPosition + new Vector3(0, 60, 0));
		tp.method = UITweener.Method.EaseOut;
		TweenAlpha ta = TweenAlpha.Begin(gameObject, 0.3f / timeScale, 0f);
		ta.delay = 0.4f / timeScale;
		EventDelegate.Add(ta.onFinished, OnDispose, true);
	}

	private void OnDispose()
	{
		mLive.Remove(gameObject);
		Object.Destroy(gameObject);
	}
}
