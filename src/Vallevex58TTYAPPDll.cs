/*
 * Static bridge to native functions linked with DllImport("__Internal"). Each public method
 * forwards its arguments unchanged to one matching XXDDTB_ function. Every call is skipped when
 * running in the Windows editor.
 */
using System.Runtime.InteropServices;
public class Vallevex58TTYAPPDll
{
	//初始化
	[DllImport("__Internal")]
	extern static private void XXDDTB_U3DSDKInit();

	/**
	 * 显示登录界面
	 * @method
	 */
	[DllImport("__Internal")]
	extern static private void XXDDTB_U3DSDKLogin();
	
	/*注销用户*/
	[DllImport("__Internal")]
	extern static private void XXDDTB_U3DSDKLogout();
	
	/**
	 * 发起 充值
	 * @method
	 */
	[DllImport("__Internal")]
	extern static private void XXDDTB_U3DSDKPay(string identifier,string orderid,string amount,string price,string goodsUnit);
	
	/*附加函数*/
	[DllImport("__Internal")]
	extern static private void XXDDTB_U3DSDKExtraFuntion(string arg);
	

	
	/**
	 * static 初始化SDK
	 * @method initSDK
	 */
	static public void initSDK( ) {
		// Only the Windows editor is excluded; other editors and players still call the native
		// function.
		if(UnityEngine.Application.platform != UnityEngine.RuntimePlatform.WindowsEditor)
		{
			XXDDTB_U3DSDKInit( );
		}
	}
	
	
	/**
	 * static 显示登录界面
	 * @method showLoginView
	 */
	static public void showLoginView( ) {

		if(UnityEngine.Application.platform != UnityEngine.RuntimePlatform.WindowsEditor)
		{
			XXDDTB_U3DSDKLogin( );
		}
	}

	/**
	 * 注销用户
	 * @method
	 */
	static public void logout( ) {

		if(UnityEngine.Application.platform != UnityEngine.RuntimePlatform.WindowsEditor)
		{
			XXDDTB_U3DSDKLogout( );
		}
	}

	/// <summary>
	/// The five strings go through in the same order, with no conversion or checking.
	/// </summary>
	static public void sdkPay(string identifier,string orderid,string amount,string price,string goodsUnit ) {

		if(UnityEngine.Application.platform != UnityEngine.RuntimePlatform.WindowsEditor)
		{
			XXDDTB_U3DSDKPay( identifier, orderid, amount, price,  goodsUnit );
		}
	}
	
	static public void sdkExtra( string extraArg ) {

		if(UnityEngine.Application.platform != UnityEngine.RuntimePlatform.WindowsEditor)
		{
			XXDDTB_U3DSDKExtraFuntion( extraArg );
		}
	}

	
}
