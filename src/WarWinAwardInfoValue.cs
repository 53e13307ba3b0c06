/*
 * Win-award response: the claimed reward ids and the current win count wimNum.
 */
using System.Collections.Generic;
public class WarWinAwardInfoValue {
    public ActionResult actionResult;
    public List<int> awardId;
    public int wimNum;
}
