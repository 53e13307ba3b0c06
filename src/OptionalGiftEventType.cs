/*
 * Names of the two notifications OptionalGiftModel raises after a successful open and a successful
 * claim.
 */
using UnityEngine;

public class OptionalGiftEventType
{
    public const string ON_OPEN_OPTIONAL_GIFT_SUCCEED = "OnOpenOptionalGiftSucceed";
    public const string ON_GET_OPTIONAL_GIFT_SUCCEED = "OnGetOptionalGiftSucceed";
}
