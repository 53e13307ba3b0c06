/// <summary>
/// Holds ball_pos, ball_id, ball_status and an isSelected flag.
/// </summary>
public class FateBallValue
{
    public bool isSelected;
    public int ball_pos;
    public int ball_id;
    public bool ball_status;
}
