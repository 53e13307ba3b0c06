/// <summary>
/// Pairs a HeroValue with an isSelected flag.
/// </summary>
public class HeroCheckValue
{
    public HeroValue hero;
    public bool isSelected;
}
