/*
 * Holds a type, a ResourceValue consume, a point and a ResourceValue list.
 */
using System.Collections.Generic;

public class LuxuryDrawItemVO
{
    public int type;
    public ResourceValue consume;
    public int point;
    public List<ResourceValue> list;
}
