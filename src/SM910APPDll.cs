/*
 * Declares the entry points of the SM910 SDK linked into the app and wraps each in a public static
 * method that skips the call when Application.platform is OSXEditor, so runs in the macOS editor
 * do nothing.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public class SM910APPDll
{
    /// <summary>
    /// "__Internal" binds to symbols linked into the app binary itself rather than a separately
    /// loaded library.
    /// </summary>
    [DllImport("__Internal")]
    private static extern void U3DSDKInit();

    [DllImport("__Internal")]
    private static extern void U3DSDKLogin();

    [DllImport("__Internal")]
    private static extern void U3DSDKLogout();

    /// <summary>
    /// Every value is a string; SM910APPPlatform sends the price through ToString and isCheck as
    /// "0" or "1".
    /// </summary>
    [DllImport("__Internal")]
    private static extern void U3DSDKPay(string identifier, string orderid, string amount, string isCheck, string serverId);


    [DllImport("__Internal")]
    private static extern void U3DSDKExtraFuntion(string arg);

    public static void initSDK()
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            U3DSDKInit();
        }

    }

    public static void showLoginView()
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            U3DSDKLogin();
        }
    }

    public static void logout()
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            U3DSDKLogout();
        }
    }

    public static void sdkPay(string identifier, string orderid, string amount, string isCheck, string serverId)
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            U3DSDKPay(identifier, orderid, amount, isCheck, serverId);
        }
    }

    /// <summary>
    /// Forwards the comma-joined payload built by SM910APPPlatform.U3DSDKExtraFuntion unchanged.
    /// </summary>
    public static void sdkExtra(string extraArg)
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            U3DSDKExtraFuntion(extraArg);
        }
    }
}
