/// <summary>
/// 套装表
/// </summary>
public class XmlSuit 
{
    public int id;
    public string name;
    /// <summary>
    /// suit_items and the three ast_attr fields are strings that this class does not parse.
    /// </summary>
    public string suit_items;
    public string ast_attr1;
    public string ast_attr2;
    public string ast_attr3;
}
