/// <summary>
/// Two string fields, damage_rate and rewards_coins, with nothing parsed here.
/// </summary>
public class XmlActivityCoins
{
    public string damage_rate;
    public string rewards_coins;
}
