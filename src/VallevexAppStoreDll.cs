/*
 * Static bridge to three native functions linked with DllImport("__Internal"): init, buy product
 * and extra call. Each public wrapper forwards its argument unchanged and skips the call when
 * running in the Windows editor.
 */
using System.Runtime.InteropServices;
public class VallevexAppStoreDll
{
	[DllImport("__Internal")]
	extern static private void U3DSDKInit();

	[DllImport("__Internal")]
	extern static private void U3DSDKPay(string productId);
	
	[DllImport("__Internal")]
	extern static private void U3DSDKExtraFuntion(string arg);
	
	static public void initSDK( ) {
		if(UnityEngine.Application.platform != UnityEngine.RuntimePlatform.WindowsEditor)
		{
			U3DSDKInit( );
		}
	}
	
	/// <summary>
	/// The product id is passed through as given; the store result comes back to the platform
	/// component as U3D_payCallBack.
	/// </summary>
	static public void sdkPay(string productId ) {
		if(UnityEngine.Application.platform != UnityEngine.RuntimePlatform.WindowsEditor)
		{
			U3DSDKPay(productId);
		}
	}
	
	static public void sdkExtra( string extraArg ) {
		if(UnityEngine.Application.platform != UnityEngine.RuntimePlatform.WindowsEditor)
		{
			U3DSDKExtraFuntion( extraArg );
		}
	}
	
}
