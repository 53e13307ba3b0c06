/// <summary>
/// Holds region_id, page_id and page_pos with is_sup, timing fields, cuser_id, gold and type.
/// </summary>
public class CopperUserInfoVO
{
    public int region_id;
    public int page_id;
    public int page_pos;
    public int is_sup;
    public int end_time;
    public int own_time;
    public int cuser_id;
    public int overtime;
    public int gold;
    public int type;
}
