/// <summary>
/// Holds an XmlHero and isOnLine, with background and head strings preset.
/// </summary>
public class ParnerHeadItemValue
{
    public string background = "officer_3";
    public string head = "head_111111";
    public XmlHero hero;
    public bool isOnLine;

    public ParnerHeadItemValue()
    {
    }
}
