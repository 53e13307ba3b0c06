/*
 * Plays a guide animation on a hero body. Each child texture is tilted 35 degrees, tinted red and
 * shaken, so it needs a GuideShaker. The body then rises to y 150 over one second and drops to y
 * 50. After that, the textures return to white and lose their rotation.
 */
using UnityEngine;

public class UIBattleGuideHeroBody : MonoBehaviour 
{
	public UIBattleGuideHeroBody()
	{
		
	}
	
	public void Action()
	{
		UITexture[] textures =  GetComponentsInChildren<UITexture>();
		for (int i = 0; i < textures.Length; ++i)
		{
			textures[i].transform.localRotation = Quaternion.Euler(0, 0, 35);
            textures[i].color = Color.red;
			
			GuideShaker shaker = textures[i].GetComponent<GuideShaker>();
			shaker.Shake(0.0f, 1.0f);
		}		
		TweenPosition tween = TweenPosition.Begin(gameObject, 1.0f, new Vector3(0, 150, 0));
		tween.delay = 0;
		EventDelegate.Add(tween.onFinished, delegate() 
		{
			tween = TweenPosition.Begin(gameObject, 0.2f, new Vector3(0, 50, 0));
			EventDelegate.Add(tween.onFinished, delegate() 
			{
				for (int i = 0; i < textures.Length; ++i)
				{
					textures[i].color = Color.white;
					textures[i].transform.localRotation = Quaternion.identity;
				}
			}, true);
		}, true);
	}


}
