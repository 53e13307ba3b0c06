/// <summary>
/// String keys for the four city boss model success notifications and the puzzle's insert trigger
/// type.
/// </summary>
public class CityBossEventType
{
    public const string INIT_SUCCEED = "InitSucceed";
    public const string GET_PUZZLE_SUCCEED = "GetPuzzleSucceed";
    public const string INSERT_SUCCEED = "InsertSucceed";
    public const string GET_REWARD_SUCCEED = "GetRewardSucceed";
    public const string INSERT_PUZZLE = "InsertPuzzle";
}
