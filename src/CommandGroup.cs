/// <summary>
/// Socket dest of the special month card (the month card dest 25).
/// </summary>
public enum CommandGroup
{
    SPECIAL_MOUNT_CARD = 25,
}
