/// <summary>
/// Holds an index, a level, a name, a string value and an is_on flag.
/// </summary>
public class DaoHengImprovement
{
    public int index;
    public int level;
    public string name;
    public string value;
    public bool is_on;
}
