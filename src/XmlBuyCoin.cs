/*
 * Maps lv to a get_coin integer, with no behavior.
 */
using UnityEngine;

public class XmlBuyCoin
{
    public int lv;
    public int get_coin;
}
