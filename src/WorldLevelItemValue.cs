/*
 * Row data for one tier: the shared reply, the tier index and its status.
 */
using UnityEngine;

public class WorldLevelItemValue
{
    public WorldBuffRetVO data;
    public int index;
    public int status; //0=未生效；1=已生效
}
