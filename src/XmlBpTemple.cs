/*
 * For each temple_lv, holds a reward string and a gx_cost integer.
 */
using UnityEngine;

public class XmlBpTemple
{
    public int temple_lv;
    public string temple_reward;
    public int gx_cost;
}
