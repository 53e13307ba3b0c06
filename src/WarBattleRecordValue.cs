/*
 * Battle record response: a result plus timestamped text entries for the record list.
 */
using System.Collections.Generic;
public class WarBattleRecordInfoValue {
    public ActionResult actionResult;
    public List<WarBattleRecordValue> info;
}

public class WarBattleRecordValue {
    public int mtime;
    public string content;
}
