/*
 * Shows the player's profile popup: a head frame and icon chosen by the hero's quality, level,
 * nickname, VIP digits, battle power, experience, currencies, stamina and endurance with recovery
 * timers, a title flag and a family war logo. Start looks up every widget, builds the logo under
 * Form1 and subscribes to two GlobalModel notifications; CommitData then fills everything from
 * GlobalModel.User. Later "UpdateUserTimer" notifications redraw only the timer texts, and
 * "UpdateUserAfter" only the nickname and battle power. Show keeps one instance at a time, and
 * Close clears it so the next Show builds a new one.
 */
using UnityEngine;

public class UserPopup : UIAutoCommitBehaviour
{
	// form1
	private UISprite mHeadColor;
	private UISprite mHeadBorder;
	private UISprite mHeadIcon;
	private UILabel mLevel;
	private UILabel mNickname;
	private UISprite mVipLevel1;
	private UISprite mVipLevel2;
	private UILabel mAbility;
	private UIProgressBar mExpProgress;
	private UILabel mExpLabel;
   	// form2
	private UILabel mHeroNum;
	private UILabel mGoldCoin;
	private UILabel mSilverCoin;
	private UILabel mHeroSoul;
	private UILabel mSeyen;
	// form3
	private UILabel mOrder;
	private UILabel mOrderTime;
	private UILabel mEndurace;
	private UILabel mEnduraceTime;
	// title
	private UISprite mSprTitle;


    private FamilyWarLogo mFamilyWarLogo;

	private GlobalModel mGlobalModel;

    private static UserPopup mInstance = null;

	#region implement of MonoBehaviour

	protected override void Start()
	{
		// form1
		var form1 = UnityHelper.GetObject(transform, "Form1");
		mHeadColor = UnityHelper.GetSprite(form1, "Head/Color");
		mHeadBorder = UnityHelper.GetSprite(form1, "Head/Border");
		mHeadIcon = UnityHelper.GetSprite(form1, "Head/Icon");
		mLevel = UnityHelper.GetLabel(form1, "Level/Label");
		mNickname = UnityHelper.GetLabel(form1, "Nickname");
		mVipLevel1 = UnityHelper.GetSprite(form1, "Vip/Sprite1");
		mVipLevel2 = UnityHelper.GetSprite(form1, "Vip/Sprite2");
		mAbility = UnityHelper.Get<UILabel>(form1, "Ability/Number");
		mExpProgress = UnityHelper.Get<UIProgressBar>(form1, "Exp");
		mExpLabel = UnityHelper.GetLabel(form1, "Exp/Label");
       	// form2
		var form2 = UnityHelper.GetObject(transform, "Form2");
		mHeroNum = UnityHelper.GetLabel(form2, "HeroNum");
		mGoldCoin = UnityHelper.GetLabel(form2, "GoldCoin");
		mSilverCoin = UnityHelper.GetLabel(form2, "SilverCoin");
		mHeroSoul = UnityHelper.GetLabel(form2, "HeroSoul");
		mSeyen = UnityHelper.GetLabel(form2, "Seyen");
		// form3
		var form3 = UnityHelper.GetObject(transform, "Form3");
		mOrder = UnityHelper.GetLabel(form3, "Order");
		mOrderTime = UnityHelper.GetLabel(form3, "OrderTime");
		mEndurace = UnityHelper.GetLabel(form3, "Endurace");
		mEnduraceTime = UnityHelper.GetLabel(form3, "EnduraceTime");
		// vip
		var vip = UnityHelper.GetObject(form1, "Vip");
		vip.SetActive(Config.IsShowVip);
		//title
		mSprTitle  = UnityHelper.GetSprite(this.transform, "Form1/Title");

        //fwarLogo
        GameObject flagLogo = AssetManager.LoadAtModule("FamilyWarLogo", "Controls");
        GameObject newFlagLogo = Instantiate(flagLogo) as GameObject;
        newFlagLogo.transform.parent = form1.transform;
        newFlagLogo.transform.localScale = Vector3.one;

        mFamilyWarLogo = newFlagLogo.GetComponent<FamilyWarLogo>();

		// events
		var buttonChangeName = UnityHelper.GetButton(form1, "Change");
		EventDelegate.Add(buttonChangeName.onClick, new EventDelegate.Callback(OnClickChangeName));

		// models
		mGlobalModel = ModelManager.GetModel<GlobalModel>();
		// These subscriptions are paired with removals in OnDestroy, which runs them only when
		// mGlobalModel was set here.
		mGlobalModel.AddObserver("UpdateUserTimer", new NotificationObserver(OnUpdateTimer));
        mGlobalModel.AddObserver("UpdateUserAfter", new NotificationObserver(OnUpdateUser));
        mGlobalModel.DoUpdatePower();


		base.Start();
	}

	#endregion

	#region implement of UIAutoCommitBehaviour

	protected override void CommitData()
	{
		// util method: 依資料更新顯示
		var user = mGlobalModel.User;
		string vipLevel = user.vip_lv.ToString();
		var hero = XmlModel.Get<XmlHero>(user.hero_id);

		mHeadColor.spriteName = "frame_color_" + hero.quality;
		mHeadBorder.spriteName = "hero_frame_" + hero.quality;
		mHeadIcon.spriteName = hero.head_icon;
		mLevel.text = user.level.ToString();
		mNickname.text = user.nickname;
		mNickname.color = ColorConfig.GetColor(hero.quality);
		// The VIP level is drawn one sprite per digit: level 12 uses s_vip_1 and s_vip_2, while
		// level 5 uses s_vip_5 and hides the second sprite.
		mVipLevel1.spriteName = "s_vip_" + vipLevel[0];
		mVipLevel1.MakePixelPerfect();
		mVipLevel2.gameObject.SetActive(vipLevel.Length > 1);
		if (vipLevel.Length > 1)
		{
			mVipLevel2.spriteName = "s_vip_" + vipLevel[1];
		}
		mVipLevel2.MakePixelPerfect();
		mAbility.text = StringHelper.FormatNumber(user.battle_num);
		// Float division gives the bar fraction, for example 300 / 1200 = 0.25. The max-level
		// branch below overrides both the bar and the label.
		mExpProgress.value = (float)user.exp / (float)user.max_exp;
		mExpLabel.text = user.exp + "/" + user.max_exp;
		mHeroNum.text = "上陣英雄： " + mGlobalModel.GetLineupHeroes().Count + "/" + user.GetLineupHeroCount(-1);
		mGoldCoin.text = "元寶：   " + user.gold;
		mSilverCoin.text = "銀幣：   " + user.silver;
		mHeroSoul.text = "元氣：   " + user.hero_soul;
		mSeyen.text = "將玉：   " + user.seyen;
		mOrder.text = "體力：    " + user.orders + "/" + user.orders_max;
		mEndurace.text = "耐力：    " + user.endurace + "/" + user.endu_max;

        mFamilyWarLogo.Depth = mNickname.depth;
        mFamilyWarLogo.Data = GlobalModel.GetUser().huid;

        // The logo sits 25 units to the right of the nickname's end, using the nickname label's
        // current width.
        mFamilyWarLogo.transform.localPosition = new Vector3(mNickname.transform.localPosition.x + mNickname.width + 25, mNickname.transform.localPosition.y, 0);

		// cname "1", "2" and "3" select flag_s, flag_a and flag_b; any other value clears the
		// sprite name.
		mSprTitle.spriteName = user.cname == "1" ? "flag_s" : (user.cname == "2" ? "flag_a" : (user.cname == "3" ? "flag_b" : string.Empty));
		// 體力耐力冷卻時間的顯示
		if (user.level >= user.max_level)
		{
			mExpLabel.text = "Max";
			mExpProgress.value = 1;
		}
		// Timers are refreshed on each full commit as well as on every UpdateUserTimer
		// notification.
		UpdateTimer();
	}
	#endregion


	#region private method

	private void OnDestroy()
	{
		if (mGlobalModel != null)
		{
			mGlobalModel.RemoveObserver("UpdateUserTimer", new NotificationObserver(OnUpdateTimer));
			mGlobalModel.RemoveObserver("UpdateUserAfter", new NotificationObserver(OnUpdateUser));
            mGlobalModel = null;
		}
	}

	private void UpdateTimer()
	{
		// 體力
		var user = mGlobalModel.User;
		// [-] is NGUI markup that closes the most recent color tag in the label text.
		string tip = "體力恢復時間：" + TimeHelper.GetString(user.order_left_time) + "[-]";
		tip += "\n體力全部回滿：" + TimeHelper.GetString(user.order_full_time) + "[-]";
		this.mOrderTime.text = tip;

		// 耐力
		var tip2 = "耐力恢復時間：" + TimeHelper.GetString(user.endu_left_time) + "[-]";
		tip2 += "\n耐力全部回滿：" + TimeHelper.GetString(user.endu_full_time) + "[-]";
		this.mEnduraceTime.text = tip2;
	}

	/// <summary>
	/// A lighter refresh for UpdateUserAfter that leaves the logo position and every other field
	/// untouched.
	/// </summary>
	private void UpdateAbility()
	{
		var user = mGlobalModel.User;
		mNickname.text = user.nickname;
		mAbility.text = StringHelper.FormatNumber(user.battle_num);
	}
	#endregion

	#region event handler

	private void OnClickChangeName()
	{
		ChangeNamePopup.Show();
	}

	private void OnUpdateTimer(object data)
	{
		UpdateTimer();
	}

    private void OnUpdateUser(object data)
    {
        UpdateAbility();
    }
	#endregion

	#region public method

	public void Open()
	{
		PopupManager.AddPopup(gameObject, true, true, null);
	}

	public void Close()
	{
        // Cleared before removal so that the next Show creates and opens a fresh popup.
        mInstance = null;
		PopupManager.RemovePopup(gameObject, true);
	}

	public static void Show()
	{
		if (mInstance == null)
		{
			var go = AssetManager.LoadAtControls("UserPopup");
			var newGo = GameObject.Instantiate(go) as GameObject;
			mInstance = newGo.GetComponent<UserPopup>();
			mInstance.Open();
		}
		// Also runs for an existing instance, so calling Show while the popup is open requests a
		// redraw from the current user data.
		mInstance.InvalidNow();
	}

	public static void Hide()
	{
		if (mInstance != null)
			mInstance.Close();
	}

	#endregion
}
