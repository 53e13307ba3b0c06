/// <summary>
/// One changed user field, with both its type and its value sent as strings.
/// </summary>
public class UserChangeValue    // 用户信息变动数据实体
{
    public string type;     // 变化类型
    public string value;    // 变化值
}
