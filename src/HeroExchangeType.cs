/*
 * String keys for hero exchange events; the two SUCCEED keys are raised by HeroExchangeModel.
 */
using UnityEngine;

/// <summary>
/// 置换转生 
/// </summary>
public class HeroExchangeType
{
    public const string ON_PUT_HERO_INTO_EXCHANGE_SUCCEED = "ON_PUT_HERO_INTO_EXCHANGE_SUCCEED";
    public const string ON_PUT_HERO_EXCHANGE_SUCCEED = "ON_PUT_HERO_EXCHANGE_SUCCEED";
    public const string DO_PUT_HERO_INTO_EXCHANGE = "DO_PUT_HERO_INTO_EXCHANGE";
}
