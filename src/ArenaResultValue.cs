    /// <summary>
    /// Plain data record of one battle result: battle_key, win_flag, score, spit and type.
    /// </summary>
    public class ArenaResultValue
    {
        public string battle_key;
        public int win_flag;
        public int score;
        public int spit;
        public int type;
    }
