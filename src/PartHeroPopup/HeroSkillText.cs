/*
 * Renders one skill as a title with a description placed to its right. CommitData expects mData to
 * be an ASObject holding an int "skillid" and a HeroValue "heroData". It looks up the skill and
 * the hero in XmlModel, then builds the description from the skill's info, upgraded according to
 * the hero's awaken level.
 */
using System;
using UnityEngine;

using Object = UnityEngine.Object;

namespace PartHeroPopup
{
    public class HeroSkillText : UIItemRenderer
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
            if (mData != null)
            {
                ASObject skill = (ASObject)mData;
                int id = (int)skill["skillid"];
                HeroValue heroData = (HeroValue)skill["heroData"];
                
                XmlBaseSkill skillData = XmlModel.Get<XmlBaseSkill>(id);
                XmlHero _heroData = XmlModel.Get<XmlHero>(heroData.hero_id);
                
                if (skillData != null)
                {
                    mTitle.text = skillData.name;
                    
                    string description = "[823c14]" + skillData.info;
                    // The X, Y and Z placeholders in the info become "+0%" when no awaken level
                    // applies.
                    description = description.Replace("X", "+0%");
                    description = description.Replace("Y", "+0%");
                    description = description.Replace("Z", "+0%");
                    mDescription.text = description;
                    
                    XmlHeroAwaken xmlHeroAwaken = XmlModel.Get<XmlHeroAwaken>(_heroData.awaken_line);
                    if (xmlHeroAwaken != null)
                    {
                        
                        // add_baseskill is a comma-separated list of awaken levels. Each level the
                        // hero has reached rebuilds the text, so the last reached level wins; for
                        // example, "3,6,9" with awaken_lv 7 uses 6. Every entry must parse as an
                        // integer.
                        string[] nums = xmlHeroAwaken.add_baseskill.Split(',');
                        for (int i = 0; i < nums.Length; i++)
                        {
                            if (heroData.awaken_lv >= int.Parse(nums[i]))
                            {
                                mDescription.text =AwakeHelper.GetDesc(skillData,int.Parse(nums[i]), "[823c14]", "[006600]");
                            }
                        }
                    }
                    
                }
                else
                {
                    mTitle.text = string.Empty;
                    mDescription.text = string.Empty;
                }
                
                // The description fills what remains of 490 units after the title and starts 5
                // units to its right; for example, a 90-wide title gives a width of 400 at title x
                // + 95.
                mTitle.MakePixelPerfect();
                mDescription.width = 490 - mTitle.width;
                
                Vector3 titlePosition = mTitle.transform.localPosition;
                Vector3 descriptionPosition = mDescription.transform.localPosition;
                descriptionPosition.x = titlePosition.x + mTitle.width + 5f;
                mDescription.transform.localPosition = descriptionPosition;
            }
        }
    }
}
