/*
 * Writes a hero's level and its four main stats after a successful relive into inspector-assigned
 * labels, with no decimal places.
 */
using UnityEngine;

namespace PartHeroPopup
{
	public class HeroReliveSuccAttribute : MonoBehaviour
	{
		public UILabel level;
		public UILabel hp;
		public UILabel damage;
		public UILabel phyDefend;
		public UILabel magDefend;
		
		public void SetLevel(int value)
		{
			level.text = value.ToString();
		}
		
		public void SetAttribute(AttributeValue value)
		{
			hp.text = value.hp.ToString("0");
			damage.text = value.damage.ToString("0");
			phyDefend.text = value.phyDefend.ToString("0");
			magDefend.text = value.magDefend.ToString("0");
		}
	}
}
