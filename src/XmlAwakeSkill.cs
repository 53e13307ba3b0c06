/// <summary>
/// Record keyed by awake_id, with the attribute type and value kept as strings.
/// </summary>
public class XmlAwakeSkill
{
    public int awake_id;
    public string name;
    public string info;
    public string attribute_type;
    public string attribute_value;
}
