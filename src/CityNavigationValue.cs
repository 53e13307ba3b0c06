/// <summary>
/// Holds a name, a number and a bool value for one navigation entry.
/// </summary>
public class CityNavigationValue
{
    public string name;
    public int number;
    public bool value;

    public CityNavigationValue()
    {
    }
}
