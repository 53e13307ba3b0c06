/// <summary>
/// Socket cmds under SocketCmdId.ARENA (14); 6 is the arena fight and 10 to 22 HeroRankModel's.
/// </summary>
public enum ArenaType
{
    ChallengeList = 1,
    ChallengeRefeash = 2,
    RankingList = 3,
    ExchangeList = 4,
    ExchangeGoods = 5,
    OneKeyChallenge = 7,
    RankingShame = 8,
}
