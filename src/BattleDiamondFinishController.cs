/*
 * Builds a battle result popup with both players' names and abilities, a victory or defeat title
 * with its sound, two grids of reward items, and confirm and replay buttons. CommitData is the
 * entry point. InitView looks up the child widgets and loads the item prefab, and InitEvent wires
 * the buttons and schedules AutoClose for ten seconds later. InitTitle and InitData then fill
 * those widgets from the BattleRewardValue, so they depend on InitView having run. Confirm, replay
 * and the auto-close timer all report back through eventHandler with the same mData, and OnDestroy
 * cancels the pending timer.
 */
using UnityEngine;

/// <summary>
/// 巔峰競技完成圖標
/// </summary>
public class BattleDiamondFinishController : UIItemRenderer
{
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
	//滾動文字
	private UISprite[] mTexts;
	//戰利品
	private UIGrid mSpoilsGrid;
	//其他獎勵標題
	private UILabel mOtherLabel;
	//其他獎勵
	private UIGrid mOtherGrid;
	//通用物品對象
	private GameObject mItemPrefab;
	//確認按鈕
	private UIButton mConfirm;
	//重播按鈕
	private UIButton mReplay;
	
	private void OnDestroy()
	{
		// Removes the ten-second AutoClose scheduled in InitEvent, so the delayed call cannot
		// reach OnClickConfirm on an object that has been destroyed.
		UpdateManager.GetInstance().RemoveDelayCall(AutoClose);
	}
	
	//提交數據
	protected override void CommitData()
    {
		BattleRewardValue tVal = mData as BattleRewardValue;
		// Without reward data only the widget lookup and events run; title and data are
		// skipped.
		if (tVal != null) {
			// InitView has to come first, because InitEvent, InitTitle and InitData all read the
			// widget fields it assigns.
			InitView(tVal.result);
			InitEvent(tVal.result);
			InitTitle(tVal.result);
			InitData(tVal);
		} else {
			// Neither InitView nor InitEvent reads its result argument, so the value passed here
			// changes nothing in them.
			InitView(BattleResult.Victory);
			InitEvent(BattleResult.Victory);
		}
    }
	
	//初始化界面
	private void InitView(BattleResult result)
	{
		// Background music is stopped here, and InitTitle later plays the result sound.
		AudioManager.GetInstance().StopMusic();
		
		// The prefab is kept in mItemPrefab so CreateRewardItem can clone it for each reward in
		// both grids.
		mItemPrefab = AssetManager.LoadAtControls("GoodsItemRenderer");
		
		mTitle = UnityHelper.GetSprite(transform, "Background/Title");
		mLight = UnityHelper.GetObject(transform, "Background/Light");
		mLeftName = UnityHelper.GetLabel(transform, "UserInfo/LeftName");
		mRightName = UnityHelper.GetLabel(transform, "UserInfo/RightName");
		mLeftAbility = UnityHelper.GetLabel(transform, "UserInfo/LeftAbility");
		mRightAbility = UnityHelper.GetLabel(transform, "UserInfo/RightAbility");
		mSpoilsGrid = UnityHelper.Get<UIGrid>(transform, "Reward/ScrollView/Grid");
		mOtherLabel = UnityHelper.GetLabel(transform, "OtherReward/Title");
		mOtherGrid = UnityHelper.Get<UIGrid>(transform, "OtherReward/ScrollView/Grid");
		mConfirm = UnityHelper.GetButton(transform, "Button/Confirm");
		mReplay = UnityHelper.GetButton(transform, "Button/Replay");
	}
	
	//初始化事件
	private void InitEvent(BattleResult result)
	{
		EventDelegate.Add(mConfirm.onClick, OnClickConfirm);
		EventDelegate.Add(mReplay.onClick, OnClickReplay);
		// After ten seconds AutoClose sends the same "FinishConfirm" event as the confirm button,
		// unless OnDestroy removes it first.
		UpdateManager.GetInstance().DelayCall(AutoClose, 10f);
	}
	
	//初始化標題
	private void InitTitle(BattleResult result)
	{
		UIAtlas tAtlas = null;
		string tVoice = null;
		// On victory, the title's child "Sprite" shows "single" from the victory atlas, an effect
		// is attached under the title, the light is shown and "gamewon" is chosen. Any other
		// result hides the light and uses the defeat atlas with "gameover".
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
			// The effect is offset relative to the title, since it was just parented to mTitle.
			tGameObject.transform.localPosition = new Vector3(-8, -48, 0);
			mLight.SetActive(true);
			tVoice = "gamewon";
			
			// 防止側面滾動條遮擋特效，設置其層級最高
			UIAnimation animation = tGameObject.GetComponent<UIAnimation>();
			animation.depth = 3;
			// Each time the animation finishes, Play is scheduled again one second later on the
			// effect object, so it loops with a one-second pause.
			animation.onFinished = delegate() {
				UIDelayCall.Begin(tGameObject, 1f, animation.Play);
			};
		} else {
			mLight.SetActive(false);
			tAtlas = AssetManager.Load<UIAtlas>(AssetURI.GetUIEffectsPath("BattleDefeat"));
			tVoice = "gameover";
		}
		// In both branches the title itself shows the "0000000" sprite of whichever atlas was
		// chosen.
		mTitle.atlas = tAtlas;
		mTitle.spriteName = "0000000";
		
		AudioManager.GetInstance().PlaySound(tVoice);
	}
	
	//初始化內容
	private void InitData(BattleRewardValue val)
	{
		mLeftName.text = val.leftName;
		mRightName.text = val.rightName;
		mLeftAbility.text = val.leftAbility.ToString();
		mRightAbility.text = val.rightAbility.ToString();
		// Rewards whose ToValue returns null are skipped, so the grid can hold fewer items than
		// the list has entries.
		for (int i=0; i<val.rewards.Count; ++i) {
			object obj = val.rewards[i].ToValue();
			if (obj != null) {
				UIGoodsItemRenderer renderer = CreateRewardItem(mSpoilsGrid.transform);
				renderer.Data = obj;
			}
		}
		// Reposition runs once after all items are added, so the grid lays out every new child
		// together.
		mSpoilsGrid.Reposition();
		
		// Victory labels the second grid as rewards taken from the opponent, in yellow. Any other
		// result labels it as rewards lost, in red.
		if (val.result == BattleResult.Victory) {
			mOtherLabel.text = "成功搶奪對方獎勵：";
			mOtherLabel.color = Color.yellow;
		} else {
			mOtherLabel.text = "被搶奪獎勵：";
			mOtherLabel.color = Color.red;
		}
		for (int i=0; i<val.otherRewards.Count; ++i) {
			object obj = val.otherRewards[i].ToValue();
			if (obj != null) {
				UIGoodsItemRenderer renderer = CreateRewardItem(mOtherGrid.transform);
				renderer.Data = obj;
			}
		}
		mOtherGrid.Reposition();
	}
	
	//創建獎勵的物品
	private UIGoodsItemRenderer CreateRewardItem(Transform parent)
	{
		GameObject tItem = GameObject.Instantiate (mItemPrefab) as GameObject;
		// Scale is reset to one after reparenting. The caller sets Data on the returned renderer.
		tItem.transform.parent = parent;
		tItem.transform.localScale = Vector3.one;
		return tItem.GetComponent<UIGoodsItemRenderer>();
	}
	
	//運行時滾動文字
	private void OnScaleText()
	{
		// After a one-second delay, the parent of the first text scales to 1.5 over 0.1 s and back
		// to 1 over 0.1 s, then calls this method again. Each pulse therefore repeats about every
		// 1.2 s, and the one-shot handlers (third argument true) do not pile up.
		UIDelayCall.Begin(mTexts[0].gameObject, 1f, delegate() {
			TweenScale tScale;
			
			tScale = TweenScale.Begin(mTexts[0].transform.parent.gameObject, 0.1f, new Vector3(1.5f, 1.5f, 1f));
			tScale.method = UITweener.Method.EaseIn;
			EventDelegate.Add(tScale.onFinished, delegate() {
				tScale = TweenScale.Begin(mTexts[0].transform.parent.gameObject, 0.1f, new Vector3(1f, 1f, 1f));
				tScale.method = UITweener.Method.EaseOut;
				EventDelegate.Add(tScale.onFinished, OnScaleText, true);
			}, true);
		});
	}
	
	private void AutoClose()
	{
		OnClickConfirm();
	}
	
	//點擊確定
	private void OnClickConfirm()
	{
		// Both buttons pass mData unchanged, so the handler receives the same reward value it was
		// given.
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
}
