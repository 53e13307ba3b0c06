/*
 * Event names that TacticsModel passes to NotifyAnObserver after server replies. The shown model
 * sends COMPOSE_SUCCEED, ACTIVE_SUCCEED, STRENGTHEN_SUCCEED and ABSORB_SUCCEED.
 */
using UnityEngine;

public class TacticsEventType
{
	public const string MOVE_TO_BODY = "MoveToBody";
	public const string ADD_ABSORPTION = "AddAbsorption";
	public const string CLOSE_POPUP = "ClosePopup";
	public const string COMPOSE_SUCCEED = "ComposeSucceed";
	public const string ACTIVE_SUCCEED = "ActiveSucceed";
	public const string STRENGTHEN_SUCCEED = "StrengthenSucceed";
	public const string ABSORB_SUCCEED = "AbsorbSucceed";
}
