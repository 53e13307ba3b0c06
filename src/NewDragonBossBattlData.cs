/*
 * Plain data holders for the dragon boss list: the dragons, with their selection flag, and the
 * attack-count summary.
 */
using System.Collections.Generic;
using UnityEngine;

public class NewDragonBossData
{
    public int draid;
    public int alive;
    public int num;
    /// <summary>
    /// Read by NewDragonHeadItemRenderer: 1 shows the highlight line, and 0 lets a click raise a
    /// selection.
    /// </summary>
    public int select;
}

public class NewDragonBossInfoData
{
    public ActionResult actionResult;
    public List<NewDragonBossData> listvo; //dragondata   龍列表
    public int cnum; //剩餘攻擊次數
    public int mnum; //最大攻擊次數
    public int bnum; //已經攻擊次數
}
