/*
 * Drives the main city screen. On Start it registers its anchors with ModuleManager, lays out and
 * wires the navigation buttons, and subscribes to CityModel and GlobalModel notifications. It then
 * sets the first red dots, locks and guide state from the user's ext_icon array. Buttons are
 * collected into mNavigations and found later by GameObject name; that name is also the module
 * name that ShowModule passes to ModuleManager.Show after checking XmlOpenConditions level gates.
 * Model notifications drive badges, visibility, city monsters, the boss, the online-reward timer
 * and the hang-up panel, and OnDestroy removes the same observers. Pausing the app schedules local
 * notifications from XmlNotification rows, and resuming clears them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class CityController : Controller
{
	/// <summary>
	/// Scene anchors assigned on the component; Start hands top, bottom, module and hang-up anchors
	/// to ModuleManager, and monster is the parent for spawned city monsters and the boss.
	/// </summary>
	public GameObject anchorTop;
	public GameObject anchorBottom;
	public GameObject anchorModule;
	public GameObject monster;
	public GameObject anchorHangUp;

	private UITexture mBg;
	private Dictionary<string, object> mConfig;
	/// <summary>
	/// Every clickable navigation registered in InitEvent, searched by GameObject name in
	/// GetNavigation.
	/// </summary>
	private List<GameObject> mNavigations;
	private CityModel mModel;
	private GlobalModel mGlobalModel;
	private HandUpModel mHandUpModel;
	private UILabel mRewardLabel;
	private GameObject mOtherNavigations;
	private GameObject mOtherButtons;
	private UIButton mInviteButton;
	private UIButton mGroupWarSignButton;
	private UIButton mGroupWarPartyButton;
	/// <summary>
	/// Single invite popup instance; while it refers to a live object, OnShowInvite leaves the
	/// invite button alone.
	/// </summary>
	private GameObject mInvitePopup;
	/// <summary>
	/// Spawned monsters keyed by their place index from the ShowMonster list; an entry is removed
	/// when its monster is destroyed or has finished exploding.
	/// </summary>
	private Dictionary<int, CityMonster> mMonsters;
	private CityBoss mCityBoss;
	private GameObject mGuideArrow;
	private HeroShowBtnController mBtnHeroShowActivity;
	/// <summary>
	/// Monday is at index 0, so j + 1 in OnApplicationPause runs from 1 for Monday to 7 for Sunday.
	/// Entries are compared with DayOfWeek.ToString(), whose enum names match these strings.
	/// </summary>
	private string[] mWeek = { "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday", "Sunday" };
	private UIButton mBtnHandUp;
	private HandUpController mHandUpContoller;


	/// <summary>
	/// OnApplicationPause
	/// </summary>
	/// <param name="paused"></param>
	private void OnApplicationPause(bool paused)
	{
		// Pausing schedules the rule-1 and rule-2 rows, and resuming clears every pending
		// notification, so they only stay queued while the app is in the background.
		if (paused == true) {
			List<XmlNotification> list = XmlModel.GetAll<XmlNotification> ();
			for (int i = 0; i < list.Count; i++) {
				// Rule 1 reads push_time as "HH:mm". A push_everyday of 0 or less passes the hour
				// and minute straight to NotificationHelper; otherwise it is read as a weekday
				// number with Monday as 1, matched against j + 1 below.
				if (list [i].push_rule == 1) {
					string[] array = list [i].push_time.Split(new char[] {
						':'
					});
					if (list [i].push_everyday <= 0) {
						NotificationHelper.NotificationMessage(list [i].push_desc, int.Parse(array [0]), int.Parse(array [1]), true);
					} else {
						int hour = int.Parse(array [0]);
						int minute = int.Parse(array [1]);
						DateTime now = DateTime.Now;
						for (int j = 0; j < this.mWeek.Length; j++) {
							if (now.DayOfWeek.ToString () == this.mWeek [j]) {
								// Example: on a Wednesday (j = 2) with push_everyday 1, daysAhead
								// is 1 - 3 = -2, which becomes 5 below, so the notification lands
								// on the next Monday at the given time.
								int daysAhead = list [i].push_everyday - (j + 1);
								// A weekday already past this week wraps to next week. The same
								// weekday wraps only when the current hour and the current minute
								// are both at or past the target's.
								if (daysAhead < 0 || (daysAhead == 0 && now.Hour >= hour && now.Minute >= minute)) {
									daysAhead += 7;
								}
								// Built from today's date at the target hour and minute with
								// seconds zeroed, then shifted by daysAhead; AddDays carries over
								// month and year boundaries.
								DateTime pushTime = new DateTime (now.Year, now.Month, now.Day, hour, minute, 0).AddDays ((double)daysAhead);
								NotificationHelper.NotificationMessage (list [i].push_desc, pushTime, false);
							}
						}
					}
				} else if (list [i].push_rule == 2) {
					// Rule 2 fires once, push_until_time seconds after the moment of pausing.
					NotificationHelper.NotificationMessage(list [i].push_desc, DateTime.Now.AddSeconds((double)((long)list [i].push_until_time)), false);
				}
			}
		} else {
			NotificationHelper.CleanNotification ();
		}
	}

	/// <summary>
	/// OnAwake
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		/// 验证是否登录
		if (!Config.IsLogined) {
			// LoadLevel does not end this method, so the lines below still run before the scene
			// changes.
			Application.LoadLevel("Main");
		}

        mIsCorss = false;

		/// 清除本地通知
		NotificationHelper.CleanNotification();
	}

	/// <summary>
	/// Start
	/// </summary>
	protected override void Start()
	{
		// The city root and anchors go to the static ModuleManager first, before anything later in
		// Start can call ModuleManager.Show.
		ModuleManager.City = this.gameObject;
		ModuleManager.CityTop = this.anchorTop;
		ModuleManager.CityBottom = this.anchorBottom;
		ModuleManager.Parent = this.anchorModule.transform;
		ModuleManager.CityHangUp = this.anchorHangUp;
		
		// Open-condition rows keyed by module name; ShowModule looks modules up here to apply
		// level gates.
		mConfig = ModelManager.GetModel<XmlModel>().GetXml ("XmlOpenConditions");

		mRewardLabel = UnityHelper.GetLabel (anchorTop, "SubNavigations/OnlineReward/Label");
		mOtherNavigations = UnityHelper.GetObject (anchorBottom, "SubNavigations/More/OtherNavigations");
		mOtherButtons = UnityHelper.GetObject (mOtherNavigations, "Buttons");
		mBtnHandUp = UnityHelper.GetButton (anchorBottom, "Navigations/HangUp");

		mBg = UnityHelper.Get<UITexture> (transform, "Bg");

		// With VIP content hidden and a positive TextureType, the themed texture "city_" plus
		// TextureType is used and the Bg child sprite is turned off; otherwise the default "city"
		// texture is used. The same condition picks the music variants throughout this class.
		if (!Config.IsShowVip&&Config.TextureType > 0) {
			mBg.mainTexture = AssetManager.Load<Texture>(AssetURI.GetBackgroundPath("city_" + Config.TextureType));
			UnityHelper.GetObject((Component)mBg, "Sprite").SetActive(false);
		}else{
			mBg.mainTexture = AssetManager.Load<Texture>(AssetURI.GetBackgroundPath("city"));
		}

		// Order matters. InitEvent fills mNavigations and sets mGlobalModel and mModel, which
		// CheckGuide and CheckNavigationFlag read. CheckNavigationFlag also uses the group-war
		// buttons that InitEvent looks up.
		Layout ();
		InitEvent ();
		CheckGuide ();
		CheckNavigationFlag ();
		CheckCupPlay ();

		// Platform-specific hooks run only for the listed targets, once the city is built.
		if (Config.Target == PlatformTarget.BelraVelPPS) {
			PlatformManager.GetInstance().ExtraFunction("0");
		}

		if (Config.Target == PlatformTarget.DralaNix || Config.Target == PlatformTarget.BelbeDorDralaNix) {
			PlatformManager.GetInstance().ExtraFunction("enterServer");
		}
	}

	private void CheckCupPlay()
	{
		// Slot 23 of ext_icon equal to 1 opens the cup-play view on entering the city.
		if (GlobalModel.GetUser().ext_icon[23] == 1) {
			CupPlayController.Show(null);
		}
	}

	/// <summary>
	/// OnDestroy
	/// </summary>
	protected override void OnDestroy()
	{
		// Removes the same notification names InitEvent registers, handler for handler; when you
		// add a notification there, add its removal here too.
		if (mModel != null) {
			mModel.RemoveObserver("UpdateFlag", new NotificationObserver(OnUpdateFlag));
			mModel.RemoveObserver("UpdateVisible", new NotificationObserver(OnUpdateVisible));
			mModel.RemoveObserver("UpdateEnable", new NotificationObserver(OnUpdateEnable));
			mModel.RemoveObserver("UpdateTime", new NotificationObserver(OnUpdateTime));
			mModel.RemoveObserver("UpdateNew", new NotificationObserver(OnUpdateNewFlag));
			mModel.RemoveObserver("ShowInvite", new NotificationObserver(OnShowInvite));
			mModel.RemoveObserver("HideInvite", new NotificationObserver(OnHideInvite));
			mModel.RemoveObserver("ShowMonster", new NotificationObserver(OnInitMonster));
			mModel.RemoveObserver("HuntMonster", new NotificationObserver(OnHuntMonster));
			mModel.RemoveObserver("InitMonsterBoss", new NotificationObserver(OnInitMonsterBoss));
			mModel.RemoveObserver("ShowMonsterBoss", new NotificationObserver(OnShowMonsterBoss));
			mModel.RemoveObserver("HeroShowActivity", new NotificationObserver(OnHeroShowActivity));
			mModel.RemoveObserver("HeroShowActivityLevel", new NotificationObserver(OnHeroShowActivityLevel));
			mModel.RemoveObserver("ShowGuideArrow", new NotificationObserver(OnShowGuideArrow));
			mModel.RemoveObserver("HideGuideArrow", new NotificationObserver(OnHideGuideArrow));
			mModel.RemoveObserver("ShowLevelUp", new NotificationObserver(OnShowLevelUp));
			mModel.RemoveObserver("ShowHandUp", new NotificationObserver(OnShowHandUp));

			mModel.RemoveObserver("ShowModuleAndHideHandUp", new NotificationObserver(OnHideHandUp));
			mModel = null;
		}

		// GlobalModel observers from InitEvent are removed the same way, and the reference is
		// dropped.
		if (mGlobalModel != null) {
			mGlobalModel.RemoveObserver("UpdateHaspay", new NotificationObserver(OnUpdateHaspay));
			mGlobalModel.RemoveObserver("OnShowHandUpBattle", new NotificationObserver(OnShowHandUpBattle));
			mGlobalModel.RemoveObserver("UPDATE_POWER_CHANGE",new NotificationObserver(OnUpdatePowerChange));
			mGlobalModel.RemoveObserver("SHOW_HAND_UP_ICON",new NotificationObserver(OnShowHandUpIcon));
			mGlobalModel = null;
		}

		base.OnDestroy ();
	}

	/// <summary>
	/// 布局
	/// </summary>
	private void Layout()
	{
		// Compacts the top sub-navigation column. Each child shrinks to 80%, and rows at y -120
		// and -240 move to -90 and -180, turning a row spacing of 120 into 90. Only exact float
		// matches move, so a child at any other y keeps its place.
		GameObject top = UnityHelper.GetObject(anchorTop, "SubNavigations");
		int count = top.transform.childCount;
		for (int i = 0; i < count; i++) {
			Transform child = top.transform.GetChild(i);
			child.localScale = new Vector3(0.8f, 0.8f, 1f);

			Vector3 v = child.localPosition;
			if (v.y == -120f) {
				v.y = -90f;
				child.transform.localPosition = v;
			}

			else if (v.y == -240f) {
				v.y = -180f;
				child.transform.localPosition = v;
			}
		}
		// After its children are adjusted, the whole column is moved to a fixed spot.
		top.transform.localPosition = new Vector3(-240, -270, 0);

		GameObject bottom = UnityHelper.GetObject(anchorBottom, "SubNavigations");
		count = bottom.transform.childCount;
		for (int i = 0; i < count; i++) {
			Transform child = bottom.transform.GetChild(i);
			// More, Chat and Mail keep full size. Other bottom children shrink to 80%, and rows at
			// y 110, 220 and 0 move to 80, 170 and -10.
			if(child.name != "More"&&child.name != "Chat" &&child.name != "Mail")
			{
				child.localScale = new Vector3(0.8f, 0.8f, 1f);
				
				Vector3 v = child.localPosition;
				if (v.y == 110f) {
					v.y = 80f;
					child.transform.localPosition = v;
				}
				
				else if (v.y == 220f) {
					v.y = 170f;
					child.transform.localPosition = v;
				}

				else if (v.y == 0f) {
					v.y = -10f;
					child.transform.localPosition = v;
				}

			}
			// More is pinned to (0, -10), and only its Other toggle child is shrunk.
			if(child.name == "More")
			{
				child.localPosition = new Vector3(0, -10, 0);
				GameObject other = UnityHelper.GetObject(child,"Other");
				other.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
			}
		}
		
		/// invite
		UISprite inviteSprite = UnityHelper.GetSprite(anchorBottom, "InviteButton");
		// The invite frame becomes 80x80 with a 110x110 icon and sits at y 415; OnShowInvite and
		// OnHideInvite later place it on the y 465 row.
		UISprite invitespriteicon = UnityHelper.GetSprite(inviteSprite, "Sprite");
		inviteSprite.width = 80;
		inviteSprite.height = 80;
		invitespriteicon.width = 110;
		invitespriteicon.height = 110;
		inviteSprite.transform.localPosition = new Vector3(0, 415, 0);
	}

	/// <summary>
	/// 初始化事件
	/// </summary>
	private void InitEvent()
	{
		// Every object tagged Navigation that has a UIButton is recorded here. OnClickNavigation
		// later opens the module named after the clicked button, so a generic button's name must
		// equal its module name.
		mNavigations = new List<GameObject>();
		
		GameObject[] navigations = GameObject.FindGameObjectsWithTag("Navigation");
		for (int i = 0; i < navigations.Length; i++) {
			UIButton button = navigations[i].GetComponent<UIButton>();
			if (button != null) {
				// HangUp goes through OnClickHangUp with no name, which falls back to
				// UIButton.current.name. MonthCard and SpecialMonthCard exist only when VIP
				// content is shown. These two, GodWishing and Cornucopia open MoreActivity pages
				// rather than a module named after the button.
				if(button.name == "HangUp") {
					EventDelegate.Add(button.onClick, delegate() { OnClickHangUp(); });
				}
				else if(button.name == "MonthCard") {
					button.gameObject.SetActive(Config.IsShowVip);
					EventDelegate.Add(button.onClick, OnClickMouthCard);
				}
				else if(button.name == "SpecialMonthCard") {
					button.gameObject.SetActive(Config.IsShowVip);
					EventDelegate.Add(button.onClick, OnClickSpecialMonthCard);
				}
				else if(button.name == "GodWishing") {
					EventDelegate.Add(button.onClick, OnClickGodWishing);															
				}
				else if(button.name == "Cornucopia") {
					EventDelegate.Add(button.onClick, OnClickCornucopia);															
				}
				else {
					EventDelegate.Add(button.onClick, OnClickNavigation);
				}
				
				mNavigations.Add(navigations[i]);
			}
		}

		// The true argument includes inactive children, because the More panel may be hidden at
		// this point. These buttons also use the name-as-module rule, and AbilityRank is hidden
		// without VIP content.
		UIButton[] buttons = mOtherButtons.GetComponentsInChildren<UIButton> (true);
		for (int i = 0;i < buttons.Length;i++)
		{
			mNavigations.Add(buttons[i].gameObject);
			EventDelegate.Add(buttons[i].onClick, OnClickNavigation);
			if(buttons[i].name == "AbilityRank")
			{
				buttons[i].gameObject.SetActive(Config.IsShowVip);
			}
		}
		
		GameObject overlay = UnityHelper.GetObject(mOtherNavigations, "Overlay");
		// Clicking the overlay behind the expanded panel toggles it the same way as the Other
		// button.
		UIEventListener.Get(overlay).onClick = OnClickOverlay;
		
		
		UIButton buttonOther = UnityHelper.GetButton(anchorBottom, "SubNavigations/More/Other");
		EventDelegate.Add(buttonOther.onClick, OnClickOther);
		
		mInviteButton = UnityHelper.GetButton(anchorBottom, "InviteButton");
		mGroupWarSignButton = UnityHelper.GetButton (anchorBottom, "GroupWarSignButton");
		mGroupWarPartyButton = UnityHelper.GetButton (anchorBottom, "GroupWarPartyButton");
		EventDelegate.Add(mInviteButton.onClick, OnClickInvite);
		EventDelegate.Add(mGroupWarSignButton.onClick, OnClickGroupWarSign);
		EventDelegate.Add (mGroupWarPartyButton.onClick, OnClickGroupWarParty);
		
		ModelManager.GetModel<OnlineRewardModel>().DoGetOnlineAwardListRequest();
		
		mGlobalModel = ModelManager.GetModel<GlobalModel>();
		mGlobalModel.AddObserver("UpdateHaspay", new NotificationObserver(OnUpdateHaspay));
		mGlobalModel.AddObserver("OnShowHandUpBattle",new NotificationObserver(OnShowHandUpBattle));
		mGlobalModel.AddObserver("UPDATE_POWER_CHANGE", new NotificationObserver(OnUpdatePowerChange));
		mGlobalModel.AddObserver("SHOW_HAND_UP_ICON",new NotificationObserver(OnShowHandUpIcon));
		// Called after the observers above are registered, so any power-change notification it
		// leads to reaches OnUpdatePowerChange.
		mGlobalModel.DoUpdatePower ();
		mHandUpModel = ModelManager.GetModel<HandUpModel>();
		
		mModel = ModelManager.GetModel<CityModel>();
		mModel.AddObserver("UpdateFlag", new NotificationObserver(OnUpdateFlag));
		mModel.AddObserver("UpdateVisible", new NotificationObserver(OnUpdateVisible));
		mModel.AddObserver("UpdateEnable", new NotificationObserver(OnUpdateEnable));
		mModel.AddObserver("UpdateTime", new NotificationObserver(OnUpdateTime));
		mModel.AddObserver("UpdateNew", new NotificationObserver(OnUpdateNewFlag));
		mModel.AddObserver("ShowInvite", new NotificationObserver(OnShowInvite));
		mModel.AddObserver("HideInvite", new NotificationObserver(OnHideInvite));
		mModel.AddObserver("ShowMonster", new NotificationObserver(OnInitMonster));
		mModel.AddObserver("HuntMonster", new NotificationObserver(OnHuntMonster));
		mModel.AddObserver("InitMonsterBoss", new NotificationObserver(OnInitMonsterBoss));
		mModel.AddObserver("ShowMonsterBoss", new NotificationObserver(OnShowMonsterBoss));
		mModel.AddObserver("HeroShowActivity", new NotificationObserver(OnHeroShowActivity));
		mModel.AddObserver("HeroShowActivityLevel", new NotificationObserver(OnHeroShowActivityLevel));
		mModel.AddObserver("ShowGuideArrow", new NotificationObserver(OnShowGuideArrow));
		mModel.AddObserver("HideGuideArrow", new NotificationObserver(OnHideGuideArrow));
        mModel.AddObserver("ShowLevelUp", new NotificationObserver(OnShowLevelUp));
		mModel.AddObserver("ShowHandUp", new NotificationObserver(OnShowHandUp));

		mModel.AddObserver("ShowModuleAndHideHandUp", new NotificationObserver(OnHideHandUp));
		// Red dots are checked now and again by DelayCheckRedDot, which starts 3 seconds later.
		mModel.CheckRedDot ();
		UIDelayCall.Begin(this.gameObject, 3f, delegate() {
			StartCoroutine(DelayCheckRedDot());
		});

		mBtnHeroShowActivity = UnityHelper.Get<HeroShowBtnController> (anchorBottom, "HeroShowActivity");
		EventDelegate.Add (mBtnHeroShowActivity.GetComponent<UIButton> ().onClick, OnClickHeroShowAcitvity);
		mNavigations.Add (mBtnHeroShowActivity.GetComponent<UIButton> ().gameObject);

		XmlOpenConditions heroshowActivity = XmlModel.Get<XmlOpenConditions>("HeroShowActivity");
		// The hero-show button shows when there is no open condition or the user's level has
		// reached open_point, and only with VIP content; OnHeroShowActivityLevel reapplies this
		// rule.
		mBtnHeroShowActivity.gameObject.SetActive ((heroshowActivity == null || heroshowActivity.open_point <= GlobalModel.GetUser ().level) && Config.IsShowVip);

		mHandUpContoller = UnityHelper.Get<HandUpController>(transform, "AnchorHangUp");

		// Initial visibility comes from the model. CheckNavigationFlag runs after this in Start
		// and may override FestivalActivity from ext_icon[31].
		SetNavigationVisible ("SevenDay", mModel.IsHasSevenDay);
        SetNavigationVisible("FestivalActivity", mModel.IsHasFestivalDay);
        // A level-up already pending in the model is shown now; OnShowLevelUp clears the flag once
        // it shows the popup.
        if (mModel.IsShowLevelUp)
        {
            OnShowLevelUp();
        }
	}

	private void OnHeroShowActivityLevel(object data)
	{
		// Reapplies InitEvent's visibility rule after a level change, then asks the model to
		// recheck the activity.
		XmlOpenConditions heroshowActivity = XmlModel.Get<XmlOpenConditions>("HeroShowActivity");
		mBtnHeroShowActivity.gameObject.SetActive ((heroshowActivity == null || heroshowActivity.open_point <= GlobalModel.GetUser ().level) &&  Config.IsShowVip);
		mModel.CheckHeroShowAc ();
	}

	private void OnHeroShowActivity(object data)
	{
		mBtnHeroShowActivity.Data = data;
	}

	private void OnClickHeroShowAcitvity()
	{
		ModuleManager.Show ("HeroShowActivity");
	}

	
	/// <summary>
	/// Guide
	/// </summary>
	private void CheckGuide()
	{
		// A step_point of 9000 skips starting the city music. Below 22000, and only when is_newer
		// is 0, the guide resumes at the stored step.
		UserValue user = mGlobalModel.User;
		if (user.step_point != 9000) {
			AudioManager.GetInstance().PlayMusic((!Config.IsShowVip && Config.TextureType > 0)?"dungeon_bg1_" + Config.TextureType:"dungeon_bg1", true);
		}
		
		if (user.step_point < 22000 && user.is_newer == 0) {
			GuideModel model = ModelManager.GetModel<GuideModel>();
			model.Execute(user.step_point);
		}
		
		// A positive diamond ctime reopens the DiamondBattle module on entry.
		if (user.diamond.ctime > 0) {
			ModuleManager.Show("DiamondBattle");
		}
		
		GameObject obj = UnityHelper.GetObject (anchorTop, "SubNavigations/FirstGift");
		UIEventListener.Get (obj).onClick = OnClickFirstGift;

		// Applied once on entry with null data; OnUpdateHaspay ignores its argument and reads the
		// user directly.
		OnUpdateHaspay (null);
	}
	
	/// <summary>
	/// 检查navigation中的红点提示
	/// </summary>
	private void CheckNavigationFlag()
	{
		// Each hint reads a slot of user.ext_icon, and a slot above 0 means a red dot; for
		// example, ext_icon[2] = 3 lights Mail.
		UserValue user = mGlobalModel.User;
		
		bool isMailHint = user.ext_icon[2] > 0;
		bool isChatHint = user.ext_icon[3] > 0;
		bool isActivityHint = user.ext_icon[4] > 0 || user.ext_icon[5] > 0 || user.ext_icon[6] > 0 || user.ext_icon[10] > 0 || user.ext_icon[15] > 0 || user.ext_icon[16] > 0;
		bool isTrainingHint = user.ext_icon[7] > 0 || user.ext_icon[8] > 0 || user.ext_icon[(int)ADD_ONS.EXPLORE] > 0;
		bool isGiftHint = user.ext_icon[9] > 0;
		bool isMoreActivity = user.ext_icon[11] > 0;
		bool isDungeonHint = user.ext_icon[13] > 0;
		// ArmyGroup lights only for users in a family (family_id > 0). It then lights when slot 17
		// or 25 is positive, when slot 0 or 24 is zero, or when TimeHelper.Week() is 1 and the
		// hour is 17 or earlier (before 18:00).
		bool isArmyGroupHint = (user.ext_icon[17] > 0 || user.ext_icon[0] == 0 || user.ext_icon[24] == 0 || user.ext_icon[25] > 0 || (TimeHelper.Week() == 1 && DateTime.Now.Hour <= 17)) && (user.family_id > 0);
		bool isServiceGiftHint = user.ext_icon[20] > 0;
		bool isSevenDay = user.ext_icon[21] > 0;
		bool isFate = user.ext_icon[7] > 0;

		XmlOpenConditions stoneXml = XmlModel.Get<XmlOpenConditions> ("Stone");
		// Stone needs both an empty-stone red dot from StoneModel and a user level at or above
		// Stone's open_point.
		bool isStoneHint = ModelManager.GetModel<StoneModel> ().CheckHeroEmptyStoneRedDot () && user.level >= stoneXml.open_point;
		
		SetNavigationFlag("Friend", isChatHint, 0);
		SetNavigationFlag("Mail", isMailHint, 0);
		SetNavigationFlag("Activity", isActivityHint, 0);
		SetNavigationFlag("Training", isTrainingHint, 0);
		SetNavigationVisible("RewardCenter", isGiftHint);
		SetNavigationFlag("MoreActivity", isMoreActivity, 0);
		// HeroShowActivity shares the MoreActivity hint from slot 11.
		SetNavigationFlag("HeroShowActivity", isMoreActivity, 0);
		SetNavigationFlag("Dungeon", isDungeonHint, 0);
		SetNavigationFlag("ArmyGroup", isArmyGroupHint, 0);
		SetNavigationFlag("ServiceGift", isServiceGiftHint, 0);
		SetNavigationFlag("SevenDay", isSevenDay, 0);
		SetNavigationFlag ("Fate", isFate, 0);
		SetNavigationFlag ("Stone", isStoneHint, 0);

        //如果开了活动就显示
        if (user.ext_icon[31] > 0)
        {
            // Slot 31 above 0 shows FestivalActivity and -1 hides it. Any other value keeps the
            // visibility InitEvent set from IsHasFestivalDay.
            SetNavigationVisible("FestivalActivity", true);
        }
        else if (user.ext_icon[31] == -1)
        {
            SetNavigationVisible("FestivalActivity", false);
        }
        bool isFestival = user.ext_icon[31] > 0;
        SetNavigationFlag("FestivalActivity", isFestival, 0);

        //新增特殊月卡  有红点
		bool hasSpecialMonthCard = (user.ext_icon [28] >= 0 && Config.IsShowVip);
		// SpecialMonthCard is visible when slot 28 is 0 or more and VIP content is shown, and gets
		// a dot only above 0. So -1 hides it, and 0 shows it without a dot.
		bool isSpecialMonthCardHint = user.ext_icon[28] > 0;
		SetNavigationVisible("SpecialMonthCard", hasSpecialMonthCard);
		SetNavigationFlag("SpecialMonthCard", isSpecialMonthCardHint, 0);

		//新增女神许愿池活动
		bool hasGotoshWishing = user.ext_icon[29] >= 0;
		// GodWishing follows the same scheme with slot 29, without the VIP condition.
		bool isGotoshWishing = user.ext_icon[29] > 0;
		SetNavigationVisible("GodWishing", hasGotoshWishing);
		SetNavigationFlag("GodWishing", isGotoshWishing, 0);
		
		
		// The group-war sign and party buttons show only when fsign and clb are exactly 1.
		mGroupWarSignButton.gameObject.SetActive (user.fsign == 1);
		mGroupWarPartyButton.gameObject.SetActive (user.clb == 1);

		
		NavigationHelper.CheckHeroRelive ();
		NavigationHelper.CheckHeroDebris ();
		NavigationHelper.CheckEquipFragment ();
		NavigationHelper.CheckTactics ();
		NavigationHelper.CheckCollect (mGlobalModel.GetDirectByID (12093));
		EquipNotUse.SetEquipNotWash();

		// Locks are applied after the flags, from each button's XmlOpenConditions row.
		OnNavigationLock ();

		if(user.level == 6 || user.level == 10){
			OnShowGuideArrow(null);
		}
	}
	
	private GameObject GetNavigation(string name)
	{
		// Linear search that returns the first registered navigation with that name, or null.
		// Every Set helper below does nothing for a name that was never registered in InitEvent.
		for (int i = 0; i < mNavigations.Count; i++) {
			if (mNavigations[i].name == name) {
				return mNavigations[i];
			}
		}
		return null;
	}
	
	private void SetNavigationVisible(string name, bool visible)
	{
		GameObject navigation = GetNavigation(name);
		if (navigation != null) {
			navigation.SetActive(visible);
		}
	}
	
	private void SetNavigationEnbale(string name, bool enable)
	{
		GameObject navigation = GetNavigation(name);
		if (navigation != null) {
			UIButton button = navigation.GetComponent<UIButton>();
			if (button != null) {
				button.isEnabled = enable;
			}
		}
	}
	
	private void SetNavigationFlag(string name, bool flag, int num)
	{
		GameObject navigation = GetNavigation (name);
		if (navigation != null) {
			// The flag is stored in the model before the badge on the button is updated.
			mModel.SetFlag(name, flag);
			
			Transform numberflag = navigation.transform.Find("NumberFlag");
			// A red-dot badge replaces a NewFlag badge on the same button.
			if (flag) {
				Transform newflag = navigation.transform.Find("NewFlag");
				if(newflag != null) {
					Destroy(newflag.gameObject);
				}
				
				// The badge is created only once, and num is written only then. A later call with
				// another num while the badge exists leaves the label unchanged, and with num 0
				// the label is not activated here.
				if(numberflag == null) {
					GameObject prefab = Load("NumberFlag");
					GameObject obj = Instantiate(prefab) as GameObject;
					obj.name = "NumberFlag";
					obj.transform.parent = navigation.transform;
					obj.transform.localScale = Vector3.one;
					obj.transform.localPosition = new Vector3(30, 20, 0);
					
					UISprite toSprite = navigation.GetComponent<UISprite>();
					UISprite food = obj.GetComponent<UISprite>();
					if (toSprite != null) {
						// Drawing the badge one depth above the button sprite keeps it on top.
						food.depth = toSprite.depth + 1;
					}
					if (num > 0) {
						UILabel label = obj.GetComponentInChildren<UILabel>();
						label.text = num.ToString();
						label.gameObject.SetActive(true);
					}
				}
			} else {
				if (numberflag != null) {
					Destroy(numberflag.gameObject);
				}
			}
		}
	}
	
	private void SetNavigationNewFlag(string name ,bool flag)
	{
		GameObject navigation = GetNavigation(name);
		if (navigation != null) {
			// Same pattern as SetNavigationFlag for the NewFlag badge, but showing it does not
			// remove an existing NumberFlag.
			mModel.SetNewFlag(name ,flag);
			
			Transform newflag = navigation.transform.Find("NewFlag");
			
			if (flag){
				if(newflag == null) {
					GameObject prefab = Load("NewFlag");
					GameObject obj = Instantiate(prefab) as GameObject;
					obj.name = "NewFlag";
					obj.transform.parent = navigation.transform;
					obj.transform.localScale = Vector3.one;
					obj.transform.localPosition = new Vector3(30, 20, 0);
					
					UISprite toSprite = navigation.GetComponent<UISprite>();
					UISprite food = obj.GetComponent<UISprite>();
					if (toSprite != null) {
						food.depth = toSprite.depth + 1;
					}
				}
			}else {
				if ( newflag != null) {
					Destroy(newflag.gameObject);
				}
			}
		}
	}
	
	private void SetNavigationLock(string name)
	{
		GameObject navigation = GetNavigation(name);
		if (navigation != null) {
			XmlOpenConditions xml = XmlModel.Get<XmlOpenConditions>(name);
			GameObject spLock = UnityHelper.GetObject(navigation, "Locker");
			// Below open_point, the Locker shows the unlock level; for example, open_point 25 at
			// level 20 shows 25. At or above it, the Locker hides. Every name passed here needs a
			// Locker child and an XmlOpenConditions row.
			if (GlobalModel.GetUser().level < xml.open_point) {
				NumberSprite number = UnityHelper.Get<NumberSprite>(spLock, "Number");
				number.Number = xml.open_point.ToString();
				spLock.SetActive(true);
			} else {
				spLock.SetActive(false);
			}
		}
	}
	
	private void OnNavigationLock()
	{
		SetNavigationLock("Equip");
		SetNavigationLock("Genuine");
		SetNavigationLock("Tactics");
		SetNavigationLock("Stone");
		SetNavigationLock("Linkage");
		SetNavigationLock("ArmyGroup");
		SetNavigationLock("Fate");
		SetNavigationLock ("Awake");
	}

	private void OnShowGuideArrow(object data)
	{
	}
	
	private void OnHideGuideArrow(object data)
	{
	}


  private void OnShowLevelUp(object data = null)
  {
	  // Locks are refreshed on every call, before the boss-battle check, so newly reached levels
	  // unlock buttons even during a boss battle.
	  OnNavigationLock ();
	  // During a boss battle it returns without clearing IsShowLevelUp, so the pending level-up is
	  // still there for InitEvent's check.
	  if (mHandUpModel.IsInBossBattle == true) {
		  return;
	  }

	  // Only users with is_newer 1 get the popup; its close callback opens cup play and rechecks
	  // the guide.
	  if(mGlobalModel.User.is_newer == 1)
	  {
        LevelupPopup.Show(delegate()
        {
			CupPlayController.Show (null);
			mModel.CheckGuide ();
        });
        mModel.IsShowLevelUp = false;
	  }
  }

	/// <summary>
	/// Monster
	/// </summary>
	/// <param name="pos">Position.</param>
	private CityMonster CreateMonster(int pos)
	{
		// Spawned under the monster container; InitSprite receives the place index, and clicks go
		// to OnClickMonster.
		GameObject prefab = Load ("CityMonster");
		GameObject go = NGUITools.AddChild (monster, prefab);
		CityMonster cityMonster = go.GetComponent<CityMonster>();
		cityMonster.InitSprite (pos);
		UIEventListener.Get (go).onClick = OnClickMonster;
		return cityMonster;
	}
	
	/// <summary>
	/// 点击怪兽
	/// </summary>
	/// <param name="go">Go.</param>
	private void OnClickMonster(GameObject go)
	{
		CityMonster cityMonster = go.GetComponent<CityMonster>();
		// Marked dead before the hunt request, so OnInitMonster, which skips dead monsters, does
		// not destroy it while the HuntMonster reply is pending.
		cityMonster.Lock ();
		cityMonster.isDead = true;
		mModel.DoHuntMonster (cityMonster.place);
	}

	private void OnClickMonsterBoss(GameObject go)
	{
		// The boss hides while the CityBoss module is open; a ShowMonsterBoss notification brings
		// it back.
		mCityBoss.gameObject.SetActive (false);
		ModuleManager.Show ("CityBoss");
	}
	
	/// <summary>
	/// 刷新navigation红点
	/// <param name="data">CityNavigationValue</param>
	/// </summary>
	private void OnUpdateFlag(object data)
	{
		// CityNavigationValue carries the navigation name, a bool value and a badge number; the
		// flag, new-flag, visibility and enable handlers all unpack it.
		CityNavigationValue value = data as CityNavigationValue;
		SetNavigationFlag (value.name, value.value, value.number);
	}
	
	/// <summary>
	/// OnUpdateNewFlag
	/// </summary>
	/// <param name="data">Data.</param>
	private void OnUpdateNewFlag(object data)
	{
		CityNavigationValue value = data as CityNavigationValue;
		SetNavigationNewFlag (value.name, value.value);
	}
	
	/// <summary>
	/// 刷新navigation显示与隐藏
	/// </summary>
	/// <param name="data">CityNavigationValue</param>
	private void OnUpdateVisible(object data)
	{
		CityNavigationValue value = data as CityNavigationValue;
		SetNavigationVisible (value.name, value.value);
	}
	
	/// <summary>
	/// 刷新navigation可点状态
	/// </summary>
	/// <param name="data">CityNavigationValue</param>
	private void OnUpdateEnable(object data)
	{
		CityNavigationValue value = data as CityNavigationValue;
		SetNavigationEnbale (value.name, value.value);
	}
	
	/// <summary>
	/// 刷新再线奖励显示
	/// </summary>
	/// <param name="data">剩余时间 int</param>
	private void OnUpdateTime(object data)
	{
		// Remaining online-reward time. A positive value is formatted by TimeHelper; 0 or below
		// shows the claimable text.
		int value = (int)data;
		if (value > 0) {
			mRewardLabel.text = TimeHelper.GetString (value);
		} else {
			mRewardLabel.text = "可領取";
		}
	}
	
	private void OnShowHandUpBattle(object data)
	{
		mHandUpContoller.ShowBattle ();
	}
	

	private void OnUpdatePowerChange(object data)
	{
		ASObject param = data as ASObject;
		long oldPower = (long)param["old"];
		long newPower = (long)param["new"];
		// The change is new minus old; for example, 1000 to 1250 gives 250, and negative changes
		// are shown too. Nothing is shown when there is no current module, while Battle is
		// current, or when the power did not change.
		long get = newPower - oldPower;
		if(ModuleManager.Current == null || ModuleManager.Current.name == "Battle")
		{
			return;
		}

	    if(get != 0)
	    {
			CityGetPowerAlert.Show(get);
	    }
	}
	
	private void OnUpdateHaspay(object data)
	{
		UserValue user = mGlobalModel.User;
		UISprite go = UnityHelper.GetSprite (anchorTop, "SubNavigations/FirstGift");

		// FirstGift is hidden without VIP content or once the user has paid (haspay 1); this
		// method never shows it again.
		if (!Config.IsShowVip) {
			go.gameObject.SetActive(false);
			return;
		}

		if (user.haspay == 1) {
			go.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// OnShowInvite
	/// </summary>
	private void OnShowInvite(object data)
	{
		// Skipped while the invite popup is open. When a group-war button is visible, the invite
		// moves right to x 50 and that button left to x -50, so both fit on the y 465 row.
		if(mInvitePopup == null){
			mInviteButton.gameObject.SetActive(true);
			if(mGroupWarSignButton.gameObject.activeSelf)
			{
				mInviteButton.transform.localPosition = new Vector3(50, 465, 0);
				mGroupWarSignButton.transform.localPosition = new Vector3(-50, 465, 0);
			}
			if(mGroupWarPartyButton.gameObject.activeSelf)
			{
				mInviteButton.transform.localPosition = new Vector3(50, 465, 0);
				mGroupWarPartyButton.transform.localPosition = new Vector3(-50, 465, 0);
			}
		}
	}
	
	/// <summary>
	/// OnHideInvite
	/// </summary>
	private void OnHideInvite(object data)
	{
		// Back to the centre of the row, so the next OnShowInvite starts from the single-button
		// layout.
		mInviteButton.transform.localPosition = new Vector3(0, 465, 0);
		mInviteButton.gameObject.SetActive(false);
	}
	
	private void OnInitMonster(object data)
	{
		// data is a per-place list: 1 spawns a monster at that index if none exists, and 0 removes
		// a living one. For example, [1, 0, 1] with nothing spawned yet creates places 0 and 2.
		// Dead monsters stay until their explosion finishes.
		List<int> monsters = data as List<int>;
		if (mMonsters == null) {
			mMonsters = new Dictionary<int, CityMonster> ();
		}
		for (int i = 0; i < monsters.Count; i++) {
			if (monsters[i] == 1 && !mMonsters.ContainsKey(i)) {
				mMonsters.Add(i, CreateMonster(i));
			} else if (monsters[i] == 0 && mMonsters.ContainsKey(i) && !mMonsters[i].isDead) {
				CityMonster monster = mMonsters[i];
				Destroy(monster.gameObject);
				mMonsters.Remove(i);
			}
		}
	}

	private void OnHuntMonster(object data)
	{
		ASObject ao = data as ASObject;
		// A result of 1 is a successful hunt; gold and silver default to 0 when the reply lacks
		// them.
		int result = (int)ao ["result"];
		int place = (int)ao ["place"];

		if (result == 1) {
			int gold = ao.ContainsKey ("gold") ? (int)ao ["gold"] : 0;
			int silver = ao.ContainsKey ("silver") ? (int)ao ["silver"] : 0;
			Vector3 v = Vector3.zero;
			// The reward flies toward the gold counter if any gold was won, otherwise toward the
			// silver counter.
			if (gold > 0) {
				GameObject obj = UnityHelper.GetObject(anchorTop, "Userinfo/GoldCoin");
				v = obj.transform.position ;
			} else {
				GameObject obj = UnityHelper.GetObject(anchorTop, "Userinfo/SilverCoin");
				v = obj.transform.position ;
			}
			if(mMonsters.ContainsKey(place)){
				// Removal from mMonsters and the next DoGetMonster request wait for the explosion
				// callback.
				mMonsters[place].Explode(gold, silver, v, delegate() {
					mMonsters.Remove(place);
					mModel.DoGetMonster();
				});
			}
			
		} else {
			if(mMonsters.ContainsKey(place)){
				// When a hunt does not succeed, the monster is unlocked and sent to a random spot.
				mMonsters[place].Unlock();
				mMonsters[place].RandomMove();
			}
		}
	}

	private void OnInitMonsterBoss(object data)
	{
		CityBossInfoValue cityBossInfoValue = data as CityBossInfoValue;
		// The boss object is created once and reused; later InitMonsterBoss notifications only
		// refresh its data.
		if (mCityBoss == null) {
			GameObject prefab = Load ("CityBoss");
			GameObject go = NGUITools.AddChild (monster, prefab);
			mCityBoss = go.GetComponent<CityBoss> ();
			UIEventListener.Get (go).onClick = OnClickMonsterBoss;
		}
		mCityBoss.Data = cityBossInfoValue;
	}

	private void OnShowMonsterBoss(object data)
	{
		if (mCityBoss != null) {
			mCityBoss.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// OnClickOther
	/// </summary>
	private void OnClickOther()
	{
		AudioManager.GetInstance().PlaySound("icon_button");
		// If the panel is open, its buttons tween to zero scale over 0.2 s and the panel is
		// deactivated by a one-shot handler when the tween finishes. If it is closed, it is
		// activated, reset to zero scale and tweened up to full size.
		if (mOtherNavigations.activeSelf) {
			TweenScale tween = TweenScale.Begin(mOtherButtons, 0.2f, Vector3.zero);
			tween.method = UITweener.Method.EaseOut;
			EventDelegate.Add(tween.onFinished, delegate() {
				mOtherNavigations.SetActive(false);
			}, true);
		} else {
			mOtherNavigations.SetActive(true);
			mOtherButtons.transform.localScale = Vector3.zero;
			TweenScale tween = TweenScale.Begin(mOtherButtons, 0.2f, Vector3.one);
			tween.method = UITweener.Method.EaseOut;
		}
	}
	
	/// <summary>
	/// OnClickInvite
	/// </summary>
	private void OnClickInvite()
	{
		// Only one popup at a time. Once the popup object is destroyed, Unity's null comparison
		// makes mInvitePopup null again, so a new one can open.
		if (mInvitePopup == null) {
			GameObject prefab = Load("CityInvitePopup");
			mInvitePopup = NGUITools.AddChild(gameObject, prefab);
		}
	}
	
	/// <summary>
	/// OnClickGroupWarSign
	/// </summary>
	private void OnClickGroupWarSign()
	{
		// Hiding resets the button to the centre, so OnShowInvite's side-by-side layout starts
		// fresh; ShowType 6 is set before ArmyGroup opens.
		mGroupWarSignButton.transform.localPosition = new Vector3(0, 465, 0);
		mGroupWarSignButton.gameObject.SetActive(false);
		ArmyGroupModel.ShowType = 6;
		ModuleManager.Show ("ArmyGroup");
	}


	private void OnClickGroupWarParty()
	{
		mGroupWarPartyButton.transform.localPosition = new Vector3(0, 465, 0);
		mGroupWarPartyButton.gameObject.SetActive(false);
		ArmyGroupModel.ShowType = 6;
		// Same as the sign button, but GroupWarModel.OPEN_TYPE is also set to 1 before ArmyGroup
		// opens.
		GroupWarModel.OPEN_TYPE = 1;
		ModuleManager.Show ("ArmyGroup");
	}
	
	/// <summary>
	/// OnClickFirstGift
	/// </summary>
	/// <param name="go">Go.</param>
	private void OnClickFirstGift(GameObject go)
	{
		AudioManager.GetInstance().PlaySound("icon_button");
		MoreActivityModel model = ModelManager.GetModel<MoreActivityModel>();
		// FirstGift stores its page in MoreActivityModel.defaultModule but opens HeroShowActivity.
		// The month-card, wishing and cornucopia handlers below store theirs and open
		// MoreActivity.
		model.defaultModule = "FirstCharge";
		ModuleManager.Show("HeroShowActivity");
	}
	
	//月卡
	private void OnClickMouthCard()
	{
		AudioManager.GetInstance().PlaySound("icon_button");
		MoreActivityModel model = ModelManager.GetModel<MoreActivityModel>();
		model.defaultModule = "MonthCard";
		
		ModuleManager.Show("MoreActivity");
	}

	// 特殊月卡新增
	private void OnClickSpecialMonthCard()
	{
		AudioManager.GetInstance().PlaySound("icon_button");
		MoreActivityModel model = ModelManager.GetModel<MoreActivityModel>();
		model.defaultModule = "SpecialMonthCard";
		ModuleManager.Show ("MoreActivity");
	}

	/// <summary>
	/// Ons the click goddesss wishing.
	/// </summary>
	private void OnClickGodWishing()
	{
		AudioManager.GetInstance().PlaySound("icon_button");
		MoreActivityModel model = ModelManager.GetModel<MoreActivityModel>();
		model.defaultModule = "GodWishing";
		ModuleManager.Show ("MoreActivity");
	}

	/// <summary>
	/// Ons the click cornucopia.
	/// </summary>
	private void OnClickCornucopia()
	{
		AudioManager.GetInstance().PlaySound("icon_button");
		MoreActivityModel model = ModelManager.GetModel<MoreActivityModel>();
		model.defaultModule = "Cornucopia";
		ModuleManager.Show ("MoreActivity");
	}
	
	/// <summary>
	/// OnClickOverlay
	/// </summary>
	/// <param name="go">Go.</param>
	private void OnClickOverlay(GameObject go)
	{
		OnClickOther();
	}
	
	/// <summary>
	/// OnClickNavigation
	/// </summary>
	private void OnClickNavigation()
	{
		// The button name is read now and captured, because the alert callback runs later, after
		// this click has been handled. Leaving TreasureMap asks for confirmation, and only a reply
		// of 1u closes the map through TreasureMapModel and then opens the module.
		string module = UIButton.current.name;
		GameObject current = ModuleManager.Current;
		if (current != null && current.name == "TreasureMap") {
			Alert.Show ("是否放棄組隊並離開當前介面？", "提示", 3u, null, (uint detail) => {
				if (detail == 1u) {
					TreasureMapModel model = ModelManager.GetModel<TreasureMapModel>();
					model.DoClose();
					ShowModule(module);
				}
			});
		} else {
			// Without TreasureMap open, the equip-promote popup is closed and the module opens at
			// once.
			EquipPromotePopup.Hide();
			ShowModule(module);
		}
	}

	private void OnClickHangUp(object name = null)
	{
		
		
		string module;
		// A null or empty name means a direct button click, so the pressed button's name is used;
		// OnShowHandUp passes a name in data instead.
		if(name == null || name.ToString() == string.Empty){
			module = UIButton.current.name;
		}else{
			module = name.ToString();
		}
		GameObject current = ModuleManager.Current;
		if (current != null && current.name == "TreasureMap") {
			Alert.Show ("是否放棄組隊並離開當前介面？", "提示", 3u, null, (uint detail) => {
				
				if (detail == 1u) {
					TreasureMapModel model = ModelManager.GetModel<TreasureMapModel>();
					model.DoClose();
					// Restores the hang-up music, anchor scale and width adjustment that
					// ShowModule removes when another module opens, then requests the battle list
					// before showing the module. ShowModule leaves these alone for HangUp and
					// Chat.
					AudioManager.GetInstance().PlayMusic((!Config.IsShowVip && Config.TextureType > 0)?"dungeon_bg1_" + Config.TextureType:"dungeon_bg1", true);
					anchorHangUp.transform.localScale = Vector3.one;
					anchorHangUp.GetComponent<UIFullWidthAdjustor> ().ReStart ();
					mHandUpModel.DoHandUpBattleList();
					ShowModule(module);
				}
			});
		} else {
			EquipPromotePopup.Hide();
			
			AudioManager.GetInstance().PlayMusic((!Config.IsShowVip && Config.TextureType > 0)?"dungeon_bg1_" + Config.TextureType:"dungeon_bg1", true);
			anchorHangUp.transform.localScale = Vector3.one;
			anchorHangUp.GetComponent<UIFullWidthAdjustor> ().ReStart ();
			mHandUpModel.DoHandUpBattleList();
			ShowModule(module);
		}
		
	}
	
	private void ShowModule(string module)
	{
		// Level gate: a module whose open condition is above the user's level shows point_out and
		// opens nothing; for example, open_point 30 at level 28 blocks. Modules without a row open
		// freely.
		if (mConfig.ContainsKey(module)) {
			XmlOpenConditions xml = mConfig[module] as XmlOpenConditions;
			if (xml.open_point > GlobalModel.GetUser().level) {
				LabelAlert.Show(xml.point_out);
				return;
			}
		}
		
		AudioManager.GetInstance().PlaySound("icon_button");
		// Any module except HangUp and Chat switches to the main music, shrinks the hang-up anchor
		// to zero scale and stops its auto mode.
		if (module != "HangUp" && module != "Chat") {
			AudioManager.GetInstance().PlayMusic((!Config.IsShowVip && Config.TextureType > 0)?"main_bg_" + Config.TextureType:"main_bg", true);
			anchorHangUp.transform.localScale = Vector3.zero;
			mHandUpContoller.StopAuto();
		}

		// The More panel and these popups are closed before every module switch that passes the
		// gate.
		mOtherNavigations.SetActive(false);			
		HeroStrengthenPopup.Hide();
		HeroRelivePopup.Hide();
		TreasureRefinePopup.Hide();
		GenuineStrengController.Hide ();
		
		ModuleManager.Show (module);
	}

	private void OnShowHandUp(object data)
	{
		OnClickHangUp (data);
	}

	private void OnHideHandUp(object data)
	{
		// The music is switched even when ShowModule stopped at the level gate.
		string name = (string)data;
		ShowModule (name);
		AudioManager.GetInstance().PlayMusic((!Config.IsShowVip && Config.TextureType > 0)?"main_bg_" + Config.TextureType:"main_bg", true);
	}

	private void OnShowHandUpIcon(object data)
	{
		bool isShow = (bool)data;
		mBtnHandUp.gameObject.SetActive (isShow);
	}
	#region Coruntine

	private IEnumerator DelayCheckRedDot()
	{
		// Started 3 seconds after InitEvent, with a second between steps, so the arena, activity
		// dungeon, hero rank and snatch treasure requests go out about 4, 5, 6 and 7 seconds in.
		// Each is sent only if the user's level meets its open_point.
		yield return new WaitForSeconds(1);
		XmlOpenConditions areaXml = XmlModel.Get<XmlOpenConditions>("Arena");
		if (GlobalModel.GetUser().level >= areaXml.open_point)
		{
			ModelManager.GetModel<ArenaModel>().DoExchangeList();
		}
		
		yield return new WaitForSeconds(1);
		XmlOpenConditions activityDungeonXml = XmlModel.Get<XmlOpenConditions>("ActivityDungeon3");
		if (GlobalModel.GetUser().level >= activityDungeonXml.open_point)
		{
			ModelManager.GetModel<DungeonModel>().DoGetActivityFuben();
		}

		yield return new WaitForSeconds(1);
		XmlOpenConditions xmlHeroRank = XmlModel.Get<XmlOpenConditions>("HeroRank");
		if (xmlHeroRank != null && GlobalModel.GetUser().level >= xmlHeroRank.open_point)
		{
			ModelManager.GetModel<HeroRankModel>().DoOpenHeroRank();
		}

		yield return new WaitForSeconds(1);
		XmlOpenConditions xmlSnatchTreasure = XmlModel.Get<XmlOpenConditions> ("SnatchTreasure");
		if (xmlSnatchTreasure != null && GlobalModel.GetUser().level >= xmlSnatchTreasure.open_point) {
			ModelManager.GetModel<SnatchTreasureModel> ().DoGetFragmentList (1, 0);
		}
	}
	#endregion
}
