/*
 * Keeps program-wide settings in static fields that other classes read and write directly. Design
 * resolution and bar heights are constants. Mutable values cover the real screen size, server,
 * version and feature switches; UISizeAdjustor, for one, sizes widgets from RealWidth and
 * RealHeight.
 */
using UnityEngine;

public class Config
{
	public const int DesignWidth = 640;
	public const int DesignHeight = 1136;	

    public const int NotificationHeight = 50;
    public const int NavigationHeight = 120;

    public static bool IsLogined = false;

    public static bool IsDebugVersion = false;

	public static PlatformTarget Target;

	public static PlatformTestTarget TestTarget;

	public static int GameId = 0;
	
	/// <summary>
	/// RealWidth and RealHeight start equal to the design size until code assigns them.
	/// </summary>
	public static float RealWidth = DesignWidth;
	
	public static float RealHeight = DesignHeight;		
	
	public static float GameScale = 1f;
	
	/// <summary>
	/// The 1f forces float division: 640/1136 gives about 0.563, where integer division would give
	/// 0.
	/// </summary>
	public static float Aspect = 1f * DesignWidth / DesignHeight;
	
	public static string AppID = string.Empty;

	public static int XmlVersion;

	public static int ScriptVersion;
	
	public static string Version = string.Empty;
	
	public static string Platform = "";

	public static string Channel = "0";

	public static string Host = string.Empty;
		
	public static string PackageName = string.Empty;

    public static int ChargeType = 1;
	
	public static string XmlPath = string.Empty;	
	
	public static int Timeout = 15;

    public static float GroupWarRequestTime = 3f;
 
    public static bool IsShowStory = false;

	public static bool IsShowVip = true;

	public static int PayWay = 2;

    public static int Relive = 0; //1:有复活,0:没有复活

    public static int ServerId;

    public static bool IsCanPay = true;

    public static bool Awaken = true;

    public static bool Share = true;

    public static bool Pattern = true;

    public static int TextureType;

    public static string PreHost = string.Empty;

    public static bool NewHeroShop = true;

    public static bool IsHideNewModules = true;
    public static int TreasureRefine = 20;
    public static int TreasureStrengthen = 80;

    public static bool IsSkip = true;
    public static string Package = string.Empty;
}
