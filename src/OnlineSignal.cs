namespace Wp
{
    /// <summary>
    /// Socket cmds under dest 23: the online reward list of OnlineRewardModel (23,1, "awardList") and the hero show info of
    /// HeroShowActivityModel (23,3), whose replies CityModel reads for its red dots.
    /// </summary>
    public enum OnlineSignal
    {
        UestionInitRequest = 1,
        GetHeroShowActivityCount = 3,
    }
}
