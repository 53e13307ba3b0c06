/// <summary>
/// Holds two integer fields, r and n.
/// </summary>
public class RecordCostItemVO
{
    public int r;
    public int n;
}
