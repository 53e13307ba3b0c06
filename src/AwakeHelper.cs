/*
 * Builds a skill's display text for one level. It starts from xml.info and replaces the markers X,
 * Y and Z with colored percentage bonuses, read from the pre_grow entry whose level number equals
 * lv.
 */
using UnityEngine;
using System;


public class AwakeHelper
{
    public static string GetDesc(XmlBaseSkill xml, int lv, string color = "[823c14]", string addColor = "[006600]")
    {
        string desc = color + xml.info;
        string[] skill = xml.pre_grow.Split('|');
        for (int i = 0; i < skill.Length; i++)
        {
            string[] value = skill[i].Split('_');
            // An entry without '_' is never applied, so the markers stay as written.
            if (value.Length > 1)
            {
                int _lv = int.Parse(value[0]);
                if (lv == _lv)
                {
                    string[] desx = value[1].Split(':');
                    if(desx.Length>0)
                    {
                        string[] des1 = desx[0].Split(',');
                        // Example: pre_grow "3_1,1500:2,800" with lv 3 gives desx
                        // ["1,1500","2,800"]. 1500/100 turns X into "+15%" and 800/100 turns Y
                        // into "+8%". Each is wrapped in addColor and followed by [-] and the base
                        // color, so the rest of the text keeps its color.
                        float delta1 = float.Parse(des1[1]) / 100.0f;                       
                        desc = desc.Replace("X", addColor + "+" + delta1 + "%[-]" + color);
                    }
                    if(desx.Length>1)
                    {
                        string[] des2 = desx[1].Split(',');
                        float delta2 = float.Parse(des2[1]) / 100.0f;
                        desc = desc.Replace("Y", addColor + "+" + delta2 + "%[-]" + color);
                    }
                    if(desx.Length>2)
                    {
                        string[] des3 = desx[2].Split(',');
                        float delta3 = float.Parse(des3[1]) / 100.0f;
                        desc = desc.Replace("Z", addColor + "+" + delta3 + "%[-]" + color);
                    }
                    break;
                }
            }
        }
        return desc;
    }
}
