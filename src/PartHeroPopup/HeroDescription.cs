/*
 * Sets a description label's text and asks its UIAutoSize to resize at once.
 */
using UnityEngine;

namespace PartHeroPopup
{
	public class HeroDescription : MonoBehaviour
	{
		public UILabel desc;
		public UIAutoSize autoSize;
		
		public void SetDesc(string value)
		{
			desc.text = value;
			autoSize.resizeNow = true;
		}
	}
}
