/*
 * Holds a suit row and two static parsers for strings made of ';'-separated 'number#text' entries.
 * GetSuitEffect returns the text of the last entry whose number the level reaches, and AllLevel
 * lists every number in string order. Empty input gives an empty string or an empty list.
 */
using System.Collections.Generic;
//套装表
public class XmlZhenqiSuit 
{
    public int id;               //套装ID
    public string name;          //套装名称
    public string effect_2;          //2件套
    public string effect_4;          //4件套
    public string effect_6;          //6件套
    public string effect_8;          //8件套
    
    public string include;          //套装包含物品
    /// <summary>
    /// Scanning from the end, with '2#A;4#B' and level 3, it skips the 4 entry and returns 'A';
    /// with level 1 it returns empty.
    /// </summary>
    public static string GetSuitEffect(string effect, int level)
    {
        if (effect == string.Empty)
        {
            return string.Empty;
        }
        string[] effectEach = effect.Split(';');
        string ret = string.Empty;
        for (int i = effectEach.Length - 1; i >= 0; i--)
        {
            string[] e = effectEach[i].Split('#');

            // int.Parse throws if an entry lacks a leading integer, so a trailing ';' is not
            // allowed.
            int star = int.Parse(e[0]);
            if (level >= star)
            {
                ret = e[1];
                break;
            }
        }
        return ret;
    }
    //2156#12,11,18;2158#206,205,204,203,202,201,200
    public static List<int> AllLevel(string effect)
    {
        List<int> levels = new List<int>();
        if (effect == string.Empty)
        {
            return levels;
        }

        string[] effectEach = effect.Split(';');
        for (int i = 0; i < effectEach.Length; i++)
        {
            string[] e = effectEach[i].Split('#');

            int curlevel = int.Parse(e[0]);
            levels.Add(curlevel);
        }
        return levels;
    }
}
