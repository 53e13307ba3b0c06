public class ExpeditionNodeValue
{
    public int df_userid = 0;                   // 玩家ID
    public int floor_id = 0;                    // 關卡位置
    public int battle_num = 0;                  // 戰力
    public int level = 0;                       // 等級
    public string nickname = null;              // 昵稱
    public string fname = null;                 // 聯盟名稱
    /// <summary>
    /// The node counts as challengeable only while open is 1 and is_beat is 0.
    /// </summary>
    public int is_beat = 0;                     // 是否挑戰 0：未挑戰 1：已挑戰
    public int open = 0;                        // 開啟狀態 0：未開啟 1：已開啟
    public int box = 0;                         // 寶箱狀態 0：未領取 1：可領取 2：已領取
    public ExpeditionHeroValue[] maginfo = null;// 英雄卡牌列表
}
