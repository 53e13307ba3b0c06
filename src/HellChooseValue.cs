/// <summary>
/// Pairs an id with a star integer.
/// </summary>
public class HellChooseValue
{
    public int id;
    public int star;
}
