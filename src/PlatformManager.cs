/*
 * Gives game code one entry point to the platform SDK. A lazily created singleton holds one
 * IPlatform and forwards each call to it, skipping the call when no platform exists. Event results
 * travel back through the handler set with Callback.
 */
using UnityEngine;

// SDK事件类型
public class PlatformEventType
{
    /// <summary>
    /// String keys that platform classes pass to TypeEventHandler; the three platform classes here
    /// raise only login, pay and logout.
    /// </summary>
    public const string SDK_INIT = "Sdk_Init";
    public const string SDK_LOGIN = "Sdk_Login";
    public const string SDK_PAY = "Sdk_Pay";
    public const string SDK_LOGOUT = "Sdk_Logout";
    public const string SDK_EXTRA = "Sdk_Extra";
}

public class PlatformManager
{
    private IPlatform mPlatform;

    /// <summary>
    /// The platform is chosen here at construction; every forwarding method uses this one instance.
    /// </summary>
    public PlatformManager()
    {
        mPlatform = FanAndroidPlatform.Create();
    }

    public static PlatformManager mInstance = null;

    /// <summary>
    /// Creates the manager on the first call and returns the same one afterwards; mInstance is
    /// public, so other code can also replace or clear it.
    /// </summary>
    public static PlatformManager GetInstance()
    {
        if (mInstance == null)
        {
            mInstance = new PlatformManager();
        }
        return mInstance;
    }

    public void Initialize()
    {
        if (mPlatform != null)
        {
            mPlatform.U3DSDKInit();
        }
    }

    public void Login(string loginType = "")
    {
        if (mPlatform != null)
        {
            mPlatform.U3DSDKLogin(loginType);
        }
    }
    public void Logout()
    {
        if (mPlatform != null)
        {
            mPlatform.U3DSDKLogout();
        }
    }

    public void Center(string type = "")
    {
        if (mPlatform != null)
        {
            mPlatform.U3DSDKCenter(type);
        }
    }

    public void ToolBar(string type = "")
    {
        if (mPlatform != null)
        {
            mPlatform.U3DSDKToolBar(type);
        }
    }

    public void Pay( double paramPrice, int paramServerCode, int roleId, string parameter="")
    {
        if (mPlatform != null)
        {
            mPlatform.U3DSDKPay( paramPrice, paramServerCode, roleId,parameter);
        }
    }

    public void ExtraFunction( string arg = "")
    {
        if (mPlatform != null)
        {
            mPlatform.U3DSDKExtraFuntion(arg);
        }
    }

    public void Tracking( int type = 0)
    {
        if (mPlatform != null)
        {
            mPlatform.U3DTracking(type);
        }
    }


    public void AppUpdate(int updateType, string versionId, string updateUrl, int isUpdate,string downloadUrl)
    {
        if (mPlatform != null)
        {
            mPlatform.U3DAppUpdate(updateType, versionId, updateUrl, isUpdate, downloadUrl);
        }
    }

    /// <summary>
    /// 事件回调
    /// </summary>
    public TypeEventHandler Callback
    {
        // Write-only; passes the value straight to the platform's Handler, so it should be set
        // before login results can arrive.
        set
        {
            if (null != mPlatform)
            {
                mPlatform.Handler = value;
            }
        }
    }
}
