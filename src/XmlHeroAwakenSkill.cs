public class XmlHeroAwakenSkill 
{
    public int id;                  //技能ID
    public string name;             //技能名称
    public string awaken_skill_info;//侠客技能描述
    public string awaken_skill_icon;//侠客技能图标

    public int quality;             //品质
    public string add_attribute;    //属性加成
}
