/// <summary>
/// Wraps a DirectValue together with an isSelected flag.
/// </summary>
public class DirectCheckValue
{
    public DirectValue direct;
    public bool isSelected;
}
