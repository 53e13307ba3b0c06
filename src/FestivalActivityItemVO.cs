using System.Collections.Generic;

/// <summary>
/// One row of the festival activity list: templeId picks its art, round is its title, flag is
/// 0 (not reached), 1 (claimable) or 2 (claimed).
/// </summary>
public class FestivalActivityItemVO
{
    public string templeId;

    public string round;

    public int flag;

    public List<ResourceValue> reward;
}
