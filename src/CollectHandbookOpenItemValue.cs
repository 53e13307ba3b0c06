/// <summary>
/// Data behind one handbook tile in CollectHandbookCanvas's grid.
/// </summary>
public class CollectHandbookOpenItemValue
{
    //协会数据表格内容
    public XmlHandbook xmlHandbook;
    //图鉴是否开启
    public HandbookOpenInfoValue handbookOpenInfoValue;

    //是否有可激活的子项
    public bool isHasCanActivate;
}
