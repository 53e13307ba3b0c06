/// <summary>
/// Holds id, active, ctype and seri integers.
/// </summary>
public class MoreActivityActiveValue
{
    public int id;
    public int active;
    public int ctype;
    public int seri;
}
