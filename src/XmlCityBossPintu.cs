/// <summary>
/// An id with a gender string, with no behavior.
/// </summary>
public class XmlCityBossPintu
{
	public int id;
	public string gender;
}
