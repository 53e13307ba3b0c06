/// <summary>
/// Open flag and progress of one collection handbook.
/// </summary>
public class HandbookOpenInfoValue
{
    public int openF;
    public int curNum;
    public int maxNum;
}
