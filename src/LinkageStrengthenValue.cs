/// <summary>
/// Strengthen-list row data: a LinkageValue, a status code and the XmlLinkage id of its parent.
/// </summary>
public class LinkageStrengthenValue
{
	public LinkageValue item;
	public int status;
	public int parent;
}
