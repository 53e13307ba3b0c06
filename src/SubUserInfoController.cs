/*
 * Shows one shared status strip with the user's power, silver, gold, level and experience, plus an
 * optional counter for an extra resource. The static Show builds the strip from a prefab on its
 * first call. Later calls move it under a new parent, reapply its settings and ask for a refresh.
 * Hide, Depth and Reset act on that same instance. CommitData reads GlobalModel.User whenever the
 * model posts either of two notifications. It compares power and silver with the values kept from
 * the last refresh, so it can flash a coloured change label and pulse the number.
 */
using UnityEngine;
using NotificationEx;

public class SubUserInfoController : UIAutoCommitBehaviour 
{
	protected GameObject mGoLevel;
	protected GameObject mGoPower;
	protected GameObject mGoExtra;
	
	protected UILabel mWarPower;
	protected UILabel mSilver;
	protected UILabel mGold;
	protected UIProgressBar mProgress;
	
	protected NumberSprite mLevel;
	protected UILabel mLblProgress;
	protected UILabel mLblExtra;
	protected UISprite mSprExtra;

    private UILabel mLblSilverAdd;
    private UILabel mLblPowerAdd;

	/// <summary>
	/// Extra-resource settings copied in by Show. They are a type code, an id and a fallback count,
	/// and the extra counter is filled only when both the type code and the id are positive.
	/// </summary>
	protected int mBid;
	protected int mId;
	protected long mNum;
	/// <summary>
	/// Picks the layout in CommitData: LEVEL shows the level block, and any other value shows the
	/// extra block.
	/// </summary>
	protected SubUserInfoType mType;
	
	/// <summary>
	/// Last values shown, kept so the next refresh can show the signed change. Both start at zero;
	/// the first refresh shows no change, as its labels are still empty.
	/// </summary>
	private long mCurPower = 0;
	private long mCurSilver = 0;

	/// <summary>
	/// Panel depth passed to the last Show, which Reset restores after Depth has changed it.
	/// </summary>
	private int mDepth = 0;
	
    /// <summary>
    /// Single instance shared by every static call, created once and then reused.
    /// </summary>
    private static SubUserInfoController mInstance = null;
	protected GlobalModel mGlobalModel;
	
	protected override void Start()
	{
		mGoLevel = UnityHelper.GetObject(this.transform, "Level");
		mGoPower = UnityHelper.GetObject(this.transform, "PowerValue");
		mGoExtra = UnityHelper.GetObject(this.transform, "Extra");
		
		mGlobalModel = ModelManager.GetModel<GlobalModel>();
		// Both notifications run the same refresh.
		mGlobalModel.AddObserver("UpdateUserAfter", OnUpdateUser);
		mGlobalModel.AddObserver("UpdateDirect", OnUpdateUser);
		
		mWarPower = UnityHelper.Get<UILabel>(transform, "PowerValue");
		mGold = UnityHelper.Get<UILabel>(transform, "GoldValue");
		mSilver = UnityHelper.Get<UILabel>(transform, "SilverValue");
		
		mLevel = UnityHelper.Get<NumberSprite>(mGoLevel, "Level/Number");
		mProgress = UnityHelper.Get<UIProgressBar>(mGoLevel, "ExpProgress");
		mLblProgress = UnityHelper.GetLabel(mProgress, "Label");
		mLblExtra = UnityHelper.GetLabel(mGoExtra, "Label");
		mSprExtra = UnityHelper.GetSprite(this.transform, "Extra");

        mLblSilverAdd = UnityHelper.GetLabel(this.transform, "SilverAdd");
        mLblPowerAdd = UnityHelper.GetLabel(this.transform, "PowerAdd");
        base.Start();
	}

    /// <summary>
    /// Unsubscribes from the model; the null check covers an object destroyed before Start ran.
    /// </summary>
    private void OnDestroy()
    {
        if (mGlobalModel != null)
        {
            mGlobalModel.RemoveObserver("UpdateUserAfter", OnUpdateUser);
            mGlobalModel.RemoveObserver("UpdateDirect", OnUpdateUser);
        }
    }

	private void OnUpdateUser(object data)
	{
		CommitData();
	}

	
	protected override void CommitData()
	{
		UserValue User = mGlobalModel.User;

        // Power is compared before its label is written, so the very first refresh, while the
        // label is still empty, shows no change indicator. Example: 1200 to 1150 shows red "50",
        // because the minus sign is stripped and the colour carries the direction.
        if (mWarPower.text != string.Empty &&
            User.battle_num != mCurPower)
        {
            mLblPowerAdd.alpha = 1;
            mLblPowerAdd.text = (User.battle_num > mCurPower ? ColorConfig.GreenString : ColorConfig.RedString) + (User.battle_num - mCurPower).ToString().Replace("-", string.Empty);
            TweenAlpha.Begin(mLblPowerAdd.gameObject, 1f, 0f);
            // Pulses the number to 0.8 and then to 0.7, so 0.7 is its resting scale.
            TweenScale scale = TweenScale.Begin(mWarPower.gameObject, 0.2f, new Vector3(0.8f, 0.8f, 0.8f));
            EventDelegate.Add(scale.onFinished, () =>
                {
                    TweenScale.Begin(mWarPower.gameObject, 0.2f, new Vector3(0.7f, 0.7f, 0.7f));
                });
        }
		mWarPower.text = StringHelper.FormatNumber(User.battle_num);

        // Same change indicator for silver: going from 500 to 800 shows a green "300", and the
        // number pulses to 1.2 and then back to 1.
        if (mSilver.text != string.Empty &&
            User.silver != mCurSilver)
        {
            mLblSilverAdd.alpha = 1;
            mLblSilverAdd.text = (User.silver > mCurSilver ? ColorConfig.GreenString : ColorConfig.RedString) + (User.silver - mCurSilver).ToString().Replace("-", string.Empty);
            TweenAlpha.Begin(mLblSilverAdd.gameObject, 1f, 0f);
            TweenScale scale = TweenScale.Begin(mSilver.gameObject, 0.2f, new Vector3(1.2f, 1.2f, 1.2f));
            EventDelegate.Add(scale.onFinished, () =>
            {
                TweenScale.Begin(mSilver.gameObject, 0.2f, Vector3.one);
            });
        }

		mSilver.text = StringHelper.FormatNumber(User.silver);
		mGold.text = User.gold.ToString();
		// Floored percentage: exp 45 of max_exp 120 is 37.5, shown as 37%.
		mLblProgress.text = Mathf.FloorToInt(User.exp / (float)User.max_exp * 100) + "%";
		mProgress.value = User.exp / (float)User.max_exp;
		mLevel.Number = User.level.ToString();
		
		// When either value is zero, the extra icon and label keep whatever they showed before.
		if (mBid > 0 && mId > 0)
		{
			// For RESOURCE, the icon comes from the DirectIcon atlas by the item's head_icon, and
			// the text depends on the id.
			if (mBid == (int)DirectType.RESOURCE)
			{
				XmlResourceBaseCell item = XmlModel.Get<XmlResourceBaseCell>(mId);
				// Returning here also skips the layout switch and the update of the stored power
				// and silver below.
				if (item == null)
					return;
				
				GameObject rootPrefab = AssetManager.LoadAtCommon("DirectIcon");
				UIAtlas atlas = rootPrefab.GetComponent<UIAtlas>();
				
				mSprExtra.atlas = atlas;
				mSprExtra.spriteName = item.head_icon;
				// Id 99905 swaps in a sprite from the Controls atlas and shows a current/max pair.
				// Ids 99922 and 99906 show other user fields, and any other id shows the count
				// passed to Show.
				if (99905 == mId)
				{
					rootPrefab = AssetManager.LoadAtCommon("Controls");
					atlas = rootPrefab.GetComponent<UIAtlas>();
					mSprExtra.atlas = atlas;
					mSprExtra.spriteName = "endurace";
					mLblExtra.text = GlobalModel.GetUser().endurace + "/" + GlobalModel.GetUser().endu_max;
				}
                else if (99922 == mId)
                {
                    mLblExtra.text = StringHelper.FormatNumber(GlobalModel.GetUser().godjade);
                }
                else if (99906 == mId)
                {
                    mLblExtra.text = StringHelper.FormatNumber(GlobalModel.GetUser().seyen);
                }
                else
                {
                    mLblExtra.text = StringHelper.FormatNumber(mNum);
                }
			}
			else if (mBid == (int)DirectType.RESOURCE_FRAGMENT)
			{
				XmlItemDirect item = XmlModel.Get<XmlItemDirect>(mId);
				if (item == null)
					return;
				
				GameObject rootPrefab = AssetManager.LoadAtCommon("DirectIcon");
				UIAtlas atlas = rootPrefab.GetComponent<UIAtlas>();
				
				mSprExtra.atlas = atlas;
				mSprExtra.spriteName = item.head_icon;
	
				DirectValue direct = mGlobalModel.GetDirectByID(mId);
				mLblExtra.text = direct == null ? "0" : direct.num.ToString();
			}
		}
		
		if (mType == SubUserInfoType.LEVEL)
		{
			mGoLevel.gameObject.SetActive(true);
			mGoPower.transform.localPosition = new Vector3(-76.4f, -5, 0);
			mGoExtra.gameObject.SetActive(false);
		}
		else
		{
			mGoLevel.gameObject.SetActive(false);
			mGoPower.transform.localPosition = new Vector3(-242.7f, -5, 0);
			mGoExtra.gameObject.SetActive(true);
		}
		
		// Runs after the percentage is set, so at max level it overrides that text with "Max" and
		// fills the bar.
		if (User.level == User.max_level)
		{
			mLblProgress.text = "Max";
			mProgress.value = 1;
		}

		// Kept so the next refresh can compute the change against them.
		mCurPower = User.battle_num;
		mCurSilver = User.silver;
	}
	
		
	/// <summary>
	/// The defaults give depth 32, a position 70 units below the parent's origin, the LEVEL layout
	/// and no extra resource.
	/// </summary>
	public static void Show(Transform tran, 
		int Depth = 32, 
		int Ypos = -70,
		SubUserInfoType type = SubUserInfoType.LEVEL,
		int bid = 0,
		int id = 0,
		long num = 0)
	{
		if (mInstance == null)
		{
			GameObject prefab = AssetManager.LoadAtControls("SubUserInfoBattle");
			GameObject subUserInfo = Object.Instantiate(prefab) as GameObject;
			subUserInfo.transform.parent = tran;
			subUserInfo.transform.localPosition = new Vector3(0, Ypos, 0);
			subUserInfo.transform.localScale = Vector3.one;
			subUserInfo.GetComponent<UIPanel>().depth = Depth;
			
			mInstance = subUserInfo.GetComponent<SubUserInfoController>();
		}

		// Every call, first or not, re-parents the instance, reapplies depth and settings, and
		// then InvalidNow asks for a redraw.
		mInstance.gameObject.SetActive(true);
		mInstance.gameObject.transform.parent = tran;
		mInstance.gameObject.transform.localScale = Vector3.one;
		mInstance.gameObject.transform.localPosition = new Vector3(0, Ypos, 0);
		
		mInstance.gameObject.GetComponent<UIPanel>().enabled = true;
		mInstance.gameObject.GetComponent<UIPanel>().depth = Depth;

		mInstance.enabled = true;
		mInstance.mType = type;
		mInstance.mBid = bid;
		mInstance.mId = id;
		mInstance.mNum = num;
		mInstance.mDepth = Depth;

		mInstance.InvalidNow();
	}
	
	
	/// <summary>
	/// Only deactivates the strip; the instance is kept for the next Show.
	/// </summary>
	public static void Hide()
	{
		if (mInstance != null)
		{
			mInstance.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Changes the panel depth without touching mDepth, so Reset can return to the depth from Show.
	/// </summary>
	public static void Depth(int depth)
	{
		if (mInstance != null)
		{
			mInstance.gameObject.GetComponent<UIPanel>().depth = depth;
		}
	}

	public static void Reset()
	{
		if (mInstance != null)
		{
			mInstance.gameObject.GetComponent<UIPanel>().depth = mInstance.mDepth;
		}
	}
}
