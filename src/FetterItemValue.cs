/// <summary>
/// Holds a fetterId, its fetterName and an isReach flag.
/// </summary>
public class FetterItemValue
{
    public int fetterId;
    public bool isReach;
    public string fetterName;
}
