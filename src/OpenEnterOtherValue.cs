    /// <summary>
    /// Daily counters delivered with the arena entry reply.
    /// </summary>
    public class OpenEnterOtherValue
    {
        public int flash_num;
        public int fight_num;
        public int buy_flash_num;
        public int buy_fight_num;
        public int win_num;
    }
