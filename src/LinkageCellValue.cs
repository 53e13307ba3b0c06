/// <summary>
/// Slot data holding a LinkageValue with its position, lock flag and open level.
/// </summary>
public class LinkageCellValue
{
	public LinkageValue item;
	public int pos;
	public bool isLock;
	public int openLV;
}
