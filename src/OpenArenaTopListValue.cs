using System.Collections.Generic;

    /// <summary>
    /// Top list reply holding the player's own entry and the ranked list.
    /// </summary>
    public class OpenArenaTopListValue
    {
        public ActionResult actionResult;
        public OpenArenaTopSelfValue selfinfo;
        public List<OpenArenaTopValue> arenalistvo;
    }
