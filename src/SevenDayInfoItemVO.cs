namespace Game.UI
{
    /// <summary>
    /// One row of the seven-day event: table id, progress and the finished flag.
    /// </summary>
    public class SevenDayInfoItemVO
    {
        public int id;
        public int num;
        public int finish;
    }
}
