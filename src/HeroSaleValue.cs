/// <summary>
/// Pairs a HeroValue with a selectFalg selection flag.
/// </summary>
public class HeroSaleValue
{
    public HeroValue hero;
    public bool selectFalg;
}
