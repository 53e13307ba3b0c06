/*
 * A row with a name label and a value label; Start finds both by child path before running the
 * base setup.
 */
using UnityEngine;
public class UIWallHeroAdditionRender : UIItemRenderer
{
    /// <summary>
    /// 名称
    /// </summary>
    private UILabel mName;

    /// <summary>
    /// 值
    /// </summary>
    private UILabel mValue;

    protected override void Start()
    {
        mName = UnityHelper.GetLabel(transform, "Name");
        mValue = UnityHelper.GetLabel(transform, "Value");

        base.Start();
    }

    protected override void CommitData()
    {

    }
}
