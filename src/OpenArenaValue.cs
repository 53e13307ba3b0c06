    /// <summary>
    /// Arena status record; field names mirror the server's keys.
    /// </summary>
    public class OpenArenaValue
    {
        public int pstat;
        public int pctime;
        public int ostat;
        public int octime;
        public int num;
        public int ispw;
    } 
