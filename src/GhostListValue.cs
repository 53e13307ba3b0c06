/*
 * Holds an ActionResult with gold, cur, max, num, a GhostTargetListValue target, ghost_gas, a
 * GhostChooseValue list, reset_num, proc_target and an fs array.
 */
using System.Collections.Generic;

public class GhostListValue
{
    public ActionResult actionResult;
    public int gold;
    public int cur;
    public int max;
    public int num;
    public GhostTargetListValue target;
    public int ghost_gas;
    public List<GhostChooseValue> choose;
    public int reset_num;
    public int proc_target;
    public int[] fs;
}
