/*
 * Shows a union record as a title with a description to its right. The name and text come from the
 * XML union entry for the record's id. Colours, plus an optional message, mark whether the union
 * is active. The description's width and position are then derived from the title's measured
 * width.
 */
using UnityEngine;

namespace PartHeroPopup
{
    public class UIHeroUnionRender : UIItemRenderer
    {
        private UILabel mTitle;
        private UILabel mDescription;

        protected override void Start()
        {
            mTitle = UnityHelper.GetLabel(this.transform, "Title");
            mDescription = UnityHelper.GetLabel(this.transform, "Description");
            base.Start();
        }

        protected override void CommitData()
        {
            UnionValue union = (UnionValue) mData;
            if (union != null)
            {
                XmlUnion xmlUnion = XmlModel.Get<XmlUnion>(union.id);
                // If the id has no XML entry, the labels keep whatever they showed before.
                if (xmlUnion == null)
                   return;
                    
                mTitle.text = xmlUnion.name;
                if(union.isActive)
                {
                    mTitle.color = ColorConfig.DarkGreen;
                    mDescription.color = ColorConfig.Minium;
                    mDescription.text = xmlUnion.info;
                }
                else 
                {
                    if(!string.IsNullOrEmpty(union.msg ))
                    {
                        mTitle.color = ColorConfig.Gray;
                        mDescription.color = Color.white;
                        // The message is wrapped in NGUI colour tags, red for the message and grey
                        // for the info after it. The label colour is white, so the tags alone
                        // decide the tint.
                        mDescription.text = "[ff0000](" + union.msg + ")[-][808080FF]" + xmlUnion.info;
                    }
                    else
                    {
                        mTitle.color = ColorConfig.Gray;
                        mDescription.color = ColorConfig.Gray;
                        mDescription.text = xmlUnion.info;
                    }
                }

                // MakePixelPerfect resizes the title to fit its text first, so the width read
                // below is up to date.
                mTitle.MakePixelPerfect();
                // The title and description share 510 units; for example a 110-wide title leaves a
                // 400-wide description that starts 15 units after the title ends.
                mDescription.width = 510 - mTitle.width;
                Vector3 p1 = mTitle.transform.localPosition;
                Vector3 p2 = mDescription.transform.localPosition;
                p2.x = p1.x + mTitle.width + 15f;
                mDescription.transform.localPosition = p2;
            }
        }
    }
}
