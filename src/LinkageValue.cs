/// <summary>
/// Linkage entry data: id keys an XmlLinkage config, and lv is compared with that config's
/// level_limit.
/// </summary>
public class LinkageValue
{
	public int id;
	public int lv;
	public int st;
	public int pos;
}
