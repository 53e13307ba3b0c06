    /// <summary>
    /// Ranked entry. herolist is kept as a raw string.
    /// </summary>
    public class OpenArenaTopValue
    {
        public string herolist;
        public string accountid;
        public string serverid;
        public int hero_id;
        public string nickname;
        public int level;
        public string fname;
        public int pnum;
        public int score;
        public int rank;
    }
