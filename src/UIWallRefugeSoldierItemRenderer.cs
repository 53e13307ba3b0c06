/*
 * A soldier row whose name, icon, name background and count widgets are assigned in the Inspector
 * through serialized fields rather than looked up by path, so Start only runs the base setup.
 */
using UnityEngine;
using ProtoBuf;

public class UIWallRefugeSoldierItemRenderer : UIItemRenderer
{
    /// <summary>
    /// 兵种名称
    /// </summary>
    [SerializeField]
    [Tooltip("兵种名称")]
    private UILabel mLbName;
    /// <summary>
    /// 兵种图标
    /// </summary>
    [Tooltip("兵种图标")]
    [SerializeField]
    private UISprite mSoldier;
    /// <summary>
    /// 名字背景
    /// </summary>
    [Tooltip("名字背景")]
    [SerializeField]
    private UISprite mBackground;
    /// <summary>
    /// 兵种数量
    /// </summary>
    [Tooltip("兵种数量")]
    [SerializeField]
    private UILabel mLbNum;

    protected override void Start()
    {
        base.Start();
    }

    protected override void CommitData()
    {
    }
}
