/// <summary>
/// 世界等级
/// </summary>
public class XmlWorldLevel 
{
    public int id;
    public int level;
    public int  add;
}
