using System.Collections.Generic;

namespace Game.UI
{
    /// <summary>
    /// Seven-day event list: type 1 login/top-up rewards, 2 targets.
    /// </summary>
    public class SevenDayInfoVO
    {
        public int type;
        public List<SevenDayInfoItemVO> info;
    }
}
