using System.Collections.Generic;

/// <summary>
/// The store cell reads only reward[0] of this list.
/// </summary>
public class ShopArenaItemValue
{
    public int id;
    public int cost;
    public List<ResourceValue> reward;
}
