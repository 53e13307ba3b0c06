using System.Collections.Generic;

/// <summary>
/// One cell of a collection handbook (index 1-based, status 1 once activated) with its items.
/// </summary>
public class HandbookListCellValue
{
    public int index;
    public int status;
    public XmlHandbookCell xmlHandbookCell;
    public List<HandbookCellListItemValue> listItemValue;
}
