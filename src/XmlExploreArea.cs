/// <summary>
/// 探索宝藏 区域  [已忽略][获取区域ID上使用]
/// </summary>
public class XmlExploreArea
{
    public int id; // id - 区域id g
    public string name; // 区域名
    public int open_need1; // 开放需求1 - 非选择状态开放需求
    public int open_need2; // 开放需求2 - 选择状态开放需求
    public string boss_dropshow; // boss道具预览 - boss掉落前列表示道具id
    public string explore_dropshow; // 探索道具预览 - 探索掉落前三列表示道具id
    public int fighting_adv; // 战力提示 - 战力参照文案提示
    public string area_pic; // 区域立绘 - 区域标题立绘
    public string area_image; // 区域背景图 - 区域背景
    /// <summary>
    /// The value is in ten-thousandths, so 500 means 5%.
    /// </summary>
    public int area_basis; // 区域探索概率加成(万分比) - 区域探索概率加成(万分比)
}
