/*
 * Fills a hero info panel with the name, relive level, qualification, level, aptitudes and main
 * attributes. Assigning Data requests a refresh. CommitData looks up the hero's base entry in
 * XmlModel and stops if there is none. The main attributes come from the Attribute setter if one
 * was given; otherwise HeroHelper.CalculateAttribute computes them on the first commit.
 */
using System;
using UnityEngine;

namespace PartHeroPopup
{
	public class HeroAttribute : UIAutoCommitBehaviour
	{
		private UILabel mName;
		private UILabel mRelive;
		private UILabel mQualification;
		private UILabel mLevel;
		private UILabel mAptitude;
		private UILabel mAttribute;
		private AttributeValue mAtt;
		private HeroValue mData;
		
		protected override void Start()
		{
			mName = UnityHelper.GetLabel(transform, "Name");
			mRelive = UnityHelper.GetLabel(transform, "Relive");
			mQualification = UnityHelper.GetLabel(transform, "Qualification");
			mLevel = UnityHelper.GetLabel(transform, "Level");
			mAptitude = UnityHelper.GetLabel(transform, "Aptitude");
			mAttribute = UnityHelper.GetLabel(transform, "Attribute");
			
			base.Start();
		}
		
		protected override void CommitData()
		{
			if (mData != null)
			{
				XmlHero baseData = XmlModel.Get<XmlHero>(mData.hero_id);
				if (baseData == null)
				{
					return;
				}
				
				// A custom hero_name takes priority; a null or empty name falls back to the base
				// name.
				if (mData.hero_name != null && mData.hero_name != string.Empty)
				{
					mName.text = mData.hero_name;
				}
				else
				{
					mName.text = baseData.name;
				}
				mName.color = ColorConfig.GetColor(baseData.quality);
				mRelive.text = "+" + mData.relive_level;
				mQualification.text = baseData.qualifications.ToString();
				// Shows the hero's level over the user's level, for example 12/30.
				mLevel.text = "等級: " + mData.hero_level + "/" + GlobalModel.GetUser().level;
				
				// Each aptitude is the base value plus the hero's bonus; for example, physical 20
				// plus physical_add 5 shows 25.
				mAptitude.text = ColorConfig.GetAttribute("體力: ", (baseData.physical + mData.physical_add).ToString());
				mAptitude.text += "\n" + ColorConfig.GetAttribute("力量: ", (baseData.strength + mData.strength_add).ToString());
				mAptitude.text += "\n" + ColorConfig.GetAttribute("法力: ", (baseData.magic + mData.magic_add).ToString());
				
				//主属性
				if (mAtt == null)
				{
					// Computed only when no value was supplied. The result stays cached across
					// later commits and Data changes.
					mAtt = HeroHelper.CalculateAttribute(mData);
				}
				
				mAttribute.text = ColorConfig.GetAttribute("攻擊: ", mAtt.damage.ToString("0"));
				mAttribute.text += "\n" + ColorConfig.GetAttribute("生命: ", mAtt.hp.ToString("0"));
				mAttribute.text += "\n" + ColorConfig.GetAttribute("物防: ", mAtt.phyDefend.ToString("0"));
				mAttribute.text += "\n" + ColorConfig.GetAttribute("法防: ", mAtt.magDefend.ToString("0"));
			}
		}
		
		public HeroValue Data
		{
			get
			{
				return mData;
			}
			set
			{
				mData = value;
				InvalidNow();
			}
		}
		
		public AttributeValue Attribute
		{
			// Does not request a refresh; the value appears on the next commit, such as one
			// triggered by setting Data.
			set
			{
				mAtt = value;
			}
		}
	}
}
