/// <summary>
/// Resource kinds (ResourceValue.bid): 1 equipment, 2 equipment fragment, 3 treasure, 4 treasure fragment, 6 item, 7 hero,
/// 8 hero fragment, 9 resource (ResourceValue.ToValueByBID). Kinds no table or reply shows take numbers above
/// the known ones. Constants rather than an enum because callers switch on the int bid with them.
/// </summary>
public static class ResourceType
{
    public const int EQUIP = 1;
    public const int FRAGMENT = 2;
    public const int TREASURE = 3;
    public const int TREASURE_FRAGMENT = 4;
    public const int CONSUME = 6;
    public const int DIRECT = 6;
    public const int HEROS = 7;
    public const int HERO = 7;
    public const int HERO_DEBRIS = 8;
    public const int CELL = 9;
    public const int MONEY = 9;
    public const int COIN = 17;
    public const int GRAVE = 18;
    public const int GRAVE_DEBRIS = 19;
    public const int GRAVE_FLAG = 20;
    public const int ARM = 21;
    public const int DESTINY = 22;
    public const int TOTEM = 23;
    public const int FODDER = 24;
    public const int PEACH = 25;
    public const int SOUL_STONE = 26;
}
