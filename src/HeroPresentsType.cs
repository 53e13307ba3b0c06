/// <summary>
/// Event key HeroPresentsModel raises after parsing a successful presents reply.
/// </summary>
public class HeroPresentsType {
    public const string GET_HERO_PRESNETS_VALUE_SUCCEED = "get_hero_presents_value_succeed";
}
