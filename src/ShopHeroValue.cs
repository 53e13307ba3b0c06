/// <summary>
/// Wraps a single hero_id integer, with no other state or behavior.
/// </summary>
public class ShopHeroValue
{
    public int hero_id;
}
