    /// <summary>
    /// Plain data record for two sides, ak and df, each with server id, account id, nickname and an
    /// original and current order, plus winSide and iself.
    /// </summary>
    public class ArenaReportItemValue
    {
        public string akServerid;
        public string akAccountid;
        public string akNickname;
        public int akOrderOriginal;
        public int akOrderNow;

        public string dfServerid;
        public string dfAccountid;
        public string dfNickname;
        public int dfOrderOriginal;
        public int dfOrderNow;

        public int winSide;
        public int iself;
    }
