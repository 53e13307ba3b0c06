/// <summary>
/// Holds an invite entry of user_id, nickname, wealth_id and team_id, and compares two entries
/// field by field.
/// </summary>
public class CityInviteValue
{
    public int user_id;
    public string nickname;
    public int wealth_id;
    public string team_id;

    public CityInviteValue()
    {
    }

    public override bool Equals(object obj)
    {
        // A null argument, or one that is not a CityInviteValue, compares unequal.
        CityInviteValue other = obj as CityInviteValue;
        if (other == null)
        {
            return false;
        }
        // The string fields compare by value through the string equality operator.
        return (((this.user_id == other.user_id) && (this.nickname == other.nickname)) && ((this.wealth_id == other.wealth_id) && (this.team_id == other.team_id)));
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
}
