/// <summary>
/// Holds an elite_id with is_open and search integers.
/// </summary>
public class FubenEliteListVO
{
    public int elite_id;
    public int is_open;
    public int search;
}
