namespace AssetBundles
{
    /// <summary>
    /// Guild dragon list reply: opens holds the open flag and the remaining time, listInfo the {id, num} entries.
    /// </summary>
    public class ArmyGroupActivityValue
    {
        public object[] opens;
        public object[] listInfo;
    }
}
