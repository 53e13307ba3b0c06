    /// <summary>
    /// Pairs an OpenWinArenaValue tier with winNum, which UIHeroRankWinRewardItemRender compares
    /// against info.id.
    /// </summary>
    public class HeroRankWinItemValue
    {
        public OpenWinArenaValue info;
        public int winNum;
    }
