/*
 * Writes a hero's relive details into labels assigned in the inspector, including a stat list and
 * a column of gains beside it.
 */
using UnityEngine;

namespace PartHeroPopup
{
	public class HeroReliveAttribute : MonoBehaviour
	{
		public UILabel heroName;
		public UILabel reliveLevel;
		public UILabel qualification;
		public UILabel attribute;
		public UILabel change;

		public void SetHeroName(string value)
		{
			heroName.text = value;
		}
		
		public void SetReliveLevel(int value)
		{
			reliveLevel.text = "+" + value;
		}
		
		public void SetQualification(int value)
		{
			qualification.text = "資質: " + value;
		}
		
		public void SetAttribute(int lv, AttributeValue value)
		{
			string attr = ColorConfig.GetAttribute("等    級: ", lv.ToString());
			attr += "\n" + ColorConfig.GetAttribute("生    命: ", value.hp.ToString("0"));
			attr += "\n" + ColorConfig.GetAttribute("攻    擊: ", value.damage.ToString("0"));
			attr += "\n" + ColorConfig.GetAttribute("物理防禦: ", value.phyDefend.ToString("0"));
			attr += "\n" + ColorConfig.GetAttribute("法術防禦: ", value.magDefend.ToString("0"));
			attribute.text = attr;
		}
		
		public void SetAttributeChange(AttributeValue oldValue, AttributeValue newValue)
		{
			// Starts with a newline so the four gain lines sit beside the hp to magic-defence
			// rows, below the level row written by SetAttribute. Each gain is the new value minus
			// the old; for example, hp going from 1200 to 1350 gives "+150".
			string msg =  "\n+" + (newValue.hp - oldValue.hp).ToString("0");
			msg += "\n+" + (newValue.damage - oldValue.damage).ToString("0");
			msg += "\n+" + (newValue.phyDefend - oldValue.phyDefend).ToString("0");
			msg += "\n+" + (newValue.magDefend - oldValue.magDefend).ToString("0");
			
			// change is optional. When present, it is placed 5 units to the right of the attribute
			// label; for example, x 100 and width 200 give x 305.
			if (change != null)
			{
				Vector3 position = attribute.transform.localPosition;
				position.x += attribute.width + 5;
				change.transform.localPosition = position;
				change.text = msg;
			}
		}
	}
}
