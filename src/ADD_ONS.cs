/// <summary>
/// Slots of UserValue.ext_icon; 14 is the explore badge that the activity list reads.
/// </summary>
public enum ADD_ONS
{
    EXPLORE = 14,
}
