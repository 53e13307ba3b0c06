/// <summary>
/// Record with an id, an integer need_num and a reward string.
/// </summary>
public class XmlGodWishDay 
{
    public int id;
    public int need_num;
    public string reward;
}
