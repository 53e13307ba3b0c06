    /// <summary>
    /// Same fields as OpenArenaTopSelfValue, except that accountid and serverid are int here rather
    /// than string.
    /// </summary>
    public class HeroRankBattleSelfValue
    {
        public int accountid;
        public int serverid;
        public string family_name;
        public int hero_id;
        public string nickname;
        public int level;
        public int vip_lv;
        public int pnum;
        public int gold;
        public int spits;
        public int dtime;
        public int score;
        public int rank;
    }
