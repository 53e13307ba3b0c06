/*
 * Drives the strengthen panel's level, stats, experience bars and gain display through
 * inspector-assigned widgets.
 */
using UnityEngine;

namespace PartHeroPopup
{
	public class HeroStrengthenAttribute : MonoBehaviour
	{
		public UILabel level;
		public UILabel hp;
		public UILabel damage;
		public UILabel phyDefend;
		public UILabel magDefend;
		public UIProgressBar expProgress;
		public UIProgressBar expLight;
		public TweenAlpha levelTween;
		public GameObject attributeChange;
		public UILabel changeHP;
		public UILabel changeDamage;
		public UILabel changePhyDefend;
		public UILabel changeMagDefend;
		
		public void SetLevel(int value)
		{
			level.text = value.ToString();
		}
		
		public void SetExpProgress(float value)
		{
			expProgress.value = value;
		}
		
		public void SetExpLight(float value)
		{
			// The light bar is hidden at 0 or below, so no sliver shows when nothing is pending.
			expLight.gameObject.SetActive(value > 0);
			expLight.value = value;
		}
		
		public void SetAttribute(AttributeValue value)
		{
			hp.text = ColorConfig.GetAttribute("生命: ", value.hp.ToString("0"));
			damage.text = ColorConfig.GetAttribute("攻擊: ", value.damage.ToString("0"));
			phyDefend.text = ColorConfig.GetAttribute("物防: ", value.phyDefend.ToString("0"));
			magDefend.text = ColorConfig.GetAttribute("法防: ", value.magDefend.ToString("0"));
		}
		
		/// <summary>
		/// Turning changes on shows the gain block, runs the level tween and colours the level dark
		/// green; turning them off hides the block, stops the tween and restores the Minium colour.
		/// </summary>
		public void SetAttributeChangeActive(bool value)
		{
			attributeChange.SetActive(value);
			levelTween.enabled = value;
			
			if (value)
			{
				level.color = new Color(0, 0.5f, 0);
			}
			else
			{
				level.color = ColorConfig.Minium;
			}
		}
		
		public void SetAttributeChange(AttributeValue value)
		{
			// Each value gets a "+" prefix and is written with no decimals; for example, hp 35
			// shows "+35".
			changeHP.text = "+" + value.hp.ToString("0");
			changeDamage.text = "+" + value.damage.ToString("0");
			changePhyDefend.text = "+" + value.phyDefend.ToString("0");
			changeMagDefend.text = "+" + value.magDefend.ToString("0");
		}
	}
}
