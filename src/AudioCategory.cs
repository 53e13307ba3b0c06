/// <summary>
/// Sound folders under Audio/, as AudioManager.PlaySound(folder, name, ...) takes them.
/// </summary>
public class AudioCategory
{
    public const string Battle = "Battle";
}
