/*
 * Holds the labels and bars of a treasure's strengthen panel, with one setter per field. The
 * experience text, the preview bar and the attribute change each turn their extra visuals on or
 * off from the value passed in.
 */
using System;
using UnityEngine;

namespace PartTreasurePopup
{
    public class TreasureStrengthenAttribute : MonoBehaviour
    {
        public UILabel treasureName;
        public UILabel addition;
        public UILabel attribute;
        public UILabel attributeChange;
        public UILabel skill;
        public UILabel level;
        public UILabel exp;
        public UIProgressBar expProgress;
        public UIProgressBar expLight;
        public TweenAlpha levelTween;         

        public void SetName(string value, Int32 quality)
        {
            treasureName.color = ColorConfig.GetColor(quality);
            treasureName.text = value;
        }

        public void SetLevel(Int32 value)
        {
            level.text = value.ToString();
        }

        public void SetAddition(Int32 value)
        {
            addition.text = "+" + value;
        }

        public void SetExpProgress(float value)
        {
            expProgress.value = value;
        }

        public void SetExpLabel(Int32 now, Int32 max)
        {
            // A max of zero shows "Max"; otherwise now 30 with max 120 shows "30/120".
            if (max == 0)
                exp.text = "Max";
            else
                exp.text = now + "/" + max;
        }

        public void SetExpLight(float value)
        {
            // The preview bar is hidden for zero or below and shown for any positive value.
            expLight.gameObject.SetActive(value > 0);
            expLight.value = value;
        }

        public void SetAttribute(string value)
        {
            attribute.text = value;
        }

        public void SetAttributeChange(string value)
        {
            // A non-null change shows the change label, starts the level fade and tints the level
            // dark green. Null hides the label, stops the fade and restores the level's Minium
            // colour.
            if (value != null)
            {
                attributeChange.text = value;
                attributeChange.gameObject.SetActive(true);
                levelTween.enabled = true;
                level.color = new Color(0, 0.5f, 0);
            }
            else
			{
                attributeChange.gameObject.SetActive(false);
                levelTween.enabled = false;
                level.color = ColorConfig.Minium;
            }
        }

        public void SetSkill(string value)
        {
            skill.text = value;
        }
    }
}
