/*
 * Builds the settings screen. InitView sizes the background, outline and scroll clip region to
 * Config.RealHeight and decides which rows are visible: exchange, center, binding, report, login
 * and share. It decides from the build target, a user flag, the channel and the debug setting, and
 * relabels some rows for certain targets; notice is always hidden. InitEvent restores the music
 * and sound toggles from PlayerPrefs and wires every row button. The handlers either open another
 * module or popup or pass the action to PlatformManager.
 */
using UnityEngine;
using System;

public class SettingController : Controller
{
    /// <summary>
    /// These flags let each toggle's first onChange call pass without writing PlayerPrefs or
    /// touching AudioManager; only later changes are saved and applied.
    /// </summary>
    private bool mFirstMusic = true;
    private bool mFirstSound = true;
    protected override void Start()
    {
        InitView();
        InitEvent();
    }

    void InitView()
    {
        UISprite bg = UnityHelper.GetSprite(transform, "Background");
        UIPanel panel = UnityHelper.Get<UIPanel>(transform, "ScrollView");
        UIWidget outline = UnityHelper.Get<UIWidget>(transform, "Outline");
        GameObject grid = UnityHelper.GetObject(panel, "Grid");


        // Heights follow the screen height: with RealHeight 960 the background is 798 and the
        // outline 750.
        bg.height = (int)Config.RealHeight - 162;
        outline.height = (int)Config.RealHeight - 210;
        
        // baseClipRegion holds centre x, centre y, width and height; the height is set to
        // RealHeight - 210 and the centre to minus half of it, so the top edge stays at the panel
        // origin. With 960 that gives w 750 and y -375, spanning 0 to -750.
        Vector4 clipRegion = panel.baseClipRegion;
        clipRegion.w = Config.RealHeight - 210;
        clipRegion.y = -clipRegion.w / 2;
        panel.baseClipRegion = clipRegion;

        // The center row is shown only for the targets listed here.
        Boolean showCenter = (Config.Target == PlatformTarget.PP
                || Config.Target == PlatformTarget.ITools
                || Config.Target == PlatformTarget.XY
				|| Config.Target == PlatformTarget.I4
                || Config.Target == PlatformTarget.Baidu91
                || Config.Target == PlatformTarget.BelraVelDownjoy
                || Config.Target == PlatformTarget.DownjoyIos
                || Config.Target == PlatformTarget.Haima
                || Config.Target == PlatformTarget.Tongbu
                || Config.Target == PlatformTarget.IApple
                || Config.Target == PlatformTarget.IDSYQCRAppStore
                || Config.Target == PlatformTarget.IDSYJNAppStore
                || Config.Target == PlatformTarget.IDSYQCRGJBAppStore
                || Config.Target == PlatformTarget.IDSYJNOLAppStore
				|| Config.Target == PlatformTarget.VallevexTtyIos
                || Config.Target == PlatformTarget.FanAndroid
        );

        // Inverted test: the login row is shown for every target except the ones listed.
        Boolean showLogin = (Config.Target != PlatformTarget.PP
            && Config.Target != PlatformTarget.Haima
            && Config.Target != PlatformTarget.BelraVelMi
            && Config.Target != PlatformTarget.UC
            && Config.Target != PlatformTarget.BelraVelBaidu
            && Config.Target != PlatformTarget.BelraVelOppo
            && Config.Target != PlatformTarget.BelraVelLenovo
            && Config.Target != PlatformTarget.BelraVelPPS
            && Config.Target != PlatformTarget.BelraVelAnzhi
            && Config.Target != PlatformTarget.BelraVelHuawei
            && Config.Target != PlatformTarget.IDSYQCRAppStore
            && Config.Target != PlatformTarget.IDSYJNAppStore
            && Config.Target != PlatformTarget.IDSYQCRGJBAppStore
            && Config.Target != PlatformTarget.IDSYJNOLAppStore
            && Config.Target != PlatformTarget.CGame
            && Config.Target != PlatformTarget.DorvoZoAppStore
            );

		// The binding row is shown only for these three targets.
		Boolean showBinding = (Config.Target == PlatformTarget.BelraVel
			|| Config.Target == PlatformTarget.XY
			|| Config.Target == PlatformTarget.VallevexAppStore
			);

		// The exchange row ignores the target and depends only on the user's ext_icon flag at
		// index 12.
		Boolean showExchange = GlobalModel.GetUser().ext_icon[12] == 1;

        // All three conditions must hold. Because && short-circuits, Config.Channel is parsed only
        // when the target and Config.Share pass, and it must then be numeric for int.Parse to
        // succeed.
        Boolean showShare = (Config.Target == PlatformTarget.IDSAppStore
            || Config.Target == PlatformTarget.IDSYJNAppStore
            || Config.Target == PlatformTarget.IDSYQCRAppStore
            || Config.Target == PlatformTarget.IDSYQCRGJBAppStore
            || Config.Target == PlatformTarget.IDSYJNOLAppStore
            || Config.Target == PlatformTarget.Develop
            || Config.Target == PlatformTarget.QuickIos)
			&& Config.Share
            && int.Parse(Config.Channel) != 40;

        GameObject exchange = UnityHelper.GetObject(grid, "Exchange");
        GameObject center = UnityHelper.GetObject(grid, "Center");
        GameObject binding = UnityHelper.GetObject(grid, "Binding");
        GameObject report = UnityHelper.GetObject(grid, "Report");
        GameObject login = UnityHelper.GetObject(grid, "Login");
        GameObject share = UnityHelper.GetObject(grid, "Share");
        GameObject notice = UnityHelper.GetObject(grid, "Notice");

        exchange.SetActive(showExchange);
        center.SetActive(showCenter);
        binding.SetActive(showBinding);
        // The report row appears only in debug builds.
        report.SetActive(Config.IsDebugVersion);
        login.SetActive(showLogin);
        share.SetActive(showShare);
        notice.SetActive(false);

        // The BelraVel target repurposes the Center row as account binding, and XY relabels Binding
        // for guest upgrade.
        if (Config.Target == PlatformTarget.BelraVel)
        {
            UILabel label = UnityHelper.GetLabel(grid, "Center/Label");
            label.text = "绑定账号";
        }
        else if (Config.Target == PlatformTarget.XY)
        {
            UILabel label = UnityHelper.GetLabel(grid, "Binding/Label");
            label.text = "游客转正";
        }

		// For this target both the row label and its button label follow the isGuest preference,
		// the same flag OnBinding uses to choose the form.
		if (Config.Target == PlatformTarget.VallevexAppStore)
		{
			UILabel label = UnityHelper.GetLabel(grid, "Binding/Label");
			UILabel btnLabel = UnityHelper.GetLabel(binding, "Button/Label");

			if (PlayerPrefs.GetInt("isGuest") == 1)
			{
				label.text = "绑定账号";
				btnLabel.text = "绑定";
			}
			else
			{
				label.text = "修改密码";
				btnLabel.text = "修改";
			}
		}
    }

    void InitEvent()
    {
		// The grid is found again by path here, because InitView's lookups are local to it.
		GameObject grid = UnityHelper.GetObject(transform, "ScrollView/Grid");
        UIToggle musicToggle = UnityHelper.Get<UIToggle>(grid, "Music/Toggle");
        UIToggle soundToggle = UnityHelper.Get<UIToggle>(grid, "Sound/Toggle");

        UIButton noticeBtn = UnityHelper.GetButton(grid, "Notice/Button");
        UIButton exchangeBtn = UnityHelper.GetButton(grid, "Exchange/Button");
        UIButton loginBtn = UnityHelper.GetButton(grid, "Login/Button");
        UIButton centerBtn = UnityHelper.GetButton(grid, "Center/Button");
        UIButton reportBtn = UnityHelper.GetButton(grid, "Report/Button");
        UIButton bindingBtn = UnityHelper.GetButton(grid, "Binding/Button");
        UIButton thanksBtn = UnityHelper.GetButton(grid, "Thanks/Button");
        UIButton shareBtn = UnityHelper.GetButton(grid, "Share/Button");

        // The default of 1 means music and sound count as on when no preference has been saved
        // yet.
        musicToggle.value = PlayerPrefs.GetInt("Music", 1) == 1;
        soundToggle.value = PlayerPrefs.GetInt("Sound", 1) == 1;

        // Handlers are attached after the initial values are set.
        EventDelegate.Add(musicToggle.onChange, OnChangeMusic);
        EventDelegate.Add(soundToggle.onChange, OnChangeSound);

        EventDelegate.Add(noticeBtn.onClick, OnNotice);
        EventDelegate.Add(exchangeBtn.onClick, OnExchange);
        EventDelegate.Add(loginBtn.onClick, OnLogin);
        EventDelegate.Add(centerBtn.onClick, OnCenter);
        EventDelegate.Add(reportBtn.onClick, OnReport);
        EventDelegate.Add(bindingBtn.onClick, OnBinding);
        EventDelegate.Add(thanksBtn.onClick, OnThanks);
        EventDelegate.Add(shareBtn.onClick, OnShare);
    }

    void OnChangeMusic()
    {
        if (mFirstMusic) { mFirstMusic = false; return; }
        // UIToggle.current is the toggle raising this event, read here for its new state.
        Boolean b = UIToggle.current.value;
        PlayerPrefs.SetInt("Music", b ? 1 : 0);

        AudioManager.GetInstance().IsMusic = b;
    }

    void OnChangeSound()
    {
        if (mFirstSound) { mFirstSound = false; return; }
        Boolean b = UIToggle.current.value;
        PlayerPrefs.SetInt("Sound", b ? 1 : 0);

        AudioManager.GetInstance().IsSound = b;
    }

    void OnNotice()
    {
        // The settings module is closed before the bulletin board is shown.
        OnClose();
        ModelManager.GetModel<BulletinBoardModel>().IsLoginShow = false;
        ModuleManager.Show("NewBulletinBoard", null);
    }

    void OnExchange()
    {
        ModuleManager.Show("ActiveNum");
    }

    void OnLogin()
    {
        // Only a callback detail of 1u acts; any other value leaves the session untouched.
        Alert.Show("确定要注销当前账号并返回登录界面吗？", "提示", 3u, null, delegate(uint detail)
        {
            if (detail == 1u)
            {
                // Listed targets log out through PlatformManager; every other target returns to
                // the login screen through GameManager.
                if (Config.Target == PlatformTarget.ITools
                    || Config.Target == PlatformTarget.PP
                    || Config.Target == PlatformTarget.BelraVel
                    || Config.Target == PlatformTarget.Tencent
                    || Config.Target == PlatformTarget.BelraVelQihoo360
                    || Config.Target == PlatformTarget.BelraVelPPS
                    || Config.Target == PlatformTarget.BelraVelWanDouJia
                    || Config.Target == PlatformTarget.BelraVelMuZhiWan
                    || Config.Target == PlatformTarget.DralaNix
                    || Config.Target == PlatformTarget.BelbeDorTencent
                    || Config.Target == PlatformTarget.XY
                    || Config.Target == PlatformTarget.KY
					|| Config.Target == PlatformTarget.I4
                    || Config.Target == PlatformTarget.Baidu91
                    || Config.Target == PlatformTarget.DownjoyIos
                    || Config.Target == PlatformTarget.OpenXLive
                    || Config.Target == PlatformTarget.Haima
                    || Config.Target == PlatformTarget.Tongbu
                    || Config.Target == PlatformTarget.IApple
                    || Config.Target == PlatformTarget.IDSYQCRAppStore
                    || Config.Target == PlatformTarget.IDSYJNAppStore
                    || Config.Target == PlatformTarget.IDSYJNOLAppStore
                    || Config.Target == PlatformTarget.IDSYQCRGJBAppStore
                    || Config.Target == PlatformTarget.QuickIos
                    || Config.Target == PlatformTarget.QuickAndroid
                    || Config.Target == PlatformTarget.Android1198
                    || Config.Target == PlatformTarget.S198AppStore
                    || Config.Target == PlatformTarget.SM910Android
                    || Config.Target == PlatformTarget.PriveVikQuickAndroid
                    || Config.Target == PlatformTarget.VallevexTtyIos
                    || Config.Target == PlatformTarget.DorvoZoAndroid
                    || Config.Target == PlatformTarget.DortaDexAppStore
                    || Config.Target == PlatformTarget.FanAndroid
                    )
                {
                    PlatformManager.GetInstance().Logout();
                }
                else 
                {
                    GameManager.GetInstance().RetrunLogin();
                }
            }
        });
    }

    void OnCenter()
    {
        // The platform center is opened with an empty argument.
        PlatformManager.GetInstance().Center(string.Empty);
    }

    void OnReport()
    {
        ModuleManager.Show("Report");
    }

    void OnBinding()
    {
		// For this target a guest opens the bind-account form and others the change-password form,
		// after which the current module is hidden. Every other target forwards "bind" to
		// PlatformManager.ExtraFunction.
		if(Config.Target == PlatformTarget.VallevexAppStore)
		{
			if (PlayerPrefs.GetInt("isGuest") == 1)
			{
				BindAccountController.Show("bindAccount");
			}
			else
			{
				BindAccountController.Show("changePassword");
			}

			ModuleManager.Hide();
		}
		else
		{
			PlatformManager.GetInstance().ExtraFunction("bind");
		}
    }

    void OnThanks()
    {
        GameObject prefab = Load("ThanksPopup");
        // AddChild parents the popup under this object, so it is destroyed together with the
        // settings screen.
        NGUITools.AddChild(this.gameObject, prefab);
    }

    void OnShare()
    {
        // Type 1 limits SharePopup to the share entries of type 1.
        SharePopup.Show(1);
    }

    void OnClose()
    {
        ModuleManager.Hide(this.gameObject, true);
    }
}
