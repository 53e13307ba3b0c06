/// <summary>
/// Pairs a vip_level integer with its vip_info text, with no behavior.
/// </summary>
public class VipPrivilegeValue
{
    public int vip_level;
    public string vip_info;
}
