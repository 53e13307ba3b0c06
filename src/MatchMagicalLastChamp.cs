/// <summary>
/// Holds nickname, cuid, hero_id, family_name, dress_id and pattern.
/// </summary>
public class MatchMagicalLastChamp
{
    public string nickname;
    public int cuid;
    public int hero_id;
    public string family_name;
    public int dress_id;
    public string pattern;
}
