/*
 * Writes a treasure's refine panel: the name with a prefix indexed by quality from
 * ColorConfig.QulityStr, the refine level as "+n", and the attribute text.
 */
using System;
using UnityEngine;

namespace PartTreasurePopup
{
    public class TreasureRefineAttribute : MonoBehaviour
    {
        public UILabel itemName;
        public UILabel itemLevel;
        public UILabel refineAttribute;

        public void SetName(XmlItemTreasure value)
        {
            itemName.text = ColorConfig.QulityStr[value.quality] + value.name;
        }

        public void SetRefine(Int32 value)
        {
            itemLevel.text = "+" + value;
        }

        public void SetRefineAttribute(string value)
        {
            refineAttribute.text = value;
        }
    }
}
