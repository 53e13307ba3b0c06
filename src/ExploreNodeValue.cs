/// <summary>
/// Holds an area_id with opened, wb, wpvp, status and time integers.
/// </summary>
public class ExploreNodeValue
{
    public int area_id;
    public int opened;
    public int wb;
    public int wpvp;
    public int status;
    public int time;
}
