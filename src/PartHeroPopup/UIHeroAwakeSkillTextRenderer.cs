/*
 * Fills a title and a description label from an awake-skill record. The record's id is looked up
 * in the XML model for the name and text, and the colours show whether the skill is active. The
 * description is then moved to start 5 units past the title's width, so a title at x 0 that is 120
 * wide puts it at x 125.
 */
using UnityEngine;

namespace PartHeroPopup
{
    public class UIHeroAwakeSkillTextRenderer : UIItemRenderer
    {
        public UILabel title;
        public UILabel description;

        protected override void CommitData()
        {
            AwakeSkillValue awake = (AwakeSkillValue) mData;
            if (awake != null )
            {
                XmlModel xmlModel = ModelManager.GetModel<XmlModel>();
                XmlAwakeSkill xmlSkill = xmlModel.GetXmlItem<XmlAwakeSkill>(awake.id);

                title.text = xmlSkill.name;
                description.text = xmlSkill.info;
                if(awake.isActive)
                {
                    title.color = ColorConfig.Red;
                    description.color = ColorConfig.Minium;
                }
                else
                {
                    title.color = Color.gray;
                    description.color = Color.gray;
                }
                Vector3 p1 = title.transform.localPosition;
                Vector3 p2 = description.transform.localPosition;
                p2.x = p1.x + title.width + 5f;
                description.transform.localPosition = p2;
            }
        }
    }
}
