/// <summary>
/// Holds the two arena combatants' info values and a height value.
/// </summary>
public class AreanEffectValue
{
    public ArenaDefianterInfoValue enemyValue;
    public ArenaDefianterInfoValue myValue;
    public float height;
}
