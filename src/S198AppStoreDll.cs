/*
 * Declares five prefixed native iOS functions linked through "__Internal" and exposes them through
 * public static wrappers. Each wrapper calls its native function only when not running in the
 * macOS editor, so in the editor every call is skipped without error.
 */
using UnityEngine;

public class S198AppStoreDll
{
    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern void RXXYZ_U3DSDKInit();

    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern void RXXYZ_U3DSDKLogin();

    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern void RXXYZ_U3DSDKLogout();

    /// <summary>
    /// Takes five strings in order: identifier, order id, amount, user id and server id; the caller
    /// formats each one.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern void RXXYZ_U3DSDKPay(string identifier, string orderid, string amount, string uid, string serverId);

    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern void RXXYZ_U3DSDKExtraFuntion(string arg);

    public static void initSDK()
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            S198AppStoreDll.RXXYZ_U3DSDKInit();
        }
    }

    public static void showLoginView()
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            S198AppStoreDll.RXXYZ_U3DSDKLogin();
        }
    }

    public static void logout()
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            S198AppStoreDll.RXXYZ_U3DSDKLogout();
        }
    }

    public static void sdkPay(string identifier, string orderid, string amount, string uid, string serverId)
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            S198AppStoreDll.RXXYZ_U3DSDKPay(identifier, orderid, amount, uid, serverId);
        }
    }

    public static void sdkExtra(string extraArg)
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            S198AppStoreDll.RXXYZ_U3DSDKExtraFuntion(extraArg);
        }
    }
}
