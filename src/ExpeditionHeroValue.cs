/// <summary>
/// One hero in an expedition node's team. Nodes show the entry whose is_show is 1.
/// </summary>
public class ExpeditionHeroValue
{
    public int hero_id = 0;                 // 英雄ID
    public int is_show = 0;                 // 是否隊伍展示
}
