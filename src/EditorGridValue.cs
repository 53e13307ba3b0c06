/// <summary>
/// Holds two position strings, pos_1 and pos_2.
/// </summary>
public class EditorGridValue
{
    public string pos_1;
    public string pos_2;
}
