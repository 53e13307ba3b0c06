/// <summary>
/// Pairs a select flag with a quality integer.
/// </summary>
public class StarBtnValue
{
    public bool select;
    public int quality;

    public StarBtnValue()
    {
    }
}
