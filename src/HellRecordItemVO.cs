/// <summary>
/// Holds a RecordCostItemVO cost, a tstar integer and a ResourceValue gift.
/// </summary>
public class HellRecordItemVO
{
    public RecordCostItemVO cost;
    public int tstar;
    public ResourceValue gift;
}
