using System.Collections.Generic;

    /// <summary>
    /// Arena entry reply: own entry, opponent list and counters.
    /// </summary>
    public class OpenEnterArenaListValue
    {
        public ActionResult actionResult;
        public OpenEnterArenaValue selfinfo;
        public List<OpenEnterArenaValue> arenalistvo;
        public OpenEnterOtherValue otherinfo;
    }
