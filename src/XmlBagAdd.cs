/*
 * expand holds twenty string slots that are null until filled; initial, max and each are integers.
 */
using UnityEngine;

public class XmlBagAdd
{
    public int id;
    public string name;
    public int initial;
    public int max;
    public int each;
    public string[] expand = new string[20];
}
