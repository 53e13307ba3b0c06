/*
 * Wraps five native functions that are linked into the app binary ("__Internal") behind static
 * methods. Each method skips the native call when running in the macOS editor, so there every call
 * does nothing.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class HaimaDll
{
    [DllImport("__Internal")]
    private static extern void U3DSDKInit(string appId);
    [DllImport("__Internal")]
    private static extern void U3DSDKLogin();
    [DllImport("__Internal")]
    private static extern void U3DSDKPay(string exorderno, string productName, float price, string gameName);
    [DllImport("__Internal")]
    private static extern void U3DSDKCenter();
    [DllImport("__Internal")]
    private static extern void U3DSDKLogout();

    public static void initSDK(string appId)
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            U3DSDKInit(appId);
        }
    }

    public static void showLoginView()
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            U3DSDKLogin();
        }
    }

    public static void sdkPay(string exorderno, string productName, float price, string gameName)
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            U3DSDKPay(exorderno, productName, price, gameName);
        }
    }
    
    public static void showCenterView()
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            U3DSDKCenter();
        }
    }

    public static void logout()
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            U3DSDKLogout();
        }
    }
}
