public class FormationIntensifyMasterItemValue
{
    public object data;
    public int type;
}

/// <summary>
/// Value pairs keyed by formation position.
/// </summary>
public class FormationStatusValue
{
    public int pos;
    public int value;
}

public class IntensifyMasterAttributeValue
{
    /// <summary>
    /// 生命
    /// </summary>
    public int life = 0;
    /// <summary>
    /// 攻击
    /// </summary>
    public int attack = 0;
    /// <summary>
    /// 物防
    /// </summary>
    public int mDefense = 0;
    /// <summary>
    /// 法防
    /// </summary>
    public int pDefense = 0;
    /// <summary>
    /// 命中
    /// </summary>
    public float hit = 0;
    /// <summary>
    /// 闪避
    /// </summary>
    public float miss = 0;
    /// <summary>
    /// 暴击
    /// </summary>
    public float crit = 0;
    /// <summary>
    /// 反暴
    /// </summary>
    public float deCrit = 0;
    /// <summary>
    /// 格挡
    /// </summary>
    public float block = 0;
    /// <summary>
    /// 反格挡
    /// </summary>
    public float deBlock = 0;
    /// <summary>
    /// 生命 百分比
    /// </summary>
    public float lifePercent = 0f;
    /// <summary>
    /// 攻击 百分比
    /// </summary>
    public float attackPercent = 0f;
}
