/// <summary>
/// Event name strings for linkage screens. The value of CLICK_STRENGTHEN matches the literal that
/// UILinkageStrengthenRender raises.
/// </summary>
public class LinkageEventType
{
	public const string INIT_SUCCEED = "InitSucced";
	public const string SETUP_SUCCEED = "SetupSucceed";
	public const string STRENGTHEN_SUCCEED = "StrengthenSucceed";
	public const string CLICK_REPLACE = "ClickReplace";
	public const string CLICK_STRENGTHEN = "ClickStrengthen";
	public const string DO_SETUP = "DoSetup";
	public const string DO_STRENGTHEN = "DoStrengthen";
}
