/// <summary>
/// Plain data of nine integer stat bonuses: hp and attack areas, physical and magic attack and
/// defense, and two final values.
/// </summary>
public class ForgeEquipEvolveAddValue
{
    public int hp_area;
    public int attack_area;
    public int phy_attack;
    public int mag_attack;
    public int def_area;
    public int phy_def;
    public int mag_def;
    public int final_hurt;
    public int final_avoid;
}
