/// <summary>
/// Socket cmds under CommandGroup.SPECIAL_MOUNT_CARD (25); free cmds of that dest.
/// </summary>
public enum SpecialMonthCardCommand
{
    OPEN_SPECIAL_MOUNT_CARD = 20,
    GET_SPECIAL_MOUNT_CARD = 21,
    BUY_SPECIAL_MOUNT_CARD = 22,
}
