/// <summary>
/// Slots of UserValue.ext_icon; 30 is the dragon quest badge that the activity list reads.
/// </summary>
public static class UserExtIconType
{
    public const int THE_DRAGON_KING = 30;
}
