/// <summary>
/// Record with compose_num and compose_hero_id, plus stack and sell settings.
/// </summary>
public class XmlHerosDebris 
{
    public  int id;
    public string name;
    public int major_type;
    public int compose_num;
    public int compose_hero_id;
    public int max_stack;
    public int sell_able;

}
