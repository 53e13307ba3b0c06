/// <summary>
/// One node of the attribute game route: the XmlAttributegameRoute id and its state; pos is "x,y".
/// </summary>
public class AttributeRouteVO
{
    public int id;
    public int type;
    public int flag;
    public int next;
    public string pos;
}
