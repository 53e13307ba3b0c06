/*
 * Fills the soul, silver and experience labels, with each title prefixed by
 * ColorConfig.MiniumString and each value by ColorConfig.BlackString.
 */
using UnityEngine;

namespace PartHeroPopup
{
	public class HeroStrengthenSoulInfo : MonoBehaviour
	{
		public UILabel soulCount;
		public UILabel soulCost;
		public UILabel silverCost;
		public UILabel expCount;
		public UILabel soulCountTitle;
		public UILabel soulCostTitle;
		public UILabel sliverCostTitle;
		
		public void SetSoulCount(int value)
		{
			soulCountTitle.text = ColorConfig.MiniumString + "現有元氣:";
			soulCount.text = ColorConfig.BlackString+ value.ToString();
		}
		
		public void SetSoulCost(int value)
		{
			soulCostTitle.text = ColorConfig.MiniumString + "升至下級需元氣:";
			soulCost.text = ColorConfig.BlackString + value.ToString();
		}
		
		public void SetSilverCost(int value)
		{
			sliverCostTitle.text = ColorConfig.MiniumString + "消耗銀幣:";
			silverCost.text = ColorConfig.BlackString + value.ToString();
		}
		
		public void SetExpCount(int value)
		{
			// Title and value share one label here, so both colour prefixes go into the same text.
			expCount.text = ColorConfig.MiniumString + "獲得經驗: " + ColorConfig.BlackString + value.ToString();
		}
	}
}
