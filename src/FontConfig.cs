/// <summary>
/// Font name keys, so every caller uses one spelling of each.
/// </summary>
public class FontConfig
{
	public const string FONT_MSYH = "msyh";
	public const string FONT_PY = "py";
}
