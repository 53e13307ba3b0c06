/*
 * Works like IDSYJNOLAppStoreDll: it has five externs bound to code linked into the app, each
 * wrapped by a public static method that skips the call only in the macOS editor.
 */
using UnityEngine;
using System.Runtime.InteropServices;
//平台入口
public class IDSYQCRGJBAppStoreDll {
	[DllImport("__Internal")]
	private static extern void U3DSDKInit();
	
	[DllImport("__Internal")]
	private static extern void U3DSDKLogin();
	
	[DllImport("__Internal")]
	private static extern void U3DSDKLogout();
	
	[DllImport("__Internal")]
	private static extern void U3DSDKPay(string productId);
	
	[DllImport("__Internal")]
	private static extern void U3DSDKExtraFuntion(string arg);
	
	/// <summary>
	/// Every wrapper passes its argument unchanged, and calls from editors other than macOS still
	/// reach the extern.
	/// </summary>
	public static void initSDK(){
		if(Application.platform != RuntimePlatform.OSXEditor){
			U3DSDKInit();
		}
	}
	
	public static void showLoginView(){
		if(Application.platform != RuntimePlatform.OSXEditor){
			U3DSDKLogin();
		}
	}
	
	public static void logout(){
		if(Application.platform != RuntimePlatform.OSXEditor){
			U3DSDKLogout();
		}
	}
	
	public static void sdkPay(string productId){
		if(Application.platform != RuntimePlatform.OSXEditor){
			U3DSDKPay(productId);
		}
	}
	
	public static void sdkExtra(string extraArg){
		if(Application.platform != RuntimePlatform.OSXEditor){
			U3DSDKExtraFuntion(extraArg);
		}
	}
}
