/*
 * Fills a title and a description label from a union record looked up by id in the XML model. It
 * colours both labels by whether the union is active and moves the description to start 5 units
 * past the title's right edge.
 */
using UnityEngine;

namespace PartHeroPopup
{
    public class UIHeroUnionTextRenderer : UIItemRenderer
    {
        public UILabel title;
        public UILabel description;

        protected override void CommitData()
        {
            UnionValue union = (UnionValue) mData;
            if (union != null)
            {
                XmlModel xmlModel = ModelManager.GetModel<XmlModel>();
                XmlUnion xmlunion = xmlModel.GetXmlItem<XmlUnion>(union.id);

                title.text = xmlunion.name;
                description.text = xmlunion.info;
                if(union.isActive)
                {
                    title.color = ColorConfig.DarkGreen;
                    description.color = ColorConfig.Minium;
                }
                else
                {
                    title.color = Color.gray;
                    description.color = Color.gray;
                }
                Vector3 p1 = title.transform.localPosition;
                Vector3 p2 = description.transform.localPosition;
                // The title is not made pixel-perfect first, so this uses whatever width the title
                // label already has.
                p2.x = p1.x + title.width + 5f;
                description.transform.localPosition = p2;
            }
        }
    }
}
