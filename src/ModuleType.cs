/// <summary>
/// Socket dest of the activity commands sent with ActivityAction (the same dest 24 as the activity models that write it as a number).
/// </summary>
public enum ModuleType
{
    Activity = 24,
}
