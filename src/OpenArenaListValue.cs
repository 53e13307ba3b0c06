using System.Collections.Generic;

    /// <summary>
    /// Win milestone list reply with its action result.
    /// </summary>
    public class OpenArenaListValue
    {
        public ActionResult actionResult;
        public List<OpenWinArenaValue> listvo;
        public int num;
    }
