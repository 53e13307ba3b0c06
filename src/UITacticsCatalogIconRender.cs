/*
 * Renders a catalog icon like the base tactic icon, plus a locker shown while the tactic's combine
 * flag is 0.
 */
using UnityEngine;

public class UITacticsCatalogIconRender : UITacticsIconRender
{
    GameObject mLocker;

    protected override void Start()
    {
        mLocker = UnityHelper.GetObject(transform, "Locker");
        base.Start();
    }

    protected override void CommitData()
    {
        TacticsValue tactics = mData as TacticsValue;
        if (tactics != null)
        {
            mLocker.SetActive(tactics.combine == 0);
        }
        // The base CommitData runs for any data, after the locker state is set.
        base.CommitData();
    }
}
