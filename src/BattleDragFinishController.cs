/*
 * Builds a battle result popup with a victory panel of three draw cards and a defeat panel of
 * navigation buttons. CommitData runs InitView, InitEvent, InitTitle and InitData in that order,
 * and each later step uses widgets the earlier ones looked up. On victory, confirm and replay stay
 * disabled while ShowScaleItem pulses the cards in turn. The first card click in OnClickRender
 * stops the pulsing, hands out rewards from mData to the cards and re-enables the buttons. Every
 * button reports to eventHandler, using an event name for each action.
 */
using UnityEngine;

/// <summary>
/// 戰鬥結束彈出窗口：拖拽碎片版
/// </summary>
public class BattleDragFinishController : UIItemRenderer {
	
	//勝利對象
	private GameObject mVictory;
	//失敗對象
	private GameObject mDefeat;
	//彩條
	private GameObject mLight;
	//標題
	private UISprite mTitle;
	//自己的昵稱
	private UILabel mLeftName;
	//敵人的昵稱
	private UILabel mRightName;
	//自己的出戰力
	private UILabel mLeftAbility;
	//敵人的出戰力
	private UILabel mRightAbility;
	//勝利獎勵標題
	private UILabel mRewardTitle;
	//銀獎勵
	private UILabel mSilver;
	//經驗獎勵
	private UILabel mExp;
	//獎勵格子
	private UIBattleDrawItemRender[] mRenders;
	//再來一次
	private UIButton mAgain;
	//確認按鈕
	private UIButton mConfirm;
	//重播按鈕
	private UIButton mReplay;
	//動畫下標
	private int mTweenIndex;
	/// <summary>
	/// Set true by the first card click; it stops the ShowScaleItem loop at its next step.
	/// </summary>
	private bool mIsShow;
	
	//提交數據
	protected override void CommitData()
	{
		BattleRewardValue tVal = mData as BattleRewardValue;
		// If mData is not a BattleRewardValue, only the widgets and button events are set up.
		if (tVal != null) {
			InitView(tVal.result);
			InitEvent(tVal.result);
			InitTitle(tVal.result);
			InitData(tVal);
		} else {
			InitView(BattleResult.Victory);
			InitEvent(BattleResult.Victory);
		}
	}
	
	//初始化界面
	private void InitView(BattleResult result)
	{
		AudioManager.GetInstance().StopMusic();
		
		mVictory = UnityHelper.GetObject(transform, "Victory");
		mDefeat = UnityHelper.GetObject(transform, "Defeat");
		mTitle = UnityHelper.GetSprite(transform, "Background/Title");
		mLight = UnityHelper.GetObject(transform, "Background/Light");
		mLeftName = UnityHelper.GetLabel(transform, "UserInfo/LeftName");
		mRightName = UnityHelper.GetLabel(transform, "UserInfo/RightName");
		mLeftAbility = UnityHelper.GetLabel(transform, "UserInfo/LeftAbility");
		mRightAbility = UnityHelper.GetLabel(transform, "UserInfo/RightAbility");
		mRewardTitle = UnityHelper.GetLabel(transform, "Reward/Title");
		mSilver = UnityHelper.GetLabel(transform, "Reward/Silver");
		mExp = UnityHelper.GetLabel(transform, "Reward/Exp");
		mAgain = UnityHelper.GetButton(transform, "Button/Again");
		mConfirm = UnityHelper.GetButton(transform, "Button/Confirm");
		mReplay = UnityHelper.GetButton(transform, "Button/Replay");
		
		if (result == BattleResult.Victory) {
			mVictory.SetActive(true);
			mDefeat.SetActive(false);
		} else {
			mVictory.SetActive(false);
			mDefeat.SetActive(true);
			
			UserValue tUserValue = GlobalModel.GetUser();
			GameObject tFirstChargeGameObject = UnityHelper.GetObject(mDefeat, "Navigation/FirstCharge");
			GameObject tGenuineGameObject = UnityHelper.GetObject(mDefeat, "Navigation/Genuine");
			XmlOpenConditions tConditiones = XmlModel.Get<XmlOpenConditions>("Genuine");
			// The first-charge button shows whenever haspay is not 1. The Genuine button shows
			// only when first-charge is hidden and the user level reaches open_point. For example,
			// haspay 1, level 30 and open_point 25 hide FirstCharge and show Genuine.
			tFirstChargeGameObject.SetActive(tUserValue.haspay != 1);
			tGenuineGameObject.SetActive(!tFirstChargeGameObject.activeSelf && tUserValue.level >= tConditiones.open_point);
		}
	}
	
	//初始化事件
	private void InitEvent(BattleResult result)
	{
		EventDelegate.Add(mAgain.onClick, OnClickAgain);
		EventDelegate.Add(mConfirm.onClick, OnClickConfirm);
		EventDelegate.Add(mReplay.onClick, OnClickReplay);
		
		if (result == BattleResult.Victory) {
			GameObject tGameObject = UnityHelper.GetObject(mVictory, "Items");
			// The true argument also collects inactive renderers, and each card's click is routed
			// to OnClickRender.
			mRenders = tGameObject.GetComponentsInChildren<UIBattleDrawItemRender>(true);
			for (int i=0; i<mRenders.Length; ++i) {
				mRenders[i].eventHandler = OnClickRender;
			}
		} else {
			GameObject tGameObject = UnityHelper.GetObject(mDefeat, "Navigation");
			// Every button under Navigation shares OnClickNavigation, which tells them apart by
			// object name.
			UIButton[] tButtons = tGameObject.GetComponentsInChildren<UIButton>();
			for (int i=0; i<tButtons.Length; ++i) {
				EventDelegate.Add(tButtons[i].onClick, OnClickNavigation);
			}
		}
	}
	
	//初始化標題
	private void InitTitle(BattleResult result)
	{
		UIAtlas tAtlas = null;
		string tVoice = null;
		if (result == BattleResult.Victory) {
			tAtlas = AssetManager.Load<UIAtlas>(AssetURI.GetUIEffectsPath("BattleVictory"));
			UISprite tSprite = UnityHelper.GetSprite(mTitle, "Sprite");
			tSprite.gameObject.SetActive(true);
			tSprite.atlas = tAtlas;
			tSprite.spriteName = "single";
			
			GameObject tEffect = AssetManager.Load(AssetURI.GetEffectPath("130123"));
			GameObject tGameObject = GameObject.Instantiate(tEffect) as GameObject;
			tGameObject.transform.parent = mTitle.transform;
			tGameObject.transform.localScale = Vector3.one;
			tGameObject.transform.localPosition = new Vector3(-8, -48, 0);
			mLight.SetActive(true);
			tVoice = "gamewon";
			
			// 防止側面滾動條遮擋特效，設置其層級最高
            UIAnimation animation = tGameObject.GetComponent<UIAnimation>();
            animation.depth = 3;
			animation.onFinished = delegate() {
				UIDelayCall.Begin(tGameObject, 1f, animation.Play);
			};
			
			// The title sits at y 398 on victory and y 378 on defeat.
			mTitle.transform.localPosition = new Vector3(0, 398);
		} else {
			mLight.SetActive(false);
			tAtlas = AssetManager.Load<UIAtlas>(AssetURI.GetUIEffectsPath("BattleDefeat"));
			tVoice = "gameover";
			
			mTitle.transform.localPosition = new Vector3(0, 378);
		}
		mTitle.atlas = tAtlas;
		mTitle.spriteName = "0000000";
		// MakePixelPerfect resizes the title to the chosen sprite's native size.
		mTitle.MakePixelPerfect();
		
		AudioManager.GetInstance().PlaySound(tVoice);
	}
	
	//初始化內容
	private void InitData(BattleRewardValue val)
	{
		mLeftName.text = val.leftName;
		mRightName.text = val.rightName;
		mLeftAbility.text = val.leftAbility.ToString();
		mRightAbility.text = val.rightAbility.ToString();
		// Uses bracket colour markup: the caption is white up to "[-]", and the value follows in
		// green. For example, silver 500 reads "銀幣: +500".
		mSilver.text = "[ffffff]銀幣:[-][00ff00] +" + val.silver;
		mExp.text = "[ffffff]EXP:[-][00ffff] +" + val.exp;
		if (val.result == BattleResult.Victory) {
			// Confirm and replay stay disabled until a card is picked; OnClickRender enables them
			// again.
			mConfirm.isEnabled = false;
			mReplay.isEnabled = false;
			ShowScaleItem();
			if (val.type == BattleType.Snatch) {
				// A nonzero fragment shows its name from XmlItemTreasureFragment, or the raw id
				// when there is no entry. Zero shows the "no fragment" text and reveals the Again
				// button disabled.
				if (val.fragment != 0) {
					XmlItemTreasureFragment tXml = XmlModel.Get<XmlItemTreasureFragment>(val.fragment);
					if (tXml != null) {
						mRewardTitle.text = "搶到: " + tXml.name;
					} else {
						mRewardTitle.text = "搶到: " + val.fragment;
					}
					mRewardTitle.color = Color.yellow;
					mRewardTitle.applyGradient = false;
				} else {
					mRewardTitle.transform.localPosition = new Vector3(-85, 5, 0);
					mRewardTitle.color = Color.white;
					mRewardTitle.applyGradient = true;
					mRewardTitle.text = "沒有搶到碎片";
					mAgain.isEnabled = false;
					mAgain.gameObject.SetActive(true);
				}
			}
		} else {
			mLight.SetActive(false);
		}
	}
	
	//讓物品彈出
	private void ShowScaleItem()
	{
		// Every 0.7 s, pulses the card at mTweenIndex and reschedules itself. It stops once
		// mIsShow is true or the current slot is null.
		UIDelayCall.Begin(mVictory, 0.7f, delegate() {
			if (mIsShow) {
				return;
			}
			
			if (mRenders[mTweenIndex] == null) {
				return;
			}
			mRenders[mTweenIndex].ShowScale();
			// The index cycles 0, 1, 2, 0. For example, after card 2 pulses the index becomes 3
			// and wraps to 0.
			if ((++mTweenIndex) >= 3) {
				mTweenIndex = 0;
			}
			ShowScaleItem();
		});
	}
	
	//點擊了子項
	private void OnClickRender(string type, object data)
	{
		mIsShow = true;
		mAgain.isEnabled = true;
		mReplay.isEnabled = true;
		mConfirm.isEnabled = true;
		
		BattleRewardValue tVal = mData as BattleRewardValue;
		UIBattleDrawItemRender tRender = data as UIBattleDrawItemRender;
		// Rewards are taken from the front of mData's list and removed, so the clicked card gets
		// the first one and the others get the rest in order. For example, with [A,B,C] and card 1
		// clicked, card 1 gets A, card 0 gets B and card 2 gets C.
		tRender.Data = tVal.rewards[0].ToValue();
		tVal.rewards.RemoveAt(0);
		
		for (int i=0; i<mRenders.Length; ++i) {
			// Every card is made unclickable, so only the first pick counts.
			mRenders[i].ClickEnable = false;
			if (mRenders[i] != tRender && tVal.rewards.Count > 0) {
				mRenders[i].Data = tVal.rewards[0].ToValue();
				tVal.rewards.RemoveAt(0);
			}
		}
		
		// After 0.6 s, the cards among the first three that were not clicked are flipped with
		// ShowRotation(false).
		UIDelayCall.Begin(gameObject, 0.6f, delegate() {
			for (int i=0; i<3; ++i) {
				if (mRenders[i] != tRender) {
					mRenders[i].ShowRotation(false);
				}
			}
		});
	}
	
	//再來一次搶奪
	private void OnClickAgain()
	{
		if (eventHandler != null) {
			eventHandler("FinishSnatchAgain", mData);
		}
	}
	
	//點擊了確定
	private void OnClickConfirm()
	{
		if (eventHandler != null) {
			eventHandler("FinishConfirm", mData);
		}
	}
	
	//點擊重播
	private void OnClickReplay()
	{
		if (eventHandler != null) {
			eventHandler("FinishReplay", mData);
		}
	}
	
	//點擊導航
	private void OnClickNavigation()
	{
		// UIButton.current is the button whose click is being dispatched, so its object name
		// selects the target.
		string tName = UIButton.current.name;
		// FirstCharge sets MoreActivityModel's default module and goes to "MoreActivity".
		// Formation opens in Relive mode, and Hero opens "Formation" in Strengthen mode. Any other
		// name passes through unchanged.
		if (tName == "FirstCharge") {
			MoreActivityModel tModel = ModelManager.GetModel<MoreActivityModel>();
			tModel.defaultModule = tName;
			tName = "MoreActivity";
		} else if (tName == "Formation") {
			FormationLineupController.FormationOpenType = FormationOpenType.Relive;
		} else if (tName == "Hero") {
			tName = "Formation";
			FormationLineupController.FormationOpenType = FormationOpenType.Strengthen;
		}
		
		if (eventHandler != null) {
			eventHandler("FinishNavigation", tName);
		}
	}
}
