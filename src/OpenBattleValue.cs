    /// <summary>
    /// Carries no fields.
    /// </summary>
    public class OpenBattleValue
    {
    }
