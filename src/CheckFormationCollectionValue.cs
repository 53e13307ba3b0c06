/// <summary>
/// Another player's collections; userLevel is set by the popup from that player's main hero.
/// </summary>
public class CheckFormationCollectionValue
{
    public int userLevel;
}
