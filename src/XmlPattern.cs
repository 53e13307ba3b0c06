//陣法表
public class XmlPattern 
{
    public int id;                 //陣法ID
    public string name;            //名称
    public string pic;             //陣法图片
    public int part_id;            //碎片ID
    public int part_lv;            //品质
    public int part_num;           //需要的碎片数量
    
}
