/// <summary>
/// Plain record; award and award_display are strings, and get_award is an integer.
/// </summary>
public class XmlFightDayAward
{
    public int id;
    public string info;
    public int get_award;
    public string award;
    public string award_display;
}
