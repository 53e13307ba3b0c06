/*
 * Static wrappers over native SDK functions linked into the app's own binary (DllImport
 * "__Internal"), each skipping the call when running in the macOS editor, where those symbols are
 * absent.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class DortaDexAPPDll
{
	/// <summary>
	/// "__Internal" binds to symbols in the running executable rather than a separate library.
	/// </summary>
	[DllImport ("__Internal")]
	private static extern void XYFYL_U3DSDKInit();   //初始化函数
	[DllImport ("__Internal")]
	private static extern void XYFYL_U3DSDKLogin();  //登录函数
	[DllImport ("__Internal")]
	private static extern void XYFYL_U3DSDKLogout(); //注消
	[DllImport ("__Internal")]
	private static extern void XYFYL_U3DSDKPay(string identifier, string orderid, string serverId, string serverName, string rolename, string roleid, string currencyname, string productprice, string productname);      //支付

	[DllImport ("__Internal")]
	private static extern void XYFYL_U3DSDKExtraFuntion (string arg);
	
	public DortaDexAPPDll(){

	}

	/// <summary>
	/// 初始化SDK
	/// </summary>
	public static void initSDK()
	{
		// Only the macOS editor is excluded; every other platform, other editors included, makes
		// the native call.
		if(Application.platform != RuntimePlatform.OSXEditor){
			XYFYL_U3DSDKInit();
		}
		
	}
	/// <summary>
	/// 显示SDK登录
	/// </summary>
	public static void showLoginView()
	{
		if(Application.platform != RuntimePlatform.OSXEditor){
			XYFYL_U3DSDKLogin();
		}
	}
	/// <summary>
	/// 注消SDK登录
	/// </summary>
	public static void logout()
	{
		if(Application.platform != RuntimePlatform.OSXEditor){
			XYFYL_U3DSDKLogout();
		}
	}
	/// <summary>
	/// 显示充值
	/// </summary>
	public static void sdkPay(string identifier, string orderid, string serverId, string serverName, string rolename, string roleid, string currencyname, string productprice, string productname)
	{
		if(Application.platform != RuntimePlatform.OSXEditor){
			// The nine strings go to the native function in exactly this order, so callers must
			// keep the argument order.
			XYFYL_U3DSDKPay(identifier,orderid, serverId,serverName,rolename,roleid,currencyname,productprice,productname);
		}
	}
	

	/// <summary>
	/// 扩展接口
	/// </summary>
	public static void sdkExtra(string extraArg)
	{
		if(Application.platform != RuntimePlatform.OSXEditor){
			XYFYL_U3DSDKExtraFuntion(extraArg);
		}
	}
}
