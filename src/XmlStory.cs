/// <summary>
/// Record pairing an image string with a desc string under an id.
/// </summary>
public class XmlStory 
{
    public int id;
    public string image;
    public string desc;
}
