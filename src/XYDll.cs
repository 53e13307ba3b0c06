/*
 * Static wrappers over native SDK functions linked into the app's own binary (DllImport
 * "__Internal"); each wrapper skips the call in the macOS editor and passes its integer flag, 0 by
 * default, straight through.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class XYDll
{
	/// <summary>
	/// These private natives share names with the IPlatform methods but are reached only through
	/// the public wrappers below.
	/// </summary>
	[DllImport ("__Internal")]
	private static extern void U3DSDKInit();   //初始化函数
	[DllImport ("__Internal")]
	private static extern void U3DSDKLogin(int iflag);  //登录函数
	[DllImport ("__Internal")]
	private static extern void U3DSDKPay(string amount,string serverId,string extra);      //支付
	[DllImport ("__Internal")]
	private static extern void U3DSDKCenter(int iflag);
	[DllImport ("__Internal")]
	private static extern void U3DSDKLogout(int iflag);  //注消
	[DllImport ("__Internal")]
	private static extern void U3DSDKExtraFuntion(int iflag);
	
	public XYDll(){

	}

	/// <summary>
	/// 初始化SDK
	/// </summary>
	public static void initSDK()
	{
		// Only the macOS editor is excluded; all other platforms make the native call.
		if(Application.platform != RuntimePlatform.OSXEditor){
			U3DSDKInit();
		}
		
	}
	/// <summary>
	/// 显示SDK登录
	/// </summary>
	public static void showLoginView(int iflag = 0)
	{
		if(Application.platform != RuntimePlatform.OSXEditor){
			U3DSDKLogin(iflag);
		}
	}
	/// <summary>
	/// 注消SDK登录
	/// </summary>
	public static void logout(int iflag = 0)
	{
		if(Application.platform != RuntimePlatform.OSXEditor){
			U3DSDKLogout(iflag);
		}
	}
	/// <summary>
	/// 显示充值
	/// </summary>
	public static void sdkPay(string amount,string serverId,string extra)
	{
		// Amount, server id and extra arrive already formatted as strings by the caller.
		if(Application.platform != RuntimePlatform.OSXEditor){
			U3DSDKPay(amount,serverId,extra);
		}
	}
	/// <summary>
	/// 显示个人中心
	/// </summary>
	public static void showCenterView(int iflag = 0)
	{
		if(Application.platform != RuntimePlatform.OSXEditor){
			U3DSDKCenter(iflag);
		}
	}
	
	/// <summary>
	/// 扩展接口
	/// </summary>
	public static void extraFuntion(int iflag = 0)
	{
		if(Application.platform != RuntimePlatform.OSXEditor){
			// The same flag-only signature as login and logout; the meaning of iflag lies on the
			// native side.
			U3DSDKExtraFuntion(iflag);
		}
	}
}
