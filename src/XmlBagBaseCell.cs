/*
 * Plain record: an id, a stacking integer, and name and desc strings.
 */
using UnityEngine;

public class XmlBagBaseCell
{
    public int id;
    public int stacking;
    public string name;
    public string desc;
}
