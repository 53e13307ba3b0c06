/*
 * Exposes five statically linked native functions (init, login view, pay, account center and
 * logout) through static wrappers. Each wrapper skips the native call when running in the macOS
 * editor, so these calls do nothing there.
 */
using UnityEngine;
using System.Runtime.InteropServices; //for DLLImport

/// <summary>
/// 百度91
/// </summary>
public class Baidu91Dll
{
    #region 外部DLL方法
    /// <summary>
    /// __Internal binds to functions linked into the app binary itself.
    /// </summary>
    [DllImport("__Internal")]
    private static extern void U3DSDKInit();

    [DllImport("__Internal")]
    private static extern void U3DSDKLogin();

    /// <summary>
    /// Receives the values built by Baidu91Platform.U3DSDKPay: order serial, product id, product
    /// name, int product count and zone id.
    /// </summary>
    [DllImport("__Internal")]
    private static extern void U3DSDKPay(string cooOrderSerial, string productId, string productName, int productCount, string zoneId);

    [DllImport("__Internal")]
    private static extern void U3DSDKCenter();

    [DllImport("__Internal")]
    private static extern void U3DSDKLogout();

    #endregion

    /// <summary>
    /// 初始化
    /// </summary>
    public static void initSDK()
    {
        if (UnityEngine.Application.platform != RuntimePlatform.OSXEditor)
        {
            U3DSDKInit();
        }
    }

    /// <summary>
    /// 调用登录界面
    /// </summary>
    public static void showLoginView()
    {
        if (UnityEngine.Application.platform != RuntimePlatform.OSXEditor)
        {
            U3DSDKLogin();
        }
    }

    /// <summary>
    /// 支付
    /// </summary>
    public static void sdkPay(string cooOrderSerial, string productId, string productName, int productCount, string zoneId)
    {
        if (UnityEngine.Application.platform != RuntimePlatform.OSXEditor)
        {
            U3DSDKPay(cooOrderSerial, productId, productName, productCount, zoneId);
        }
    }

    /// <summary>
    /// 个人中心
    /// </summary>
    public static void showCenterView()
    {
        if (UnityEngine.Application.platform != RuntimePlatform.OSXEditor)
        {
            U3DSDKCenter();
        }
    }

    /// <summary>
    /// 切换账号
    /// </summary>
    public static void logout()
    {
        if (UnityEngine.Application.platform != RuntimePlatform.OSXEditor)
        {
            U3DSDKLogout();
        }
    }
}
