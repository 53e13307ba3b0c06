namespace Wp
{
    /// <summary>
    /// Socket dests used by CityModel. SHOP 22 is the dest of SecretStoreModel (22,5 is the mystery shop reply CityModel reads:
    /// fcount, ctime); ACTIVITY 24 the dest of LevelGiftModel, ServiceGiftModel and CityBossModel whose replies CityModel
    /// also reads; ARMSHALL 31 the dest of GlobalModel's tactics info (31,1) that CityModel requests; US and WORK are not
    /// written anywhere as numbers and use free dests.
    /// </summary>
    public enum SocketType
    {
        US = 29,
        SHOP = 22,
        ACTIVITY = 24,
        WORK = 28,
        ARMSHALL = 31,
    }
}
