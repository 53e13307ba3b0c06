/// <summary>
/// Module names opened by ModuleManager.Show.
/// </summary>
public static class CtrlNames
{
    public const string Dress = "Dress";
}
