/// <summary>
/// Holds name, num, add, washAdd and max, plus isBase and isReplace flags.
/// </summary>
public class WashBonusesValue
{
    public string name;
    public int num;
    public int add;
    public int washAdd;
    public int max;
    public bool isBase;
    public bool isReplace;
}
