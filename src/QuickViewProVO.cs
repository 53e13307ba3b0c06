/*
 * Holds id, hell_id, ast, open starting at 1, and a buff list that GetSelectBuff scans.
 */
using System.Collections.Generic;

public class QuickViewProVO
{
    public int id;
    public int hell_id;
    public int ast;
    public List<HellBattleWinBuffVO> tmp_property;
    public int open = 1;

    /// <summary>
    /// The first entry with isSelect set wins; an empty list or none selected gives null.
    /// </summary>
    public HellBattleWinBuffVO GetSelectBuff()
    {
        for (int i = 0; i < this.tmp_property.Count; i++)
        {
            if (this.tmp_property[i].isSelect)
            {
                return this.tmp_property[i];
            }
        }
        return null;
    }
}
