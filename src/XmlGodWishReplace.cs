/// <summary>
/// Record in which need_num is a string, but need_sx and need_xyl are ints.
/// </summary>
public class XmlGodWishReplace 
{
    public int id;
    public string need_num;
    public int need_sx;
    public int need_xyl;
    public string reward;
    public int limit_time;
}
