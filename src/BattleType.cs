/// <summary>
/// Kind of fight BattleModel and HandUpModel are running; it picks the finish screen and the follow-up request.
/// </summary>
public enum BattleType
{
    None,
    Dungeon,
    Elite,
    Activity,
    Snatch,
    Money,
    Arena,
    Report,
    CityBoss,
    Tower,
    Diamond,
    Peento,
    Friend,
    BOSS,
    Dragon,
    ArmyGroupBoss,
    Hell,
    HandUp,
    GuideOne,
    GuideTwo,
    GuideThree,
    GuideFour,
    Diaoda,
    Expedition,
    HeroRank1,
    HeroRank2,
}
