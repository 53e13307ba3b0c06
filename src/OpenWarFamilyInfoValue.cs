/*
 * Data shapes for the family war info response: a result, a list of dojo id and open flag entries,
 * and a time value.
 */
using System.Collections.Generic;
public class OpenWarFamilyInfoValue {
    public ActionResult actionRelust;
    public List<WarFamilyListValue> info;
    public int mtime;
}

public class WarFamilyListValue {
    public int id;
    public int open;
}
