/// <summary>
/// Socket dest of the welfare activity page (activity dest 24).
/// </summary>
public enum Instruction
{
    ACTIVITY_MODULE = 24,
}
