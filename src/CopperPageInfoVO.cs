/// <summary>
/// Holds one entry located by region_id, page_id and page_pos, plus nickname, family_name, level,
/// people, timing fields, gold, pattern, search and type.
/// </summary>
public class CopperPageInfoVO
{
    public int region_id;
    public int page_id;
    public int page_pos;
    public int end_time;
    public int own_time;
    public string nickname;
    public string family_name;
    public int level;
    public int people;
    public int cuser_id;
    public int overtime;
    public int gold;
    public string pattern;
    public int search;
    public int type;
}
