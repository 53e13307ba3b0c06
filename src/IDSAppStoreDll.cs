/*
 * Static wrappers over native SDK functions in the iOS player for init, login, logout, paying by
 * product id, and an extra call that takes a string. None of them covers the user center. Each
 * wrapper skips its extern in the Windows editor.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class IDSAppStoreDll
{
    [DllImport("__Internal")]
    private static extern void U3DSDKInit();

    [DllImport("__Internal")]
    private static extern void U3DSDKLogin();

    [DllImport("__Internal")]
    private static extern void U3DSDKLogout();

    //小苹果付费接口
    [DllImport("__Internal")]
    private static extern void U3DSDKPay(string productId,string type);

    [DllImport("__Internal")]
    private static extern void U3DSDKExtraFuntion(string arg);

    public static void initSDK()
    {
        if (Application.platform != RuntimePlatform.WindowsEditor)
        {
            U3DSDKInit();
        }
    }

    public static void showLoginView()
    {
        if (Application.platform != RuntimePlatform.WindowsEditor)
        {
            U3DSDKLogin();
        }
    }

    public static void logout()
    {
        if (Application.platform != RuntimePlatform.WindowsEditor)
        {
            U3DSDKLogout();
        }
    }

    public static void sdkPay(string productId,string type)
    {
		if (Application.platform != RuntimePlatform.WindowsEditor) { 
			U3DSDKPay(productId,type);
		}
    }

    /// <summary>
    /// Passes the argument string to native code unchanged.
    /// </summary>
    public static void sdkExtra(string extraArg)
    {
		if (Application.platform != RuntimePlatform.WindowsEditor)
        {
			U3DSDKExtraFuntion(extraArg);
		}
    }
}
