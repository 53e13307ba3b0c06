/*
 * Runs app-level flows: reconnecting the socket and re-entering the game, going back to the login
 * scene, and quitting. Reconnect registers two observers on LoginModel before calling DoRawEnter.
 * Whichever handler fires removes both, so handlers do not pile up across repeated reconnects.
 * RetrunLogin does a platform-specific logout, then tears down the model, update and socket
 * singletons and reloads the Main scene.
 */
using UnityEngine;


public class GameManager
{
    public GameManager()
    {
    }

    private static GameManager mInstance = null;

    public static GameManager GetInstance()
    {
        if (mInstance == null)
        {
            mInstance = new GameManager();
        }
        return mInstance;
    }

    public static void DisposeInstance()
    {
        mInstance = null;
    }

    public void Reconnect()
    {
        SocketManager.GetInstance().Start();

        // Only a logged-in session re-enters the game; otherwise the socket is only restarted.
        if ( Config.IsLogined )
        {
            LoginModel model = ModelManager.GetModel<LoginModel>();
            model.AddObserver( "EnterSucceed" , OnReconnnectSucceed );
            model.AddObserver("EnterFailed", OnReconnectFailed);

            model.DoRawEnter();
            return;
        }
    }

    void OnReconnnectSucceed( object data )
    {
        LoginModel model = ModelManager.GetModel<LoginModel>();
        model.RemoveObserver( "EnterSucceed" , OnReconnnectSucceed );
        model.RemoveObserver("EnterFailed", OnReconnectFailed );

        // After re-entry, open modules holding server state are resynced. DiamondBattle
        // re-requests its info, and TreasureMap shows an alert and calls DoClose on its model.
        if ( ModuleManager.Current != null && ModuleManager.Current.name == "DiamondBattle" )
        {
            DiamondBattleModel diamondBattle = ModelManager.GetModel<DiamondBattleModel>();
            diamondBattle.DoGetDiamondBattleInfoRequest();
        }
		if(ModuleManager.Current != null && ModuleManager.Current.name == "TreasureMap")
		{      
			LabelAlert.Show("網路連線異常，組隊已解散" , null );
			TreasureMapModel treasureMap = ModelManager.GetModel<TreasureMapModel>();
			treasureMap.DoClose();
		}
    }

    void OnReconnectFailed(object data)
    {
        LoginModel model = ModelManager.GetModel<LoginModel>();
        model.RemoveObserver("EnterSucceed", OnReconnnectSucceed);
        model.RemoveObserver("EnterFailed", OnReconnectFailed);
    }

    /// <summary>
    /// 返回登录界面
    /// </summary>
    public void RetrunLogin()
    {
        if(Config.Target == PlatformTarget.IDSAppStore || Config.Target == PlatformTarget.IDSYQCRAppStore || Config.Target == PlatformTarget.IDSYJNAppStore || Config.Target == PlatformTarget.IDSYQCRGJBAppStore || Config.Target == PlatformTarget.IDSYJNOLAppStore)
        {
            // 切换帐号
            PlatformManager.GetInstance().ExtraFunction("1005");
        }
        if (Config.Target == PlatformTarget.Android1198)
        {
            PlatformManager.GetInstance().ExtraFunction("ReturnLogin");
        }
        if (Config.Target == PlatformTarget.SM910APP)
        {
            PlatformManager.GetInstance().Logout();
        }

        // On the login module the platform calls above still run, but the teardown and scene
        // reload are skipped.
        if (ModuleManager.Current != null && ModuleManager.Current.name == "Login")
        {
            return;
        }

        // Caches and singletons are cleared before LoadLevel so the new scene creates fresh
        // models; ModelManager.DisposeInstance also calls Destroy on each model.
        HeroHelper.InvalidateCache();
        ModelManager.DisposeInstance();
        UpdateManager.DisposeInstance();
        SocketManager.DisposeInstance();
        Application.LoadLevel("Main");
    }

    public void Quit()
    {
        Application.Quit();
    }
}
