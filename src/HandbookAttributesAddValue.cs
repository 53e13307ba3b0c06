/*
 * Attribute bonus entries: type and value pairs, grouped into lists under stype.
 */
using System.Collections.Generic;

public class HandbookAttributesAddValue
{
    public int type;
    public int value;
}

public class HandbookAttributesDataValue
{
    public int stype;
    public List<HandbookAttributesAddValue> list;
}
