namespace proto
{
    /// <summary>
    /// Socket cmds grouped by the SocketCommandSet dest they go with.
    /// </summary>
    public static class SocketCommand
    {
        /// <summary>
        /// Cmds under SocketCommandSet.HERO (2): hero awakening. 2,1 to 2,26 are written as numbers by the hero,
        /// formation and exchange models, so these take the next free cmds.
        /// </summary>
        public static class Hero
        {
            public const int ADD_AWAKEN_HERO = 27;
            public const int DRESS_AWAKEN_ITEM = 28;
            public const int DO_HERO_AWAKEN = 29;
            public const int WASH_AWAKEN_SKILL = 30;
            public const int REPLACE_AWAKEN_SKILL = 31;
            public const int BUY_DRESS_AWAKEN_ITEM = 32;
        }
    }
}
