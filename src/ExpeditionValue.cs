public class ExpeditionValue
{
    public ExpeditionNodeValue[] floorinfo = null;//關卡信息列表
    /// <summary>
    /// Whole-expedition state returned by the server, holding one node per floor.
    /// </summary>
    public int is_break;                          //0 未中斷 1已中斷
    public int dreset;                            //可重置的次數
    public int bnum;                              //已購買挑戰次數
    public int rnum;                              //已挑戰次數
}
