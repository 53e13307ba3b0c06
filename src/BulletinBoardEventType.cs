using UnityEngine;

/// <summary>
/// These are the bulletin-board message names. The doc comment on DATAINVALID describes closing the
/// window, while its value reads as invalid data.
/// </summary>
public class BulletinBoardEventType
{
    /// <summary>
    /// 获取公告列表成功
    /// </summary>
    public const string GET_BOARDS_LIST_SUCC = "Get_boards_list_succ";

    /// <summary>
    /// 关闭公告界面
    /// </summary>
    public const string DATAINVALID = "Datainvalid";
}
