namespace proto
{
    /// <summary>
    /// Socket dests of AwakeModel: HERO is the hero dest (HeroModel 2,x).
    /// </summary>
    public static class SocketCommandSet
    {
        public const int HERO = 2;
    }
}
