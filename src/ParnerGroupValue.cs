/*
 * Wraps a list of FormationPartnerItemValue entries in parnerItemData.
 */
using System.Collections.Generic;

public class ParnerGroupValue
{
    public List<FormationPartnerItemValue> parnerItemData;

    public ParnerGroupValue()
    {
    }
}
