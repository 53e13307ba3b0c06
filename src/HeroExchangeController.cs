/*
 * Drives the hero exchange screen. The player picks a hero to exchange, the server returns target
 * heroes and prices, and the player picks a target and confirms. Button clicks check the local
 * selection, then call HeroExchangeModel. The model's two success notifications update the labels
 * and the centre view. Events from the centre view arrive in Handler, which Start passes to
 * HeroExchangeCenterController.
 */
using UnityEngine;


public class HeroExchangeController : Controller {
	private GameObject mGoTop;
	private GameObject mGoCenter;
	private GameObject mGoBottom;
	private UIButton mBtnDisplaceList;
	private UILabel mLblDisplacePrice;
	private UILabel mLblRefreshPrice;
	private UILabel mLblTips;

	private HeroExchangeModel mHeroExchangeModel;

	private HeroValue mSelectedHero;
	/// <summary>
	/// The hero ID of the target the player tapped; 0 means none is chosen.
	/// </summary>
	private int mTargetHeroId;

	private HeroExchangeCenterController mHeroExchangeCenterController;

	public HeroExchangeController() {
	}

	protected override void Start() {
		mGoTop = UnityHelper.GetObject(transform, "Top");
		mGoCenter = UnityHelper.GetObject(transform, "Center");
		mGoBottom = UnityHelper.GetObject(transform, "Bottom");
		mBtnDisplaceList = UnityHelper.GetButton(mGoTop, "DisplaceList");
		mLblDisplacePrice = UnityHelper.GetLabel(mGoBottom, "Displace/Price");
		mLblRefreshPrice = UnityHelper.GetLabel(mGoBottom, "Refresh/Price");
		mLblTips = UnityHelper.GetLabel(mGoBottom, "Tips2");

		UnityHelper.GetLabel(mGoBottom, "Displace/Label").text = "轉化";
		UnityHelper.GetLabel(mGoBottom, "Refresh/Label").text = "重新整理";

		EventDelegate.Add(mBtnDisplaceList.onClick, OnClickDisplaceList);
		EventDelegate.Add(UnityHelper.GetButton(mGoBottom, "Displace").onClick, OnClickDisplace);
		EventDelegate.Add(UnityHelper.GetButton(mGoBottom, "Refresh").onClick, OnClickRefresh);

		mHeroExchangeModel = ModelManager.GetModel<HeroExchangeModel>();

		mHeroExchangeModel.AddObserver("ON_PUT_HERO_INTO_EXCHANGE_SUCCEED", OnPutHeroIntoExchangeSucceed);
		mHeroExchangeModel.AddObserver("ON_PUT_HERO_EXCHANGE_SUCCEED", OnPutHeroExchangeSucceed);
		mHeroExchangeCenterController = UnityHelper.Get<HeroExchangeCenterController>(transform, "Center");
		// The centre view passes this same handler on to its target slots.
		mHeroExchangeCenterController.Handler = Handler;

		UITexture tex = UnityHelper.Get<UITexture>(transform, "Background");
		tex.width = (int) Config.RealWidth;
		tex.height = (int) Config.RealHeight;
		base.Start();
	}

	protected override void OnDestroy() {
		if (mHeroExchangeModel != null) {
			mHeroExchangeModel.RemoveObserver("ON_PUT_HERO_INTO_EXCHANGE_SUCCEED", OnPutHeroIntoExchangeSucceed);
			mHeroExchangeModel.RemoveObserver("ON_PUT_HERO_EXCHANGE_SUCCEED", OnPutHeroExchangeSucceed);
		}
	}

	private void OnPutHeroIntoExchangeSucceed(object data) {
		XmlHero xmlHero = XmlModel.Get<XmlHero>(mSelectedHero.hero_id);
		// Prices and targets depend on the selected hero's qualifications. A value of 12 uses
		// gold[2] for refresh, gold[0] for exchange and quatw for targets; any other value uses
		// gold[3], gold[1] and quath.
		mLblRefreshPrice.text = "{daoju_05}" + (xmlHero.qualifications == 12 ? 
			mHeroExchangeModel.HeroExchangeListValue.listvo.gold[2] : mHeroExchangeModel.HeroExchangeListValue.listvo.gold[3]);
		mLblDisplacePrice.text = "{daoju_05}" + (xmlHero.qualifications == 12 ?
			mHeroExchangeModel.HeroExchangeListValue.listvo.gold[0] : mHeroExchangeModel.HeroExchangeListValue.listvo.gold[1]);
		
		// Cleared because the target list has just been replaced, so the player must pick a target
		// again.
		mTargetHeroId = 0;
		mHeroExchangeCenterController.SetHeroTarget(xmlHero.qualifications == 12 ? mHeroExchangeModel.HeroExchangeListValue.listvo.quatw : mHeroExchangeModel.HeroExchangeListValue.listvo.quath);
		// Called after the text changes so the UIAddSpriteAtLabel component updates for the new
		// text.
		mLblRefreshPrice.GetComponent<UIAddSpriteAtLabel>().Refresh();
		mLblDisplacePrice.GetComponent<UIAddSpriteAtLabel>().Refresh();
		mLblTips.text = ColorConfig.GreenString + "當日剩餘重新整理次數: " + mHeroExchangeModel.HeroExchangeListValue.listvo.num;
	}

	private void OnPutHeroExchangeSucceed(object data) {
		mSelectedHero = null;
		mTargetHeroId = 0;
		// Returns the centre view to its empty state with the add button shown.
		mHeroExchangeCenterController.CleanHero();
		LabelAlert.Show("置換成功");
	}

	private void OnClickDisplaceList() {
		if (mSelectedHero == null) {
			LabelAlert.Show("請先選擇被置換英雄");
			return;
		}
		XmlHero xmlHero = XmlModel.Get<XmlHero>(mSelectedHero.hero_id);
		HeroExchangeListPopup.Show(xmlHero.qualifications);
	}

	private void OnClickDisplace() {
		if (mSelectedHero == null) {
			LabelAlert.Show("請先選擇被置換英雄");
			return;
		}
		if (mTargetHeroId == 0) {
			LabelAlert.Show("請先選擇目標置換英雄");
			return;
		}
		// Needs both a selected hero and a target; the request sends the hero's htid and the
		// target hero ID.
		mHeroExchangeModel.DoPutHeroExchange(mSelectedHero.htid, mTargetHeroId);
	}

	private void OnClickRefresh() {
		if (mSelectedHero == null) {
			LabelAlert.Show("請先選擇被置換英雄");
			return;
		}
		// Sends the same request as the first put, but with 1 instead of 0 as the last argument.
		mHeroExchangeModel.DoPutHeroIntoExchange(mSelectedHero.htid, 1, 1);
	}

	private void Handler(string name, object data) {
		if (name == "DO_PUT_HERO_INTO_EXCHANGE") {
			HeroValue heroValue = data as HeroValue;
			mSelectedHero = heroValue;
			// Choosing a hero sends the put request at once, and OnPutHeroIntoExchangeSucceed then
			// fills the targets.
			mHeroExchangeModel.DoPutHeroIntoExchange(heroValue.htid, 1, 0);
		}
		else if (name == "OnClickHero") {
			// Target slots send their hero ID as an int, which is stored and then highlighted.
			mTargetHeroId = (int)data;
			mHeroExchangeCenterController.ShowEffect(mTargetHeroId);
		}
	}
}
