/// <summary>
/// One item in a set; locked while level is below openLevel.
/// </summary>
public class HandbookCellListItemValue
{
    //收藏的道具
    public object itemData;
    //是否已激活
    public int status;
    //收藏道具等级
    public int level;

    public int id;
    //开放收藏等级所需（0~6共7个）
    public int openLevel;
}
