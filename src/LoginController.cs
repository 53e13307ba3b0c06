/*
 * Runs the login screen: it loads the background, logo and a local config file from streaming
 * assets, restores the saved account and two recent channels from PlayerPrefs, then downloads the
 * channel list with a timeout and retry loop. Button handlers choose a login route from
 * Config.Target, and many routes first show a protocol popup the first time an account logs in.
 * The controller and LoginModel talk through named observer events: InitEvent registers the
 * handlers that react to login, enter and channel results, and OnDestroy must remove the same set.
 * After a successful enter, the chosen channel and config versions are saved and the Load module
 * is shown.
 */
using UnityEngine;

public class LoginController : Controller
{
    GameObject mAccountWindow;
    GameObject mChannelWindow;

    UILabel mAccountLabel;
    UILabel mChannelLabel;
    UISprite mChannelFlag;
    UILabel mVersionLabel;
    UIButton mEnterGame;
    UIButton mFastEnterButton;

    /// <summary>
    /// Tip label shown above the version label; OnSetChannel hides it and OnGetGameVersion fills it
    /// and decides whether it shows.
    /// </summary>
    private UILabel mLblTips;
    /// <summary>
    /// Counts LoadChannel attempts, including retries started after an error and reloads started by
    /// the timeout.
    /// </summary>
    int mRecount = 0;

    /// <summary>
    /// The channel-list download in progress; LoadTimeout reads it to tell whether a download is
    /// still active, and clears it.
    /// </summary>
    WWW mLoader;
    LoginModel mModel;
    /// <summary>
    /// Delay passed to UpdateManager.AddTimerHandler before LoadTimeout fires if the channel list
    /// has not arrived.
    /// </summary>
    private float mDelayCallTime = 20;

    /// <summary>
    /// Order matters here: the model must be fetched before InitEvent and SetDefault use it,
    /// InitView must bind the labels that SetDefault writes, and observers are registered before
    /// SetDefault so that any events raised by its model calls reach this controller.
    /// </summary>
    protected override void Start()
    {
        StartCoroutine(LoadBackground());
        StartCoroutine(LoadLogo());

        mModel = ModelManager.GetModel<LoginModel>();

        InitView();
        InitEvent();
        SetDefault();

        // The channel list download is started only at the end of LoadChannelID, so the local
        // config is always parsed before any channel is loaded.
        StartCoroutine(LoadChannelID());
    }

    protected override void OnDestroy()
    {
        // Removes exactly the observers added in InitEvent; a handler added there but left out
        // here would stay registered on the model after this object is destroyed.
        if (mModel != null)
        {
            mModel.RemoveObserver("LoginSucceed", OnLoginSucceed);
            mModel.RemoveObserver("LoginFailed", OnLoginFailed);
            mModel.RemoveObserver("EnterSucceed", OnEnterSucceed);
            mModel.RemoveObserver("EnterFailed", OnEnterFailed);
            mModel.RemoveObserver("CreateCharacter", OnCreateCharacter);
            mModel.RemoveObserver("SetChannel", OnSetChannel);
            mModel.RemoveObserver("ResetLogin", OnResetLogin);
            mModel.RemoveObserver("UpdateUsernameAfterRegisterSucceed", OnUpdateUsernameAfterRegisterSucceed);
            mModel.RemoveObserver("OnDoEnterGame", OnDoEnterGame);

            mModel.RemoveObserver("GetGameVersion", OnGetGameVersion);
        }

        base.OnDestroy();
    }

    /// <summary>
    /// Paths are relative to this object's transform, so they have to match the prefab's hierarchy.
    /// </summary>
    void InitView()
    {
        mAccountLabel = UnityHelper.GetLabel(transform, "Bottom/AccountButton/Label");
        mChannelLabel = UnityHelper.GetLabel(transform, "Bottom/ChannelButton/Label");
        mChannelFlag = UnityHelper.GetSprite(transform, "Bottom/ChannelButton/Sprite");
        mVersionLabel = UnityHelper.GetLabel(transform, "Bottom/Version");
        mEnterGame = 	UnityHelper.Get<UIButton>(transform, "Bottom/EnterButton");

        mLblTips = UnityHelper.GetLabel(transform, "Bottom/Tips");
    }

    /// <summary>
    /// Runs as a coroutine; the texture is assigned only after the WWW request has finished.
    /// </summary>
    System.Collections.IEnumerator LoadBackground()
    {
        string streamingPath = Application.streamingAssetsPath;
        if (streamingPath.IndexOf("file://") == -1)
        {
            streamingPath = "file://" + streamingPath;
        }

        string path = streamingPath + "/Image/login.jpg";
        WWW www = new WWW(path);
        yield return www;
        UnityHelper.Get<UITexture>(transform, "Background").mainTexture = www.texture;
    }

    System.Collections.IEnumerator LoadLogo()
    {
        string streamingPath = Application.streamingAssetsPath;
        if (streamingPath.IndexOf("file://") == -1)
        {
            streamingPath = "file://" + streamingPath;
        }

        string path = streamingPath + "/Image/logo.png";
        WWW www = new WWW(path);
        yield return www;
        UnityHelper.Get<UITexture>(transform, "Logo").mainTexture = www.texture;
    }

    /// <summary>
    /// Wires model events to handlers and buttons to click callbacks, then shows or hides buttons
    /// according to Config.Target.
    /// </summary>
    void InitEvent()
    {
        mModel.AddObserver("LoginSucceed", OnLoginSucceed);
        mModel.AddObserver("LoginFailed", OnLoginFailed);
        mModel.AddObserver("EnterSucceed", OnEnterSucceed);
        mModel.AddObserver("EnterFailed", OnEnterFailed);
        mModel.AddObserver("CreateCharacter", OnCreateCharacter);
        mModel.AddObserver("SetChannel", OnSetChannel);
        mModel.AddObserver("ResetLogin", OnResetLogin);
        mModel.AddObserver("UpdateUsernameAfterRegisterSucceed", OnUpdateUsernameAfterRegisterSucceed);
        mModel.AddObserver("OnDoEnterGame",OnDoEnterGame);
        mModel.AddObserver("GetGameVersion", OnGetGameVersion);

        UIButton accountButton = UnityHelper.Get<UIButton>(transform, "Bottom/AccountButton");
        UIButton channelButton = UnityHelper.Get<UIButton>(transform, "Bottom/ChannelButton");
        UIButton qqButton = UnityHelper.Get<UIButton>(transform, "Bottom/QQButton");
        UIButton wxButton = UnityHelper.Get<UIButton>(transform, "Bottom/WXButton");
		mFastEnterButton = UnityHelper.GetButton(transform, "Bottom/FastEnterButton");
		
		EventDelegate.Add(mEnterGame.onClick, OnEnterGame);
        EventDelegate.Add(accountButton.onClick, OnShowAccount);
        EventDelegate.Add(channelButton.onClick, OnShowChannel);
        EventDelegate.Add(qqButton.onClick, OnQQEnter);
        EventDelegate.Add(wxButton.onClick, OnWXEnter);
		EventDelegate.Add(mFastEnterButton.onClick, OnFastEnterButton);

        // The account button is shown only for the targets listed here; OnEnterGame checks the
        // same list before opening the account window.
        accountButton.gameObject.SetActive(
            Config.Target == PlatformTarget.MoMo ||
            Config.Target == PlatformTarget.AppStore ||
            Config.Target == PlatformTarget.HappyKnight ||
            Config.Target == PlatformTarget.F3 ||
            Config.Target == PlatformTarget.NorveTroTencent ||
            Config.Target == PlatformTarget.BelbeDorHappyKnight ||
            Config.Target == PlatformTarget.CaltaViaHappyKnight ||
            Config.Target == PlatformTarget.F3HappyKnight ||
            Config.Target == PlatformTarget.AppStore1198 ||
            Config.Target == PlatformTarget.IDSAppStore ||
            Config.Target == PlatformTarget.VallevexAppStore
            );

        // For the two targets excluded here, the enter button is hidden and the QQ and WeChat
        // buttons are shown; every other target gets only the enter button.
        bool normalType = Config.Target != PlatformTarget.Tencent &&
            Config.Target != PlatformTarget.BelbeDorTencent;

        mEnterGame.gameObject.SetActive(normalType);
        qqButton.gameObject.SetActive(!normalType);
        wxButton.gameObject.SetActive(!normalType);
    }

    /// <summary>
    /// Restores the saved account, the last two channels and the config versions from PlayerPrefs,
    /// hands them to the model, and sets the account label and the enter buttons.
    /// </summary>
    void SetDefault()
    {
        if (Config.Target == PlatformTarget.VallevexAppStore)
        {
            // Writes the default of 1 back, so later GetInt("isGuest") calls that pass no default
            // also read 1 on a first run.
            int Guest = PlayerPrefs.GetInt("isGuest", 1);
            if (Guest == 1)
                PlayerPrefs.SetInt("isGuest", 1);
        }

        AccountValue account = new AccountValue();
        account.username = PlayerPrefs.GetString("username");
        account.password = PlayerPrefs.GetString("password");

        ChannelValue channel1 = new ChannelValue();
        // Channel names are saved with EscapeURL in OnEnterSucceed, so they are unescaped here to
        // get the original text back.
        channel1.name = WWW.UnEscapeURL(PlayerPrefs.GetString("channelName"));
        channel1.host = PlayerPrefs.GetString("channelHost");
        channel1.port = PlayerPrefs.GetInt("channelPort");
        channel1.flag = PlayerPrefs.GetInt("channelFlag");
        // Only the first slot is marked selected; the second slot is just the earlier channel kept
        // for display.
        channel1.isSelected = true;

        ChannelValue channel2 = new ChannelValue();
        channel2.name = WWW.UnEscapeURL(PlayerPrefs.GetString("channelName2"));
        channel2.host = PlayerPrefs.GetString("channelHost2");
        channel2.port = PlayerPrefs.GetInt("channelPort2");
        channel2.flag = PlayerPrefs.GetInt("channelFlag2");

        Config.XmlPath = PlayerPrefs.GetString("xmlpath");
        Config.XmlVersion = PlayerPrefs.GetInt("xmlversion");
        Config.ScriptVersion = PlayerPrefs.GetInt("scriptversion");


        mModel.LastChannel1 = channel1;
        mModel.LastChannel2 = channel2;
        mModel.SetAccount(account);
        // The saved first channel becomes the current channel; LoadChannel falls back to it if the
        // channel list cannot be downloaded.
        mModel.SetChannel(channel1, false);

        if (Config.Target == PlatformTarget.VallevexAppStore)
        {
            // With no saved username, a visitor account is requested from the model.
            if (account.username == string.Empty)
            {
                mModel.GetVisitorAccount();
            }
            if(PlayerPrefs.GetInt("isGuest")==1){
                mAccountLabel.text = "遊客賬號";
            }
            else
            {
                mAccountLabel.text = PlayerPrefs.GetString("username", "遊客賬號");
            }

            // The guest text decides the buttons: a guest sees only the fast-enter button, and a
            // named account sees only the normal enter button.
            if (mAccountLabel.text == "遊客賬號")
            {
				mFastEnterButton.gameObject.SetActive(true);
                mEnterGame.gameObject.SetActive(false);
            }
            else
            {
				mFastEnterButton.gameObject.SetActive(false);
				mEnterGame.gameObject.SetActive(true);
            }
        }
        else
        {
            // When no username is saved, the label shows this placeholder; OnEnterGame compares
            // the label against it to decide whether to open the account window instead of logging
            // in.
            mAccountLabel.text = PlayerPrefs.GetString("username", "點選登入");
        }
    }
	
    /// <summary>
    /// Shows the connecting alert, parses the local config, shows Config.Version, starts the
    /// timeout timer and then the channel list download.
    /// </summary>
    System.Collections.IEnumerator LoadChannelID()
    {
        ConnectAlert.Show(false);

        string streamingPath = Application.streamingAssetsPath;
        if (streamingPath.IndexOf("file://") == -1)
        {
            streamingPath = "file://" + streamingPath;
        }

        string path = streamingPath + "/Channel/Config.xml";
        WWW www = new WWW(path);
        yield return www;

        mModel.ParseConfigXml(www.text);

        // The request is disposed once its text has been handed to the model.
        www.Dispose();
        www = null;

        mVersionLabel.text = Config.Version;

        // LoadChannel removes this timer only when the download succeeds; otherwise LoadTimeout
        // fires and starts the load again.
        UpdateManager.GetInstance().AddTimerHandler(LoadTimeout, mDelayCallTime);

        StartCoroutine(LoadChannel());
    }

    /// <summary>
    /// Downloads the channel list from the backup channel path, parses it, and starts the login
    /// music when the download succeeds.
    /// </summary>
    System.Collections.IEnumerator LoadChannel()
    {
        mRecount++;

        string path = AssetURI.GetBackupChannelPath("Channel");
        Logger.Log("Load Channel XML:" + path);

        mLoader = new WWW(path);

        yield return mLoader;

        if (mLoader.error == null)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(LoadTimeout);
            mModel.ParseChannelXml(mLoader.text);
			// The music track depends on config: when IsShowVip is false and TextureType is above
			// 0 it uses a suffix, so TextureType 2 plays "loadin_bg_2"; otherwise it plays
			// "loadin_bg".
			AudioManager.GetInstance().PlayMusic(!Config.IsShowVip && Config.TextureType > 0 ? "loadin_bg_" + Config.TextureType.ToString() : "loadin_bg", true);
        }
        else
        {
            Logger.Log("Error:" + mLoader.error);

            // With no usable current channel the load retries after 0.3 seconds; if a channel was
            // restored from PlayerPrefs, that channel is set again instead.
            if (mModel.ChannelValue.host == string.Empty)
            {
                yield return new WaitForSeconds(0.3f);
                mLoader.Dispose();
                StartCoroutine(LoadChannel());
                // Ends this coroutine so the dispose and hide below do not run on the retry path.
                yield break;
            }
            else
            {
                mModel.SetChannel(mModel.ChannelValue, true);
            }
        }

        mLoader.Dispose();

        // The connecting alert is hidden only after a download succeeds or after falling back to
        // the saved channel.
        ConnectAlert.Hide();
    }
    // 读取XML超时
    private void LoadTimeout()
    {
        // If a download is still pending, it is disposed and cleared before a new one starts; in
        // either case a new LoadChannel is started.
        if (mLoader != null)
        {
            ConnectAlert.Hide();

            mLoader.Dispose();
            mLoader = null;
        }

        ReloadChannel(1u);
    }

    /// <summary>
    /// The detail argument is not read; the method only shows the connecting alert and restarts the
    /// channel download.
    /// </summary>
    private void ReloadChannel(uint detail)
    {
        ConnectAlert.Show(false);

        StartCoroutine(LoadChannel());
    }

    private void QuitApplication(uint detail)
    {
        Application.Quit();
    }

    /// <summary>
    /// Opens the protocol popup and waits one time for the model's ContinueGame event, which is
    /// handled by OnContinueGame.
    /// </summary>
    void ShowProtocol()
    {
        GameObject accountEnterWindow = Load("ProtocolWindow");
        GameObject protocolWindow = Instantiate(accountEnterWindow) as GameObject;
        PopupManager.AddPopup(protocolWindow, true, true, transform);
        mModel.AddOnceObserver("ContinueGame", OnContinueGame);
    }

    /// <summary>
    /// The account window is created once and reused; later calls only reactivate it.
    /// </summary>
    void OnShowAccount()
    {
        if (mAccountWindow == null)
        {
            GameObject accountWindow = Load("AccountWindow");
            mAccountWindow = Instantiate(accountWindow) as GameObject;
            PopupManager.AddPopup(mAccountWindow, true, true, transform);
        }

        mAccountWindow.SetActive(true);
    }

    void OnShowChannel()
    {
        if (mChannelWindow == null)
        {
            GameObject channelWindow = Load("ChannelWindow");
            mChannelWindow = Instantiate(channelWindow) as GameObject;
            PopupManager.AddPopup(mChannelWindow, true, true, transform);
        }

        mChannelWindow.SetActive(true);
    }

    /// <summary>
    /// Chooses the login route for Config.Target. For many routes an integer PlayerPrefs value
    /// keyed by the account label text acts as a first-login flag: while it reads 0, the protocol
    /// popup is shown, and OnContinueGame sets it to 1.
    /// </summary>
    void OnEnterGame()
    {
    if (Config.Target == PlatformTarget.MoMo ||
              Config.Target == PlatformTarget.AppStore ||
              Config.Target == PlatformTarget.HappyKnight ||
              Config.Target == PlatformTarget.F3 ||
              Config.Target == PlatformTarget.NorveTroTencent ||
              Config.Target == PlatformTarget.BelbeDorHappyKnight ||
              Config.Target == PlatformTarget.CaltaViaHappyKnight ||
              Config.Target == PlatformTarget.F3HappyKnight ||
              Config.Target == PlatformTarget.AppStore1198 ||
              Config.Target == PlatformTarget.IDSAppStore ||
              Config.Target == PlatformTarget.VallevexAppStore
              )
        {
            // The label still holds the default placeholder from SetDefault, meaning no account
            // has been chosen yet, so the account window opens instead.
            if (mAccountLabel.text == "點選登入")
            {
                OnShowAccount();
                return;
            }
        }
        
            // This target also checks binding: when the channel's bind is 1 and the
            // "<account>!bind" value is 101 (100 when unset), the account window opens in bind
            // mode rather than logging in.
            if (Config.Target == PlatformTarget.IDSAppStore) {
                int islogin = PlayerPrefs.GetInt(mAccountLabel.text);
                if (islogin == 0) {
                    ShowProtocol();

                }
                else
                if (mModel.ChannelValue != null && mModel.ChannelValue.bind == 1 && PlayerPrefs.GetInt(mAccountLabel.text + "!bind", 100) == 101) {
                    mModel.isBindAccound = true;

                    if (mAccountWindow == null) {
                        GameObject accountWindow = Load("AccountWindow");
                        mAccountWindow = Instantiate(accountWindow) as GameObject;
                        PopupManager.AddPopup(mAccountWindow, true, true, transform);
                    }
                    else {
                        // The bind view is opened only on a reused window; a newly created window
                        // is just added as a popup.
                        AccountController al = mAccountWindow.GetComponent<AccountController> ();
                        mAccountWindow.SetActive(true);

                        if(al != null)
                            al.OnBind();
                    }
                }
                else
                    mModel.DoPlatformLogin(string.Empty);

                return;
            }
            else
            if(Config.Target == PlatformTarget.AppStore1198 && mModel.ChannelValue.bind == 1)
            {
                // Shows a three-button alert. Choosing 1 opens the store page, and any other
                // choice goes on with the protocol check or the DoAppStore1198Login call.
                Alert.Show ("如果您是老玩家，要找回原遊戲角色，請前往更新？(更新完畢,登入遊戲根據提示進行操作即可恢復角色)","提示",3, null,
                    (uint detail) =>
                        {
                            if (detail == 1)
                            {
                                Application.OpenURL("https://itunes.apple.com/cn/app/one%E6%8B%B3%E8%B6%85%E4%BA%BA-%E4%BA%8C%E6%AC%A1%E5%85%83rpg%E8%A7%92%E8%89%B2%E6%89%AE%E6%BC%94%E5%8D%87%E7%BA%A7%E6%A8%A1%E6%8B%9F%E7%BB%8F%E8%90%A5%E5%85%BB%E6%88%90%E7%AD%96%E7%95%A5%E5%8D%A1%E7%89%8C%E6%B8%B8%E6%88%8F/id1101134779?l=zh&ls=1&mt=8");
                            }
                            else
                            {
                                int islogin = PlayerPrefs.GetInt(mAccountLabel.text);
                                if (islogin == 0)
                                {
                                    ShowProtocol();
                                }
                                else
                                {
                                    // The enter button is disabled while the login is in progress;
                                    // the LoginFailed, EnterFailed and ResetLogin handlers enable
                                    // it again.
                                    mEnterGame.isEnabled = false;
                                    mModel.DoAppStore1198Login(mModel.LoginAccount);
                                }
                                return;
                            }
                            return;
                        }
                    );
                return;    
            }
        if (Config.Target == PlatformTarget.MoMo ||
               Config.Target == PlatformTarget.AppStore ||
               Config.Target == PlatformTarget.HappyKnight ||
               Config.Target == PlatformTarget.F3 ||
               Config.Target == PlatformTarget.NorveTroTencent ||
               Config.Target == PlatformTarget.BelbeDorHappyKnight ||
               Config.Target == PlatformTarget.CaltaViaHappyKnight ||
               Config.Target == PlatformTarget.F3HappyKnight ||
               Config.Target == PlatformTarget.AppStore1198 ||
               Config.Target == PlatformTarget.IDSAppStore ||
               Config.Target == PlatformTarget.VallevexAppStore
               )
        {
		    // For these targets the enter button is disabled before the login call below, so it
		    // cannot be clicked twice.
		    mEnterGame.isEnabled = false;
        }

        if (Config.Target == PlatformTarget.MoMo)
        {
            mModel.DoEnter();
        }
        else if(
        Config.Target == PlatformTarget.HappyKnight||
        Config.Target == PlatformTarget.NorveTroTencent ||
		Config.Target == PlatformTarget.BelbeDorHappyKnight
		|| Config.Target == PlatformTarget.CaltaViaHappyKnight 
		|| Config.Target == PlatformTarget.F3HappyKnight
        )
		{
            mModel.DoPlatformLogin(string.Empty);
		}
		else if(Config.Target == PlatformTarget.VallevexAppStore)
		{

            // Clears the model's static fast-login flag, so this login is handled as a normal one.
            LoginModel.isFastLogin = false;

            int islogin = PlayerPrefs.GetInt(mAccountLabel.text);
            if (islogin == 0) {
                ShowProtocol();

            }
            else {
                mModel.DoPlatformLogin(string.Empty);
            }
		}
        else if(Config.Target == PlatformTarget.AppStore||
            Config.Target == PlatformTarget.IDSAppStore ||
            Config.Target == PlatformTarget.IDSYQCRAppStore ||
            Config.Target == PlatformTarget.IDSYJNAppStore ||
            Config.Target == PlatformTarget.IDSYQCRGJBAppStore ||
            Config.Target == PlatformTarget.IDSYJNOLAppStore
            )
        {
            int islogin = PlayerPrefs.GetInt(mAccountLabel.text);
            if (islogin == 0)
            {
                ShowProtocol();

            }
            else
            {
                mModel.DoPlatformLogin(string.Empty);
            }
        }
        else if(Config.Target == PlatformTarget.AppStore1198)
        {
            int islogin = PlayerPrefs.GetInt(mAccountLabel.text);
            if (islogin == 0)
            {
                ShowProtocol();

            }
            else
            {
                mModel.DoAppStore1198Login(mModel.LoginAccount);
            }
        }
        else  if (Config.Target != PlatformTarget.AppStore)
		{	
			mModel.DoPlatformLogin(string.Empty);
		}	
    }
	
	/// <summary>
	/// Opens the same account window that OnShowAccount uses; on the guest setup it stands in for
	/// the enter button.
	/// </summary>
	void OnFastEnterButton()
	{
		if (mAccountWindow == null)
        {
            GameObject accountWindow = Load("AccountWindow");
            mAccountWindow = Instantiate(accountWindow) as GameObject;
            PopupManager.AddPopup(mAccountWindow, true, true, transform);
        }
        mAccountWindow.SetActive(true);
	}

    /// <summary>
    /// Called after the protocol is accepted: it marks the account as having accepted it, then
    /// takes the same route OnEnterGame would take for this target.
    /// </summary>
    void OnContinueGame(System.Object data)
    {

        string am = mAccountLabel.text;
        // Marks the account as accepted, so later OnEnterGame calls skip the protocol popup for
        // this account.
        PlayerPrefs.SetInt(am, 1);

        if (Config.Target == PlatformTarget.IDSAppStore)
        {
            if (mModel.ChannelValue != null && mModel.ChannelValue.bind == 1 && PlayerPrefs.GetInt(mAccountLabel.text + "!bind", 100) == 101) {
                mModel.isBindAccound = true;

                if (mAccountWindow == null) {
                    GameObject accountWindow = Load("AccountWindow");
                    mAccountWindow = Instantiate(accountWindow) as GameObject;
                    PopupManager.AddPopup(mAccountWindow, true, true, transform);
                }
                else {
                    AccountController al = mAccountWindow.GetComponent<AccountController> ();
                    mAccountWindow.SetActive(true);

                    if(al != null)
                        al.OnBind();
                }
            }
            else
                mModel.DoPlatformLogin(string.Empty);
        }
        else if (Config.Target == PlatformTarget.AppStore1198)
        {
            mModel.DoAppStore1198Login(mModel.LoginAccount);
        }
        else
        {
            mModel.DoPlatformLogin(string.Empty);
        }
    }

    /// <summary>
    /// Starts a platform login with the QQ provider key; the button is shown only for the targets
    /// excluded by normalType.
    /// </summary>
    void OnQQEnter()
    {
        mModel.DoPlatformLogin("android_qq");
    }

    void OnWXEnter()
    {
        mModel.DoPlatformLogin("android_weixin");
    }

    /// <summary>
    /// The label shows the guest text rather than the returned username whenever the guest flag is
    /// 1 on the guest target.
    /// </summary>
    void OnLoginSucceed(System.Object data)
    {
        AccountValue account = data as AccountValue;
        if (Config.Target == PlatformTarget.VallevexAppStore)
        {
            if (PlayerPrefs.GetInt("isGuest") == 1)
            {
                mAccountLabel.text = "遊客賬號";
            }
            else
            {
                mAccountLabel.text = account.username;
            }
        }
        else
        {
            mAccountLabel.text = account.username;
        }
    }

    void OnLoginFailed(System.Object data)
    {
        mEnterGame.isEnabled = true;

        Alert.Show(data.ToString());
    }

    /// <summary>
    /// Saves the current channel as the first slot. The earlier first slot moves to the second only
    /// when it has a name and differs; for example, last A and now B gives slot1 B and slot2 A,
    /// while re-entering A leaves slot 2 unchanged.
    /// </summary>
    void OnEnterSucceed(System.Object data)
    {
        ChannelValue channelValue = mModel.ChannelValue;
        ChannelValue channelValue0 = mModel.LastChannel1;

        if (channelValue0.name != string.Empty && channelValue0.name != channelValue.name)
        {
            PlayerPrefs.SetString("channelName2", WWW.EscapeURL(channelValue0.name));
            PlayerPrefs.SetString("channelHost2", channelValue0.host);
            PlayerPrefs.SetInt("channelPort2", channelValue0.port);
            PlayerPrefs.SetInt("channelFlag2", channelValue0.flag);
        }

        PlayerPrefs.SetString("channelName", WWW.EscapeURL(channelValue.name));
        PlayerPrefs.SetString("channelHost", channelValue.host);
        PlayerPrefs.SetInt("channelPort", channelValue.port);
        PlayerPrefs.SetInt("channelFlag", channelValue.flag);
        PlayerPrefs.SetString("xmlpath", Config.XmlPath);
        PlayerPrefs.SetInt("xmlversion", Config.XmlVersion);
        PlayerPrefs.SetInt("scriptversion", Config.ScriptVersion);
        // Saves all preferences before leaving the screen, so SetDefault can restore them on the
        // next launch.
        PlayerPrefs.Save();

        ModuleManager.Show("Load");
    }

    void OnEnterFailed(System.Object data)
    {
        mEnterGame.isEnabled = true;

        Alert.Show(data.ToString());
    }

    void OnCreateCharacter(System.Object data)
    {
        ModuleManager.Show("Create");
    }

    /// <summary>
    /// Updates the channel label and flag sprite, shows the PreAnnouncement module, hides the tip,
    /// and asks the chosen host for its game version text.
    /// </summary>
    void OnSetChannel(System.Object data)
    {
        ChannelValue channel = data as ChannelValue;

        mChannelLabel.text = channel.name;
        // The sprite name is built from the flag number; flag 3 gives "flag_3", and
        // MakePixelPerfect resizes the sprite to that image.
        mChannelFlag.spriteName = "flag_" + channel.flag;
        mChannelFlag.MakePixelPerfect();
        mChannelFlag.enabled = true;

		ModuleManager.Show("PreAnnouncement");

        mLblTips.gameObject.SetActive(false);

        string path = "http://" + channel.host + "/api/gameapi/getGameVersion.php";
        mModel.GetGameVersion(path);
    }

    void OnResetLogin(System.Object data)
    {
        mEnterGame.isEnabled = true;
    }

    void OnUpdateUsernameAfterRegisterSucceed(System.Object data)
    {
        AccountValue account = data as AccountValue;
        mAccountLabel.text = account.username;
    }

    /// <summary>
    /// Lets the model start the same enter flow as a click on the enter button.
    /// </summary>
    void OnDoEnterGame(System.Object data)
    {
        OnEnterGame();
    }

    /// <summary>
    /// Shows the server's version text as a tip after stripping "&lt;br&gt;" tags, and hides it
    /// when the text is empty or the literal "Array".
    /// </summary>
    void OnGetGameVersion(System.Object data)
    {
        string html = data.ToString();

        html = html.Replace( "<br>" , string.Empty );

        mLblTips.text = html;

        mLblTips.gameObject.SetActive(html != string.Empty && html != "Array");

        if (mLblTips.gameObject.activeSelf)
        {
            // A visible tip pushes the version label up by the tip's height plus 5; a tip 40 high
            // puts the label at y = -240 + 45 = -195, and without a tip it stays at -240.
            mVersionLabel.gameObject.transform.localPosition = new Vector3(306, -240 + mLblTips.height + 5);
        }
        else
        {
            mVersionLabel.gameObject.transform.localPosition = new Vector3(306, -240 );
        }
    }
}
