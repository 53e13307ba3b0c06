/*
 * Fills the main user panel from GlobalModel.User: head icon, nickname, level, currencies,
 * experience bar, endurance, vit, ability, VIP digits and a family-war logo. Start looks up the
 * widgets, instantiates the FamilyWarLogo prefab next to the nickname, subscribes to three
 * GlobalModel notifications and calls InvalidNow. "UpdateUserAfter" calls InvalidNow for a full
 * pass through CommitData, while the image and huid updates only touch the head icon, or the logo
 * and the nickname's position.
 */
using UnityEngine;
using ASGame;

public class UserController : UIAutoCommitBehaviour
{
	private UISprite mHeadIcon;
	private UILabel mNickName;
    private NumberSprite mLevel;
	private UILabel mSilverCoin;
	private UILabel mGoldCoin;
	private UILabel mExperience;
	private UILabel mVit;
	private UILabel mEndurace;
    private UISprite mVipNumber1;
    private UISprite mVipNumber2;
    private UILabel mAbility;
    private UIProgressBar mExpProgress;
    private FamilyWarLogo mFamilyWarLogo;

	private GlobalModel mGlobalModel;

	protected override void Start()
	{
		mHeadIcon = UnityHelper.Get<UISprite>(transform ,"HeadInfo/HeadIcon" );
		mNickName = UnityHelper.Get<UILabel>(transform, "NickName");
        mLevel = UnityHelper.Get<NumberSprite>(transform, "Level/Number");
		mSilverCoin = UnityHelper.Get<UILabel>(transform, "SilverCoin");
		mGoldCoin = UnityHelper.Get<UILabel>(transform, "GoldCoin");
		mExperience = UnityHelper.Get<UILabel>(transform, "ExpProgress/Label");
		mVit = UnityHelper.Get<UILabel>(transform ,"VitValue");
		mEndurace =UnityHelper.Get<UILabel>(transform, "EnduValue");
        mVipNumber1 = UnityHelper.Get<UISprite>(transform, "Vip/Num1");
        mVipNumber2 = UnityHelper.Get<UISprite>(transform, "Vip/Num2");
        mExpProgress = UnityHelper.Get<UIProgressBar>(transform, "ExpProgress");
        mAbility = UnityHelper.Get<UILabel>(transform, "Ability/Number");

        GameObject obj = AssetManager.LoadAtModule("FamilyWarLogo" , "Controls");
        GameObject go = (GameObject)GameObject.Instantiate(obj);
        // The logo shares the nickname's parent, at unit scale, so it can be positioned beside the
        // nickname in the same coordinates.
        go.transform.parent = mNickName.parent.transform;
        go.transform.localScale = Vector3.one;
        mFamilyWarLogo = go.GetComponent<FamilyWarLogo>();

		mGlobalModel = ModelManager.GetModel<GlobalModel> ();		
		mGlobalModel.AddObserver ("UpdateUserAfter" , new NotificationObserver(OnUpdateUser));
		mGlobalModel.AddObserver ("UpdateUserImage" , new NotificationObserver(OnUpdateImage));
		mGlobalModel.AddObserver ("UpdateHuid" , new NotificationObserver(OnUpdateHuid));

        GameObject vip = UnityHelper.GetObject(transform, "Vip");
        // The VIP block's visibility is set once in Start from Config.IsShowVip.
        vip.SetActive(Config.IsShowVip);

        GameObject ability = UnityHelper.GetObject(transform, "Ability");
        UIEventListener.Get(ability).onClick = OnClickAbility;

		base.Start ();
		InvalidNow ();
	}
	
	private void OnDestroy()
	{
		if (mGlobalModel != null)
		{
            mGlobalModel.RemoveObserver("UpdateUserAfter", new NotificationObserver(OnUpdateUser));
			mGlobalModel.RemoveObserver ("UpdateUserImage" , new NotificationObserver(OnUpdateImage));
			mGlobalModel.RemoveObserver ("UpdateHuid" , new NotificationObserver(OnUpdateHuid));
			mGlobalModel = null;
		}
    }

    /// <summary>
    /// NGUI sends OnClick to this object's collider; clicking the panel opens the user popup.
    /// </summary>
    private void OnClick()
    {
        UserPopup.Show();
    }

	protected override void CommitData()
    {
        UserValue user = mGlobalModel.User;
        XmlHero hero = XmlModel.Get<XmlHero>(user.hero_id);
        string vip = user.vip_lv.ToString();
		mHeadIcon.spriteName = hero.head_icon;
		mNickName.text = user.nickname;
        mLevel.Number = user.level.ToString();
		mSilverCoin.text = StringHelper.FormatNumber(user.silver);
		mGoldCoin.text = user.gold.ToString();
		mExperience.text = user.exp + "/" + user.max_exp;
        mAbility.text = StringHelper.FormatNumber(user.battle_num);
        ///耐力
        if (user.endurace >= user.endu_max)
        {
            // At or above the cap, the current value is shown in red; for example, 120 of 100
            // becomes "[ff0000]120[-]/100". Orders below follow the same rule.
            mEndurace.text = "[ff0000]" + user.endurace + "[-]/" + user.endu_max;
        }
        else
        {
            mEndurace.text = user.endurace + "/" + user.endu_max;
        }
        /// 精力
        if (user.orders >= user.orders_max)
        {
            mVit.text = "[ff0000]" + user.orders + "[-]/" + user.orders_max;
        }
        else
        {
            mVit.text = user.orders + "/" + user.orders_max;
        }
        // Progress fraction, for example exp 50 of 200 gives 0.25; at max level, the check at the
        // end overrides this with 1 and replaces the text with "Max".
        mExpProgress.value = (float)user.exp / (float)user.max_exp;
        mFamilyWarLogo.Depth = mNickName.depth;

        mFamilyWarLogo.Data = GlobalModel.GetUser().huid;
        // An empty huid moves the nickname 13 units further left. The logo then sits 20 units past
        // the nickname's right side, using its current width, and 2 units up.
        if (GlobalModel.GetUser().huid == "")
            mNickName.transform.localPosition = new Vector3(-213f, -196f, 0f);
        else
            mNickName.transform.localPosition = new Vector3(-200f, -196f, 0f);   
        mFamilyWarLogo.transform.localPosition = new Vector3(mNickName.transform.localPosition.x + mNickName.width + 20, mNickName.transform.localPosition.y + 2, 0);

        // vip_lv as text selects the digit sprites: 7 uses one sprite at x 18, while 12 uses two,
        // with the first moved to x 13. Three or more digits match neither branch and leave the
        // sprites as they were.
        if (vip.Length == 1)
        {
            mVipNumber1.spriteName = "b_vip_" + vip[0];
            mVipNumber1.transform.localPosition = new Vector3(18, 0, 0);
            mVipNumber2.gameObject.SetActive(false);
        }
        else if (vip.Length == 2)
        {
            mVipNumber1.spriteName = "b_vip_" + vip[0];
            mVipNumber1.transform.localPosition = new Vector3(13, 0, 0);
            mVipNumber2.spriteName = "b_vip_" + vip[1];
            mVipNumber2.gameObject.SetActive(true);
        }

	    // Runs last so it overrides the experience text and bar set above.
	    if (user.level == user.max_level)
	    {
	        mExperience.text = "Max";
	        mExpProgress.value = 1;
	    }
	}
	
	private void OnUpdateUser(object data)
	{
		InvalidNow ();
	}
	
	private void OnUpdateImage(object data)
	{
        // Updates only the head icon, without a full CommitData pass.
        XmlHero hero = XmlModel.Get<XmlHero>(mGlobalModel.User.hero_id);
        mHeadIcon.spriteName = hero.head_icon;
	}
	
	private void OnUpdateHuid(object data)
	{
		UserValue user = mGlobalModel.User;
		mFamilyWarLogo.Data = user.huid;

        // These offsets match the ones in CommitData, so the nickname sits in the same place
        // whichever of the two ran last.
        if (user.huid == "")
            mNickName.transform.localPosition = new Vector3(-213f, -196f, 0f);
        else
            mNickName.transform.localPosition = new Vector3(-200f, -196f, 0f);
        mFamilyWarLogo.transform.localPosition = new Vector3(mNickName.transform.localPosition.x + mNickName.width + 20, mNickName.transform.localPosition.y + 2, 0);

	}

    private void OnClickAbility(GameObject go)
    {
        ModuleManager.Show("AbilityRank");
    }
}
