/*
 * Static wrappers over native SDK functions linked into the app binary itself through
 * DllImport("__Internal"), covering init, the login view, logout, payment and an extra-function
 * hook. Each wrapper skips its native call when running in the macOS editor.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public class DorvoZoAPPDll
{
	[DllImport("__Internal")]
	private static extern void XYXM_U3DSDKInit();
	
	[DllImport("__Internal")]
	private static extern void XYXM_U3DSDKLogin();
	
	
	//注销
	[DllImport("__Internal")]
	private static extern void XYXM_U3DSDKLogout();
	
	// 支付
	[DllImport("__Internal")]
	private static extern void XYXM_U3DSDKPay(string identifier, string orderid, string serverId, string serverName, string rolename, string roleid, string rolelevel);
	
	// 额外参数
	[DllImport("__Internal")]
	private static extern void XYXM_U3DSDKExtraFuntion(string arg);
	
	public static void initSDK()
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			XYXM_U3DSDKInit();
		}
	}
	
	public static void showLoginView()
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			XYXM_U3DSDKLogin();
		}
	}
	
	public static void logout()
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			XYXM_U3DSDKLogout();
		}
	}
	
	/// <summary>
	/// The seven strings reach the native side in the order they arrive, with no checks or
	/// conversion.
	/// </summary>
	public static void sdkPay(string identifier, string orderid, string serverId, string serverName, string rolename, string roleid, string rolelevel)
	{
		if (Application.platform != RuntimePlatform.OSXEditor)
		{
			XYXM_U3DSDKPay(identifier, orderid,serverId, serverName, rolename, roleid, rolelevel);
		}
	}
	
	public static void sdkExtra(string extraArg)
	{
		if (Application.platform != RuntimePlatform.OSXEditor) 
		{
			XYXM_U3DSDKExtraFuntion(extraArg);
		}
	}
}
