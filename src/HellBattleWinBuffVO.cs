/// <summary>
/// Buff entry; QuickViewProVO.GetSelectBuff returns the first one whose isSelect is true.
/// </summary>
public class HellBattleWinBuffVO
{
    public int star;
    public int type;
    public int cc;
    public bool isSelect;
    public int enable;
    public string value = "0";
}
