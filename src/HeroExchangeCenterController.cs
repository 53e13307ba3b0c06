/*
 * Runs the centre of the hero exchange screen: one slot for the hero to be exchanged and six
 * target slots placed around it. Picking a hero through HeroExchangeSelectController fills the
 * main slot and forwards "DO_PUT_HERO_INTO_EXCHANGE" to Handler, which the parent screen sets. The
 * parent then fills the targets with SetHeroTarget, highlights one with ShowEffect and empties
 * everything with CleanHero.
 */
using UnityEngine;
using System.Collections;

public class HeroExchangeCenterController : Controller {
	private GameObject mGoHeroMain;
	private GameObject mGoHeroTarget;
	private UIButton mBtnAddHero;

	private UIGoodsItemRenderer mItem;

	private TypeEventHandler mHandler;

	private ArrayList mSelectItems;

	private UIHeroExchangeTargetItemRender[] mTargets;

	/// <summary>
	/// Slot positions by index, paired with mYPos: top left, top right, right, bottom right, bottom
	/// left, left.
	/// </summary>
	private int[] mXPos = new int[] { -120, 120, 249, 120, -120, -249 };
	private int[] mYPos = new int[] { 170, 170, 0, -170, -170, 0 };

	public HeroExchangeCenterController() {
	}
	
	protected override void Start() {
		mGoHeroMain = UnityHelper.GetObject(transform, "HeroMain");
		mGoHeroTarget = UnityHelper.GetObject(transform, "HeroTarget");

		//初始化信息
		GameObject prefabItem = AssetManager.LoadAtControls("GoodsItemRenderer");
		GameObject goItem = Instantiate(prefabItem) as GameObject;
		goItem.transform.parent = mGoHeroMain.transform;
		goItem.transform.localScale = Vector3.one;
		goItem.transform.localPosition = new Vector3(0, 54);
		mItem = goItem.GetComponent<UIGoodsItemRenderer>();
		
		// Any event from the shown hero icon reopens the selector, the same as the add button
		// does.
		mItem.eventHandler = delegate (string name, object data) {
			OnClickAddHero();
		};
		mItem.gameObject.SetActive(false);

		//初始化置换目标
		GameObject prefabHero = AssetManager.LoadAtModule("HeroExchangeTargetItemRender", "HeroExchange");
		

		for (int i = 0; i < 6; i++) {
			GameObject goHero = Instantiate(prefabHero) as GameObject;
			goHero.transform.parent = mGoHeroTarget.transform;
			goHero.transform.localScale = Vector3.one;
			goHero.transform.localPosition = new Vector3(mXPos[i], mYPos[i]);
		}

		// The targets are read back from the children, so their order follows the hierarchy. Each
		// one gets the value of Handler at this moment, so the parent has to set Handler before
		// this runs.
		mTargets = mGoHeroTarget.GetComponentsInChildren<UIHeroExchangeTargetItemRender>();

		for (int i = 0; i < mTargets.Length; i++) {
			mTargets[i].eventHandler = Handler;
		}

		mBtnAddHero = UnityHelper.GetButton(transform, "HeroMain/Add");
		EventDelegate.Add(mBtnAddHero.onClick, OnClickAddHero);

		// Above this aspect the target ring shrinks to a scale of 1.5 minus the aspect; for
		// example, an aspect of 0.75 gives a scale of 0.75.
		if (Config.Aspect > 0.56338f) {
			mGoHeroTarget.transform.localScale = new Vector3(1.5f - Config.Aspect, 1.5f - Config.Aspect, 1.5f - Config.Aspect);
		}
		base.Start();
	}

	private void OnClickAddHero() {
		HeroExchangeSelectController.Show(7, OnSelected, mSelectItems);
	}

	/// <summary>
	/// A null result means nothing was chosen. Otherwise only the first selected hero is used.
	/// </summary>
	private void OnSelected(object data) {
		if (data == null) {
			return;
		}
		ArrayList list  = data as ArrayList;

		mItem.Data = list[0] as HeroValue;
		mItem.gameObject.SetActive(true);
		mBtnAddHero.gameObject.SetActive(false);

		if (mHandler != null) {
			mHandler("DO_PUT_HERO_INTO_EXCHANGE", list[0] as HeroValue);
		}
	}

	public void SetHeroTarget(int[] target) {
		// Fills the slots in index order; slots past target.Length keep their previous data.
		for (int i = 0; i < target.Length; i++) {
			mTargets[i].Data = target[i];
		}

	}

	public void CleanHero() {		
		for (int i = 0; i < mTargets.Length; i++) {
			mTargets[i].Data = null;
		}
		mBtnAddHero.gameObject.SetActive(true);
		mItem.gameObject.SetActive(false);
	}

	public void ShowEffect(int selectedId) {
		for (int i = 0; i < mTargets.Length; i++) {
			// A slot's Data is null after CleanHero, so it is checked before the unboxing cast.
			if (mTargets[i].Data is int && (int) mTargets[i].Data == selectedId) {
				mTargets[i].ShowEffect();
			}
			else {
				mTargets[i].HideEffect();
			}
		}
	}

	public TypeEventHandler Handler {
		set {
			mHandler = value;
		}
		get {
			return mHandler;
		}
	}
}
