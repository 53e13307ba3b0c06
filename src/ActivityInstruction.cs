/// <summary>
/// Socket cmd under Instruction.ACTIVITY_MODULE: page info of one welfare activity (request "active_id").
/// </summary>
public enum ActivityInstruction
{
    MODULE_PAGEINITINFO = 51,
}
