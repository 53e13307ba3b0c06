/*
 * Runs the account panel: a guest root with fast entry and a normal root that switches between
 * login, register and bind views. Start fetches the shared LoginModel, subscribes to its
 * LoginSucceed, RegisterSucceed and RegisterFailed notices, and wires the buttons. It also refills
 * the login form from PlayerPrefs and picks the first view from the isGuest flag, an empty
 * username and the model's bind flag. Submissions branch on Config.Target to different LoginModel
 * calls, whose notices persist credentials and close the panel. OnDestroy removes the same three
 * observers that Start added.
 */
using UnityEngine;

public class AccountController : MonoBehaviour
{
	private GameObject mFastGame;
	private GameObject mNormalGame;
	
	private GameObject mLogin;
	private GameObject mRegister;
	private GameObject mBind;
	
	private UIInput mLoginUsername;
	private UIInput mLoginPassword;
	
	private UIInput mRegisterUsername;
	private UIInput mRegisterPassword1;
	private UIInput mRegisterPassword2;
	
	/// <summary>
	/// Shared with other controllers through ModelManager, so every observer added in Start has to
	/// be removed in OnDestroy with the same handler.
	/// </summary>
	private LoginModel mModel;
	
	void Start()
	{
		mModel = ModelManager.GetModel<LoginModel>();
		
		mModel.AddObserver("LoginSucceed", OnLoginSucceed);
		mModel.AddObserver("RegisterSucceed", OnRegisterSucceed);		
		mModel.AddObserver("RegisterFailed", OnRegisterFailed);		
		
		mFastGame = UnityHelper.GetObject(transform,"FastGame");
		
		mNormalGame = UnityHelper.GetObject(transform,"NormalGame");
		
		mLogin = UnityHelper.GetObject(mNormalGame, "Login");
		mRegister = UnityHelper.GetObject(mNormalGame, "Register");
		
		mLoginUsername = UnityHelper.Get<UIInput>(mLogin, "Form/Username/Input");
		mLoginPassword = UnityHelper.Get<UIInput>(mLogin, "Form/Password/Input");
		
		mRegisterUsername = UnityHelper.Get<UIInput>(mRegister, "Form/Username/Input");
		// The placeholder text is set on all three register inputs; the login inputs keep whatever
		// the scene gives them.
		mRegisterUsername.defaultText = "輸入小寫字母和數字";
		
		mRegisterPassword1 = UnityHelper.Get<UIInput>(mRegister, "Form/Password1/Input");
		mRegisterPassword1.defaultText = "輸入小寫字母和數字";
		
		mRegisterPassword2 = UnityHelper.Get<UIInput>(mRegister, "Form/Password2/Input");
		mRegisterPassword2.defaultText = "輸入小寫字母和數字";
		
		mLoginUsername.value = PlayerPrefs.GetString("username");
		mLoginPassword.value = PlayerPrefs.GetString("password");

		// On this target a guest's saved credentials are blanked, so the empty-username check
		// further down then opens the register view.
		if( Config.Target == PlatformTarget.VallevexAppStore && PlayerPrefs.GetInt ("isGuest") == 1)
		{
						mLoginUsername.value = string.Empty;
						mLoginPassword.value = string.Empty;

		}
		else
		{
						mLoginUsername.value = PlayerPrefs.GetString ("username");
						mLoginPassword.value = PlayerPrefs.GetString ("password");
		}

		//button
		UIButton btnLoginLogin = UnityHelper.GetButton(mLogin,"Login");
		UIButton btnLoginRegister = UnityHelper.GetButton(mLogin,"Register");
		
		UIButton btnRegisterRegister = UnityHelper.GetButton(mRegister,"Register");
		UIButton btnRegisterLogin = UnityHelper.GetButton(mRegister,"Login");
	
		UIButton btnClose = UnityHelper.GetButton(transform,"Close");

		UIButton btnRegister = UnityHelper.GetButton(mFastGame,"Button/Register");
		UIButton btnEnterGame = UnityHelper.GetButton(mFastGame,"Button/FastGame");

		//connect
		EventDelegate.Add(btnLoginLogin.onClick, OnLogin);
		EventDelegate.Add(btnLoginRegister.onClick, OnRegister);

				EventDelegate.Add(btnRegisterRegister.onClick, OnRegisterLogin);
				EventDelegate.Add(btnClose.onClick, OnClose);
		EventDelegate.Add(btnRegister.onClick, OnGoRegister);
		EventDelegate.Add(btnEnterGame.onClick, OnFastEnterGame);
		EventDelegate.Add(btnRegisterLogin.onClick, OnBackToLogin);

		mBind = UnityHelper.GetObject(mNormalGame, "Bind");
		UIButton bind = UnityHelper.GetButton(mBind,"Bind");
		UIButton cancel = UnityHelper.GetButton(mBind,"Cancel");
		EventDelegate.Add(bind.onClick, OnClickConfirmBind);
		EventDelegate.Add(cancel.onClick, OnClickCancelBind);

		// OnClose repeats this isGuest rule, so the panel looks the same each time it is reopened.
		if( PlayerPrefs.GetInt ("isGuest") == 1)
		{
			mFastGame.SetActive(true);
			mNormalGame.SetActive(false);
		}
		else
		{
			mFastGame.SetActive(false);
			mNormalGame.SetActive(true);
		}

		//直接敲进游戏是没有名字的
		if(mLoginUsername.value == string.Empty)
		{
			OnRegister();
		}

		// OnBind clears this flag, so the bind view is shown once per request and not again on a
		// later Start.
		if( mModel.isBindAccound == true )
		{
			this.OnBind();
		}
	}

	void OnClickConfirmBind()
	{
		// The flag is cleared before the platform login, so the bind view is not forced open again
		// afterwards.
		mModel.isBindAccound = false;
		mModel.DoPlatformLogin("sdk");
		ConnectAlert.Show(false);
	}

	void OnClickCancelBind()
	{
		// The key is the login username plus a suffix, so the choice is stored per account before
		// entering the game.
		PlayerPrefs.SetInt(mLoginUsername.value+"!bind", 102);	// 102 : 不绑定 101 : 绑定
		mModel.NotifyAnObserver("OnDoEnterGame", null);
	}

	void OnDestroy()
	{
		mModel.RemoveObserver("LoginSucceed", OnLoginSucceed);
		mModel.RemoveObserver("RegisterSucceed", OnRegisterSucceed);
		mModel.RemoveObserver("RegisterFailed", OnRegisterFailed);
	}
	
	/// <summary>
	/// data must be an AccountValue; any other object makes val null and the read of val.username
	/// throws. On the checked target, the fast-login flag set by OnFastEnterGame or OnLogin becomes
	/// isGuest, which decides the root shown next time.
	/// </summary>
	private void OnLoginSucceed(object data)
	{
		if(Config.Target == PlatformTarget.VallevexAppStore)
		{
			if(LoginModel.isFastLogin)
			{
				PlayerPrefs.SetInt("isGuest",1);
			}
			else
			{
				PlayerPrefs.SetInt("isGuest",0);
			}
		}
		AccountValue val = data as AccountValue;
		PlayerPrefs.SetString("username", val.username);
		PlayerPrefs.SetString("password", val.password);
		OnClose();
	}
	
	private void OnRegisterSucceed(object data)
	{
		LabelAlert.Show(data.ToString());
		// The register inputs are copied into the login form before they are cleared below,
		// because the OnLogin call at the end submits the login form; with the order reversed it
		// would see empty fields and only raise the empty-field alert.
		mLoginUsername.value = mRegisterUsername.value;
		mLoginPassword.value = mRegisterPassword1.value;
		if(Config.Target == PlatformTarget.IDSAppStore)
		{
			PlayerPrefs.SetString("username", mRegisterUsername.value);
			PlayerPrefs.SetString("password", mRegisterPassword1.value);
			PlayerPrefs.SetInt(mLoginUsername.value+"!bind", 101);	// 102 : 不绑定 101 : 绑定
			AccountValue val = new AccountValue();
			val.username = mLoginUsername.value;
			val.password = mLoginPassword.value;
			mModel.SetAccount(val);
			mModel.NotifyAnObserver("UpdateUsernameAfterRegisterSucceed", val);
		}
		mRegisterUsername.value = string.Empty;
		mRegisterPassword1.value = string.Empty;
		mRegisterPassword2.value = string.Empty;
		if(Config.Target == PlatformTarget.AppStore1198)
		{
			PlayerPrefs.SetInt("IsOldPlayer",0);
		}
		OnClose();
		OnLogin();
	}
	
	private void OnRegisterFailed(object data)
	{
		Alert.Show(data.ToString());
	}

	private void OnLogin()
	{
		// The panel is hidden first, so even a failed validation ends with the panel closed behind
		// the alert.
		OnClose();

		AccountValue val = new AccountValue();
		val.username = mLoginUsername.value;
		val.password = mLoginPassword.value;

		// With username "abc" and an empty password, only the alert is shown and no model call is
		// made. The six targets in the next branch set the account and start a platform login. Two
		// targets set the account and ask to enter the game directly. Any other target falls
		// through to DoLogin.
		if (val.username.Length == 0 || val.password.Length == 0) {
			Alert.Show("賬號或密碼不能為空!!");
			return;
		} else if (Config.Target == PlatformTarget.AppStore || Config.Target == PlatformTarget.HappyKnight 
			|| Config.Target == PlatformTarget.NorveTroTencent || Config.Target == PlatformTarget.BelbeDorHappyKnight || Config.Target == PlatformTarget.CaltaViaHappyKnight
			|| Config.Target == PlatformTarget.F3HappyKnight) {
			mModel.SetAccount (val);
			mModel.DoPlatformLogin ();
			return;
		} else if (Config.Target == PlatformTarget.IDSAppStore) {
			mModel.SetAccount (val);
			mModel.NotifyAnObserver ("UpdateUsernameAfterRegisterSucceed", val);
			mModel.NotifyAnObserver ("OnDoEnterGame");
			return;
		}else if (Config.Target == PlatformTarget.AppStore1198) {
			mModel.SetAccount (val);
			mModel.NotifyAnObserver ("UpdateUsernameAfterRegisterSucceed", val);
			mModel.NotifyAnObserver ("OnDoEnterGame");
			return;
		} else if (Config.Target == PlatformTarget.VallevexAppStore) {
			LoginModel.isFastLogin = false;
			mModel.SetAccount (val);
			mModel.DoPlatformLogin ();
			return;
		}

		mModel.DoLogin(val);
	}

	private void OnRegister()
	{
		mLogin.SetActive(false);
		mRegister.SetActive(true);
		mBind.SetActive(false);
	}

	public void OnBind()
	{
		mModel.isBindAccound = false;
		mLogin.SetActive(false);
		mRegister.SetActive(false);
		mBind.SetActive(true);
	}
	
	private void OnRegisterLogin()
	{
		// The emptiness check reads only the first password. An empty second password is still
		// caught by the mismatch check: "a1" against "" fails, and "a1" against "a1" passes.
		if(mRegisterUsername.value.Length == 0 || mRegisterPassword1.value.Length == 0)
		{
			Alert.Show("賬號或密碼不能為空！");
			return;
		}
		
		if(mRegisterPassword1.value != mRegisterPassword2.value)
		{
			Alert.Show("兩次密碼不一致！");
			return;
		}
		
		// Each branch calls a different registration method on the model; the result comes back
		// later through RegisterSucceed or RegisterFailed.
		if(Config.Target == PlatformTarget.AppStore)
		{
			mModel.DoRegister(mRegisterUsername.value, mRegisterPassword1.value);		
		}
		else if(Config.Target == PlatformTarget.IDSAppStore 
		        || Config.Target == PlatformTarget.HappyKnight
		        || Config.Target == PlatformTarget.NorveTroTencent
		        || Config.Target == PlatformTarget.BelbeDorHappyKnight
		        || Config.Target == PlatformTarget.CaltaViaHappyKnight
		        || Config.Target == PlatformTarget.F3HappyKnight)
		{
			mModel.DoGalriniaRegister(mRegisterUsername.value, mRegisterPassword1.value);
		}
		else if(Config.Target == PlatformTarget.AppStore1198)
		{
			mModel.DoAppleStore1198Register(mRegisterUsername.value, mRegisterPassword1.value);
		}
		else if(Config.Target == PlatformTarget.VallevexAppStore)
		{
			LoginModel.isFastLogin = false;
			mModel.DoRegister(mRegisterUsername.value, mRegisterPassword1.value);
		}
		else
		{
			mModel.DoTestRegister(mRegisterUsername.value, mRegisterPassword1.value);
		}
	}
	
	/// <summary>
	/// The sub-views are reset so the next activation opens on the login view.
	/// </summary>
	private void OnClose()
	{
		gameObject.SetActive(false);
		mLogin.SetActive(true);
		mRegister.SetActive(false);
		mBind.SetActive(false);

		if(PlayerPrefs.GetInt ("isGuest") == 1 )
		{
			mFastGame.SetActive(true);
			mNormalGame.SetActive(false);
		}
		else
		{
			mFastGame.SetActive(false);
			mNormalGame.SetActive(true);
		}
	}

	/// <summary>
	/// Reached from the guest root: it switches to the normal root and then shows the register
	/// view.
	/// </summary>
	private void OnGoRegister()
	{
		mFastGame.SetActive(false);
		mNormalGame.SetActive(true);
		OnRegister();
	}

	private void OnFastEnterGame()
	{
		// On other targets this button does nothing. isFastLogin is set before the call, so
		// OnLoginSucceed records the account as a guest.
		if(Config.Target == PlatformTarget.VallevexAppStore)
		{
			LoginModel.isFastLogin = true;
			mModel.DoFastLogin(mModel.LoginAccount);
		}
	}

	/// <summary>
	/// The bind view is left as it is; only login and register are toggled.
	/// </summary>
	private void OnBackToLogin()
	{
		mLogin.SetActive(true);
		mRegister.SetActive(false);
	}
}
