/// <summary>
/// Pairs an id with selected; the two-argument constructor defaults selected to 0.
/// </summary>
public class PearlToggleValue
{
    public int id;
    public int selected;

    public PearlToggleValue()
    {
    }

    public PearlToggleValue(int tid, int sel = 0)
    {
        this.id = tid;
        this.selected = sel;
    }
}
