/// <summary>
/// Event names the equipment renderers send up; EquipController and DragonEquipController compare them with these texts.
/// </summary>
public static class ClickEventString
{
    public const string Show_equip_item = "Show_equip_item";
    public const string Open_strengthen_win = "Open_strengthen_win";
    public const string Open_succinct_win = "Open_succinct_win";
    public const string Click_check = "Click_check";
    public const string Show_dress_item = "Show_dress_item";
    public const string Select_star = "Select_star";
}
