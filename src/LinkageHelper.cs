/*
 * Builds display text for linkage skills: a fixed tip for each slot position, and a description
 * whose X, Y and Z placeholders are filled with bonus percentages that grow with the skill level.
 */
using UnityEngine;

public class LinkageHelper
{
    public static string GetTips(int pos)
    {
        // Only positions 1 to 3 have a tip. Any other position falls through to the empty string.
        switch (pos)
        {
            case 1:
                {
                    return "滿怒氣時100%施展";
                }
            case 2:
                {
                    return "施展技能1後50%連擊出技能2";
                }
            case 3:
                {
                    return "施展技能2後30%連擊出技能3";
                }
        }

        return string.Empty;
    }

    /// <summary>
    /// Each '|' segment of addition_pre is a comma list whose third field is the base value. X and
    /// Z use value*lv/10 with integer division, and Y uses value*lv. Example: a third field of 15
    /// at lv 4 gives 6 for X. Each replacement is wrapped in green NGUI colour markup.
    /// </summary>
    public static string GetDesc(XmlLinkage xml,int lv)
    {
        string result = xml.info;

        string[] arrs = xml.addition_pre.Split('|');
        if (arrs.Length > 0)
        {
            string[] values = arrs[0].Split(',');
            int attack = (int.Parse(values[2]) * lv) / 10;
            result = result.Replace("X", "[0cff00]+" + attack + "%[-]");
        }
        if (arrs.Length > 1)
        {
            string[] values = arrs[1].Split(',');
            int hit = (int.Parse(values[2]) * lv);
            result = result.Replace("Y", "[0cff00]+" + hit + "%[-]");
        }
        
        if (arrs.Length > 2)
        {
            string[] values = arrs[2].Split(',');
            int defense = (int.Parse(values[2]) * lv) / 10;
            result = result.Replace("Z", "[0cff00]+" + defense + "%[-]");
        }

        return result;
    }
}
