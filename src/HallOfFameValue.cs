    /// <summary>
    /// Plain data record of a player's server, account, nickname, hero id, power and family name.
    /// </summary>
    public class HallOfFameValue
    {
        public string serverid;
        public string accountid;
        public string nickname;
        public int heroid;
        public int power;
        public string familyName;
    }
