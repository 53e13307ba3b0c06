/// <summary>
/// Pairs an htid with four float stats: hp, damage, phyDefend and magDefend.
/// </summary>
public class AttributeByHtidValue
{
    public int htid;
    public float hp;
    public float damage;
    public float phyDefend;
    public float magDefend;
}
