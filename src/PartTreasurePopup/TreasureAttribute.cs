/*
 * Holds the labels of a treasure's attribute panel and offers one setter per field. The refine
 * section can be shown or hidden, and toggling it re-runs the layout box and switches the
 * background between two fixed heights.
 */
using System;
using UnityEngine;

namespace PartTreasurePopup
{
    public class TreasureAttribute : MonoBehaviour
    {
        public UILayoutBox layoutBox;
        public UISprite background;
        public UILabel treasureName;        // 宝物的名称
        public UILabel addition;            // 宝物的百分比附加量
        public UILabel level;               // 宝物的等级
        public UILabel description;         // 宝物的描述
        public GameObject refine;           // 宝物的精炼属性
        public UILabel normalAttribute;     // 宝物的基础属性
        public UILabel refineAttribute;     // 宝物的精炼属性
        public UILabel unlockAttribute;     // 宝物的解锁属性

        public void SetName(string value, Int32 quality)
        {
            // The quality value picks the name colour through ColorConfig.GetColor.
            treasureName.color = ColorConfig.GetColor(quality);
            treasureName.text = value;
        }

        public void SetAddition(Int32 value)
        {
            addition.text = "+" + value;
        }

        public void SetLevel(Int32 value)
        {
            level.text = "等級: " + value;
        }

        public void SetDescription(string value)
        {
            description.text = value;
        }

        public void SetNormalAttribute(string value)
        {
            normalAttribute.text = value;
        }

        public void SetRefineAttribute(string value)
        {
            refineAttribute.text = value;
        }

        public void SetUnlockAttribute(string value)
        {
            unlockAttribute.text = value;
        }

        public void SetRefineActive(bool value)
        {
            // A call that would not change the section's state returns early, so the layout and
            // background are not redone.
            if (refine.activeSelf == value)
                return;

            refine.SetActive(value);
            // Layout runs after the toggle so the box measures the section in its new state. The
            // background is then 550 tall with the refine section and 450 without it.
            layoutBox.Layout();
            background.height = value ? 550 : 450;
        }
    }
}
