/*
 * Wraps a list of FormationItemValue entries in parnerItemData.
 */
using System.Collections.Generic;

public class ParnerItemItemValue
{
    public List<FormationItemValue> parnerItemData;

    public ParnerItemItemValue()
    {
    }
}
