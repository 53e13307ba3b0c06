/*
 * Shows one row of forge attribute bonuses as colour-tagged text in a single centred label.
 * CommitData parses each "type,value" string, looks up the numeric cell for that type to get its
 * display name and number kind, and formats the value. The left and right labels only hold the
 * formatted text: both are hidden, and their texts are joined into the centre label.
 */
using UnityEngine;
using System;

namespace AssemblyCSharp
{
    public class UIForgeEquipAttributeItemRenderer : UIItemRenderer
    {
        private UILabel mLeft;
        private UILabel mRight;
        private UILabel mCenter;


        protected override void Start()
        {
            InitView();
            base.Start();
        }

        private void InitView()
        {
            mLeft   = UnityHelper.GetLabel(transform, "Left");
            mRight  = UnityHelper.GetLabel(transform, "Right");
            mCenter = UnityHelper.GetLabel(transform, "Center");
        }

        protected override void CommitData()
        {
            ForgeEquipAttributeValue value = mData as ForgeEquipAttributeValue;
            // The string must have the form "type,value". A missing comma or a part that is not a
            // number makes the parse throw.
            string[] leftArray = value.leftAttribute.Split(',');            
            int leftType  = int.Parse(leftArray[0]);
            float leftNum = float.Parse(leftArray[1]);
            XmlNumericBaseCell nameLeft = XmlModel.Get<XmlNumericBaseCell>(leftType);
            if (nameLeft.num_type == 1)
            {
                mLeft.text = "[ffff00]" + nameLeft.display + "：[-][00ff00]+"+leftNum+"[-]";
            }
            else if (nameLeft.num_type == 2 || nameLeft.num_type ==3)
            {
                // Kinds 2 and 3 store tenths and show them as a percentage, so "5,150" with
                // num_type 2 gives "+15%". Any other kind leaves the label's text as it was.
                mLeft.text = "[ffff00]" + nameLeft.display + "：[-][00ff00]+" + leftNum / 10 + "%[-]";
            }
            


            if (value.rightAttribute != null)
            {                           
                string[] rightArray = value.rightAttribute.Split(',');
                float rightNum = float.Parse(rightArray[1]);
                XmlNumericBaseCell nameRigth = XmlModel.Get<XmlNumericBaseCell>(rightArray[0]);
                if (nameRigth.num_type == 1)
                {
                    mRight.text = "[ffff00]"+nameRigth.display + "：[-][00ff00]+" + rightNum + "[-]";
                }
                else if (nameRigth.num_type == 2 || nameRigth.num_type == 3)
                {
                    mRight.text = "[ffff00]" + nameRigth.display + "：[-][00ff00]+" + rightNum / 10 + "%[-]";
                }
            }
            else
            {
                mRight.text = string.Empty;
            }

            mLeft.gameObject.SetActive(false);
            mRight.gameObject.SetActive(false);
            mCenter.text = mLeft.text + "   " + mRight.text;

        }
    }   
}
