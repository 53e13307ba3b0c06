/*
 * One attribute cell: display id, bonus text and level.
 */
using System.Xml.Serialization;

public class PartnerAttributeCellValue
{
    public int id;
    public string attributes = string.Empty;
    public int level;
}
