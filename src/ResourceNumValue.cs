/// <summary>
/// A needed resource with the amount the user owns.
/// </summary>
public class ResourceNumValue
{
    public ResourceValue info;
    public int num;
}
