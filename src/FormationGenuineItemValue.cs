/// <summary>
/// Holds a GenuineValue with isEmpty, isLock, lockLevel and hpos fields.
/// </summary>
public class FormationGenuineItemValue
{
    public GenuineValue genuine;
    public bool isEmpty;
    public bool isLock;
    public int lockLevel;
    public int hpos;
}
