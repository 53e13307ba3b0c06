/// <summary>
/// Type of Config.TestTarget. Nothing in the game names a member, so the field keeps its default.
/// </summary>
public enum PlatformTestTarget
{
}
