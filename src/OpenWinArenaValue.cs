using System.Collections.Generic;

    /// <summary>
    /// id is the required win count. reach 1 means claimable and 2 means claimed.
    /// </summary>
    public class OpenWinArenaValue
    {
        public int id;
        public List<ResourceValue> reward;
        public int reach;
    }
