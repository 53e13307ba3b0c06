    /// <summary>
    /// pnum is a long here, while other arena records use int.
    /// </summary>
    public class OpenEnterArenaValue
    {
        public string herolist;
        public string accountid;
        public string serverid;
        public int hero_id;
        public string nickname;
        public int level;
        public string fname;
        public int viplv;
        public long pnum;
        public int score;
        public int rank;
        public int isf;
    }
