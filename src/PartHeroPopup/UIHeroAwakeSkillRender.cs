/*
 * Renders one awake skill row, coloured by whether the skill is active, with the description
 * placed to the right of the title.
 */
using UnityEngine;

namespace PartHeroPopup
{
	public class UIHeroAwakeSkillRender : UIItemRenderer
	{
		private UILabel mTitle;
		private UILabel mDescription;
		
		protected override void Start()
		{
			mTitle = UnityHelper.GetLabel(transform, "Title");
			mDescription = UnityHelper.GetLabel(transform, "Description");
			
			base.Start();
		}
		
		protected override void CommitData()
		{
			AwakeSkillValue info = (AwakeSkillValue)mData;
			if (info != null)
			{
				XmlModel xm = ModelManager.GetModel<XmlModel>();
				XmlAwakeSkill skillInfo = xm.GetXmlItem<XmlAwakeSkill>(info.id);
				
				mTitle.text = skillInfo.name;
				mDescription.text = skillInfo.info;
				
				if (info.isActive)
				{
					mTitle.color = ColorConfig.Red;
					mDescription.color = ColorConfig.Minium;
				}
				else
				{
					// A locked skill gets an inline unlock note showing open_lv before its info.
					// The inline colour tags set the text colour, and the label tint is left
					// white.
					mDescription.text = "[ff2100](進階+" + info.open_lv + "級解鎖)[-][414141]" + skillInfo.info;
					mTitle.color = ColorConfig.Gray;
					mDescription.color = Color.white;
				}
				
				mTitle.MakePixelPerfect();
				// The description width is 480 minus the title width, starting 15 units to the
				// right of the title; for example, a 100-wide title gives 380 at title x + 115.
				mDescription.width =  480 - mTitle.width;
				
				Vector3 titlePosition = mTitle.transform.localPosition;
				Vector3 descriptionPosition = mDescription.transform.localPosition;
				descriptionPosition.x = titlePosition.x + mTitle.width + 15f;
				mDescription.transform.localPosition = descriptionPosition;
			}
		}
	}
}
