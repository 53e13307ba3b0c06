/// <summary>
/// Kind of hero promotion shown by HeroPromotePopup and FormationOthersViewPopup.
/// </summary>
public enum FormationPromoteType
{
    Strengthen,
    Relive,
    Friendship,
    Stone,
    Association,
}
