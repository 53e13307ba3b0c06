/*
 * Holds cur, max, reset_num, num, gold, status and left_time plus a floorreward integer list.
 */
using System.Collections.Generic;

public class LockDemonTowerData
{
    public int cur;
    public int max;
    public int reset_num;
    public int num;
    public int gold;
    public int status;
    public int left_time;
    public List<int> floorreward;
}
