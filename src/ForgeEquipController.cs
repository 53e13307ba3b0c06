/*
 * Runs the equipment forging screen. It finds its widgets, registers with the forge model for
 * "InitSucceed" and "ForgeEquipSucceed" notices, and redraws the screen from each
 * ForgeEquipBaseValue the model sends. OnInitSucceed does the redraw: it takes the level-up point
 * and the next equipment from the evolve config, then calls SetupEquip, SetEvolveCostList and
 * SetAttributeChange in that order, because the later calls read fields the earlier steps set.
 * Each forge click sends a request through the model. A result that changes the evolve level shows
 * a popup and redraws after two seconds; any other result redraws at once and flashes the
 * experience bar. Picking an equipment always goes through mModel.DoInitialize, so the redraw
 * comes back as a notice.
 */
using UnityEngine;
using System;

public class ForgeEquipController : Controller 
{
	/// <summary>
	/// Forge model, fetched in InitEvent and set to null in OnDestroy. Its IsCanLoop flag gates
	/// repeated forge requests.
	/// </summary>
	IForgeEquipModel mModel;
	GlobalModel mGlobalModel;
	//visual
	private GameObject mTop;
	private GameObject mCenter;
	private GameObject mBottom;

	// top;
	private UITexture mOldEquip;
	private UITexture mNewEquip;
	private UISprite mOldEquipQuality;
	private UISprite mNewEquipQuality;
	private UIButton mAddEquip;

	// bottom
	private UIPanel mScrollView;
	private UIListContent mListContent;
	private UIPanel mAttributeScrollView;
	private UIListContent mAttributeListContent;
	private UILabel mCostSliver;
	private UILabel mTitle;
	private UILabel mTitleTips;
	private UILabel mExp;
	private UIButton mForge;
	private UILabel mForgeTips1;
	private UILabel mForgeTips2;
	private UILabel mForgeTips3;
	private UILabel mForgeTips4;
	private UIAnimation mForgeEffect;
	private UIAddSpriteAtLabel mAddSpriteSliver;
	private UISprite mExpEffect;
	private UIToggle mToggleUseGold;
	private UILabel mGold;
	private UIAddSpriteAtLabel mAddSpriteGold;
	private UIProgressBar mProgressBar;
	//data
	private EquipValue mOldEquipValue;
	/// <summary>
	/// Preview of the equipment after the next forge. SetupEquip builds it, and SetAttributeChange
	/// fills in its evolve level and evolve_show.
	/// </summary>
	private EquipValue mNewEquipValue;
	/// <summary>
	/// Reused on every redraw. Each item holds two attribute strings, one for the left column and
	/// one for the right.
	/// </summary>
	private ListCollection mListAttribute;
	private UISprite mUp;
	private UISprite mDown;
	private UILabel mLevelUp;
	bool mLoopState = false;
	/// <summary>
	/// Number of evolve levels. The equipment is on its last level when evolve_lv equals
	/// mLevelUpPoint - 1.
	/// </summary>
	int mLevelUpPoint = 0;
	/// <summary>
	/// Item id of the equipment this one turns into. Zero means there is none, so forging is
	/// capped.
	/// </summary>
	int mLevelUpEquipId = 0;
	/// <summary>
	/// When true, OnInitSucceed plays the experience bar flash.
	/// </summary>
	bool mIsAddExp = false;
	/// <summary>
	/// Last data received by OnInitSucceed. OnChangeUseGold reads it to rebuild the cost list.
	/// </summary>
	ForgeEquipBaseValue mBaseValue = null;
	/// <summary>
	/// Set at the end of InitEvent. The Data setter ignores any value given before then.
	/// </summary>
	bool mIsInit = false;
	/// <summary>
	/// Silver cost read from the cost list. OnClickForgeOnce compares it with the user's silver.
	/// </summary>
	int mNeedSilver = 0;

	/// <summary>
	/// Callback set through the Handler property and invoked after a level-up redraw.
	/// </summary>
	TypeEventHandler mHandler;
	//-----------------------------------------------------------------------------------------
	protected override void Start()
	{
		// InitView must run before InitEvent, because InitEvent adds delegates to the buttons and
		// textures that InitView finds.
		InitView();
		InitEvent();

		base.Start();

		// If an equipment is already selected, request its data. The reply arrives in
		// OnInitSucceed, which InitEvent has just registered.
		if (mModel.IsSelectedEquip)
		{
			mModel.DoInitialize(mModel.SelectedEquip.etid);
		}
	}
	//-----------------------------------------------------------------------------------------
	#region init

	private void InitView()
	{
		mTop = UnityHelper.GetObject(transform, "Top");
		mCenter = UnityHelper.GetObject(transform, "Center");
		mBottom = UnityHelper.GetObject(transform, "Bottom");

		mForgeTips1 = UnityHelper.GetLabel(mBottom, "Tips/Tips1");
		mForgeTips2 = UnityHelper.GetLabel(mBottom, "Tips/Tips2");
		mForgeTips3 = UnityHelper.GetLabel(mBottom, "Tips/Tips3");
		mForgeTips4 = UnityHelper.GetLabel(mBottom, "Tips/Tips2/Tips4");
		mForge = UnityHelper.GetButton(mBottom, "Forge");
		mForgeEffect = UnityHelper.Get<UIAnimation>(mBottom, "Forge/Fire");

		mExp = UnityHelper.GetLabel(mBottom, "Exp");
		mExpEffect = UnityHelper.GetSprite(mBottom, "Progress/ExpEffect");

		mToggleUseGold = UnityHelper.Get<UIToggle>(mBottom, "CheckBox");

		mGold = UnityHelper.GetLabel(mToggleUseGold, "Gold");

		mAddSpriteGold = mGold.GetComponentInChildren<UIAddSpriteAtLabel>();


		UIButton back = UnityHelper.GetButton(mTop, "Back");
		EventDelegate.Add(back.onClick, OnClickBack);

		mScrollView = UnityHelper.Get<UIPanel>(mBottom, "Cost/Material/ScrollView");
		mListContent = mScrollView.GetComponentInChildren<UIListContent>();
		mListContent.ItemRenderer = AssetManager.LoadAtModule("ForgeEquipMaterialItemRenderer", "ForgeEquip");
		mListContent.eventHandler = OnClickItem;


		mAttributeScrollView = UnityHelper.Get<UIPanel>(mBottom, "Cost/Attribute/ScrollView");
		mAttributeListContent = mAttributeScrollView.GetComponentInChildren<UIListContent>();
		mAttributeListContent.ItemRenderer = AssetManager.LoadAtModule("ForgeEquipAttributeItemRenderer", "ForgeEquip");

		mUp = UnityHelper.GetSprite(mBottom, "Cost/Attribute/Up");
		mDown = UnityHelper.GetSprite(mBottom, "Cost/Attribute/Down");
		mLevelUp = UnityHelper.GetLabel(mBottom, "Cost/Attribute/LevelUp");

		mCostSliver = UnityHelper.GetLabel(mBottom, "Cost/CostSliver");
		mAddSpriteSliver = mCostSliver.GetComponentInChildren<UIAddSpriteAtLabel>();
		mTitle = UnityHelper.GetLabel(mBottom, "Cost/Title");
		mTitleTips = UnityHelper.GetLabel(mBottom, "Cost/Title/Tips");

		mOldEquip = UnityHelper.Get<UITexture>(mTop, "OldEquip/Equip");
		mNewEquip = UnityHelper.Get<UITexture>(mTop, "NewEquip/Equip");
		mOldEquipQuality = UnityHelper.GetSprite(mTop, "OldEquip/Quality");
		mNewEquipQuality = UnityHelper.GetSprite(mTop, "NewEquip/Quality");
		mAddEquip = UnityHelper.GetButton(mTop, "OldEquip/Add");


		UIButton redDiamond = UnityHelper.GetButton(transform, "RedDiamond");
		EventDelegate.Add(redDiamond.onClick, OnClickRedDiamond);
		mProgressBar = UnityHelper.Get<UIProgressBar>(mBottom, "Progress/ProgressBar");

		// Wider screens shrink all three sections by the same factor. For example, Aspect 0.75
		// gives a scale of 1.56 - 0.75 = 0.81.
		if (Config.Aspect > 0.56338f)
		{
			float scale = 1.56f - Config.Aspect;
			mTop.transform.localScale = new Vector3(scale, scale, scale);
			mCenter.transform.localScale = new Vector3(scale, scale, scale);
			mBottom.transform.localScale = new Vector3(scale, scale, scale);
		}
	}

	private void InitEvent()
	{
		// The model has to be fetched here, because Start reads mModel.IsSelectedEquip right after
		// this method.
		mModel = ModelManager.GetModel("ForgeEquipModel") as IForgeEquipModel;
		mModel.AddObserver("InitSucceed", OnInitSucceed);
		mModel.AddObserver("ForgeEquipSucceed", OnForgeEquipSucceed);

		EventDelegate.Add(mAddEquip.onClick, OnAddEquip);
		EventDelegate.Add(mForge.onClick, OnClickForgeOnce);
		EventDelegate.Add(mToggleUseGold.onChange, OnChangeUseGold);

		UIEventListener.Get(mOldEquip.gameObject).onClick = OnClickOldEquip;
		UIEventListener.Get(mNewEquip.gameObject).onClick = OnClickNewEquip;

		mListAttribute = new ListCollection();
		mGlobalModel = ModelManager.GetModel<GlobalModel>();
		mModel.DoGetDiamondBattleInfoRequest();
		mIsInit = true;
	}

	#endregion

	#region destory

	protected override void OnDestroy()
	{
		// Removes both observers so the model stops calling this controller. It also clears
		// IsSelectedEquip, so the next Start does not request data unless a selection is made
		// again.
		if (mModel != null)
		{
			mModel.RemoveObserver("InitSucceed", OnInitSucceed);
			mModel.RemoveObserver("ForgeEquipSucceed", OnForgeEquipSucceed);

			mModel.IsSelectedEquip = false;
			mModel = null;
		}
	}

	#endregion

	#region OnClick
	private void OnClickRedDiamond()
	{
		// When the store is not open, only a short alert is shown.
		if (mModel.RedDiamondOpen)
		{
			DiamondBattleShopController.RES_OPEN_MODULE = string.Empty;
			ModuleManager.Show("DiamondBattleStore");
		}
        else
        {
            LabelAlert.Show("鑽石商城暫未開放");
        }
	}
	
	void OnInitSucceed(object data)
	{
		ForgeEquipBaseValue value = data as ForgeEquipBaseValue;
		mBaseValue = value;
		// iConfId is random / 10 using integer division: 37 gives 3 and 40 gives 4. Any value that
		// yields 0, including 0 itself, falls back to 1 below.
		int iConfId = 0;
		if (value.item_evolve.random != 0 && value.item_evolve.random % 10 == 0) 
		{
			iConfId = value.item_evolve.random/10;
		} 
		else if (value.item_evolve.random != 0 && value.item_evolve.random % 10 != 0) 
		{
			iConfId = value.item_evolve.random/10;
		}
		if (iConfId == 0) 
		{
			iConfId = 1;
		}
		// The tip texts change only when a config row exists for iConfId.
		XmlItemEvolveRandom item_data = XmlModel.Get<XmlItemEvolveRandom>(iConfId);
		if (item_data != null) 
		{
			mForgeTips1.text = "[00FF00]鍛造值滿後必然升級，當前有[-]";
			mForgeTips2.text = ColorConfig.QulityStr[item_data.info_color]+item_data.info;
			
			// Tips4 repeats Tips2 and animates only when the text changes. It grows to scale 2 and
			// fades to alpha 0 over 0.8s; onFinished then hides it and restores alpha 1 and scale
			// 1, so the next change starts from the normal state.
			if (mForgeTips4.text != mForgeTips2.text) 
			{
				mForgeTips4.text = ColorConfig.QulityStr[item_data.info_color]+item_data.info;
				mForgeTips4.gameObject.SetActive(true);
				TweenScale.Begin(mForgeTips4.gameObject, 0.8f, new Vector3(2f, 2f, 2f));
				TweenAlpha tween = TweenAlpha.Begin(mForgeTips4.gameObject, 0.8f, 0f);
				EventDelegate.Add(tween.onFinished, () => {
					mForgeTips4.gameObject.SetActive(false);
					mForgeTips4.alpha = 1;
					mForgeTips4.transform.localScale = Vector3.one;
				});
			}

			mForgeTips3.text = "[00FF00]直接升級[-]";
		}

		XmlItemArm itemData = XmlModel.Get<XmlItemArm>(value.item_evolve.item_id);
		// The evolve config is looked up through the arm config's evolve_id, not through the forge
		// data directly.
		XmlItemEvolve evovleData = XmlModel.Get<XmlItemEvolve>(itemData.evolve_id);

		// change_id holds "point,equipId": "5,2001" gives mLevelUpPoint 5 and mLevelUpEquipId
		// 2001. Without it, the level count is the number of evolve_exp entries, so "10,20,30"
		// gives 3, with no next equipment.
		if (evovleData.change_id != string.Empty) 
		{
			mLevelUpPoint = int.Parse(evovleData.change_id.Split(',')[0]);
			mLevelUpEquipId = int.Parse(evovleData.change_id.Split(',')[1]);
		} 
		else 
		{
			string[] strs = evovleData.evolve_exp.Split(',');
			mLevelUpPoint = strs.Length;
			mLevelUpEquipId = 0;
		}

		// Must run before SetAttributeChange, which reads the old and new EquipValue set here.
		// SetupEquip reads the level from mModel.Data, not from value.
		SetupEquip(mGlobalModel.GetEquipByTID(value.item_evolve.etid));
		//progressbar;
		string[] exp = evovleData.evolve_exp.Split(',');
		// Fill is evolve_exp divided by the evolve_exp entry for the current level. With "5,8,12"
		// at level 1 and 3 exp, 3/8 gives 0.375.
		mProgressBar.value = (float)value.item_evolve.evolve_exp/(float)(int.Parse(exp[value.item_evolve.evolve_lv]));
		if (mIsAddExp) 
		{
			// 364 is the width used for a full bar: 0.375 × 364 = 136.5, which truncates to 136.
			// The flash starts at scale 1.2×3 and alpha 0.3, tweens to scale 1 and alpha 0.8 over
			// 0.8s, then drops to alpha 0.
			mExpEffect.width = (int)((float)value.item_evolve.evolve_exp/(float)(int.Parse(exp[value.item_evolve.evolve_lv]))*364f);
			mExpEffect.alpha = 0.3f;
			mExpEffect.transform.localScale = new Vector3(1.2f, 3f, 1f);
			TweenScale.Begin(mExpEffect.gameObject, 0.8f, new Vector3(1f, 1f, 1f));
			TweenAlpha tween = TweenAlpha.Begin(mExpEffect.gameObject, 0.8f, 0.8f);
			EventDelegate.Add(tween.onFinished, () => {
				mExpEffect.alpha = 0;
			});
		}

		mExp.text = "鍛造值 " + value.item_evolve.evolve_exp+"/"+exp[value.item_evolve.evolve_lv];

		// The current quality sprite is hidden at level 0. The next-level sprite is hidden on the
		// last level.
		mOldEquipQuality.gameObject.SetActive(value.item_evolve.evolve_lv == 0 ? false : true);
		mOldEquipQuality.spriteName = "evolve_" + value.item_evolve.evolve_lv;
		mNewEquipQuality.gameObject.SetActive(value.item_evolve.evolve_lv == (mLevelUpPoint-1) ? false : true);
		mNewEquipQuality.spriteName = "evolve_" + (value.item_evolve.evolve_lv + 1);

		// Cost type 2 is used when the gold toggle is on, and 1 otherwise. OnChangeUseGold makes
		// the same choice when the toggle changes.
		if (mToggleUseGold.value) 
		{
			SetEvolveCostList(value.item_evolve.evolve_lv, itemData.evolve_id, 2);
		} 
		else 
		{
			SetEvolveCostList(value.item_evolve.evolve_lv, itemData.evolve_id, 1);
		}

		SetAttributeChange(value.item_evolve.evolve_lv, itemData.evolve_id);

		if (evovleData.deal_dec != string.Empty) 
		{
			mTitleTips.text = evovleData.deal_dec;
			mTitleTips.MakePixelPerfect();
			// Shifts the title left so the title and its tips sit centred together. Tips width 200
			// and title width 80 give -(60 + 40) = -100.
			int offset = -((mTitleTips.width - mTitle.width)/2 + mTitle.width/2);
			mTitle.transform.localPosition = new Vector3(offset, -7.3f, 0);
		} 
		else 
		{
			mTitle.transform.localPosition = new Vector3(0, -7.3f, 0);
			mTitleTips.text = string.Empty;
		}
	}

	void OnForgeEquipSucceed(object data)
	{
		ForgeEquipBaseValue value = data as ForgeEquipBaseValue;

		// A different evolve level from the held selection means this forge produced a level-up.
		if (mOldEquipValue.evolve_lv != value.item_evolve.evolve_lv) 
		{
			ForgeEquipLevelUpEffectPopup.Show(mOldEquipValue, data as ForgeEquipBaseValue, CloseLevelUpEffect, ModuleManager.Parent);
			// After two seconds, if the equipment is the same one, its new level and evolve_show
			// are copied into the held EquipValue, pushed to the global model, redrawn and
			// announced. Otherwise the equipment is reloaded by etid and redrawn. Either way, the
			// handler then gets "UpdateEquipItemCell" with the etid.
			UpdateManager.GetInstance().DelayCall(() => {
				if (mOldEquipValue.etid == value.item_evolve.etid) {
					mOldEquipValue.evolve_lv = value.item_evolve.evolve_lv;
					mOldEquipValue.evolve_show = value.item_evolve.evolve_show;
					mGlobalModel.UpdateEquip(mOldEquipValue);
					OnInitSucceed(data);
					mModel.NotifyAnObserver("ForgeEquipSucceedToUpdate", null);
				} else {
					mOldEquipValue = mGlobalModel.GetEquipByTID(value.item_evolve.etid);
					OnInitSucceed(data);
				}
				if (mHandler != null) {
					mHandler("UpdateEquipItemCell", mOldEquipValue.etid);
				}
			}, 2.0f);
			// A level-up redraw skips the experience flash.
			mIsAddExp = false;
		} 
		else 
		{
			LabelAlert.Show("鍛造成功！增加1點鍛造值");
			mIsAddExp = true;
			// The same level means only exp was added, so the screen is redrawn at once and the
			// flash plays.
			OnInitSucceed(data);
		}
	}

	private void CloseLevelUpEffect(object data)
	{
		// Passed to the level-up popup as its close callback. It lets repeated forging resume.
		mModel.IsCanLoop = true;
	}

	private void OnClickItem(string type, object data)
	{
		// Only "clickGoodsItem" with non-null data opens an item view; every other event is
		// ignored.
		if (type == "clickGoodsItem") 
		{
			if (data != null) 
			{
				UIGoodsItemRenderer.ShowItem(data);
			} 
		} 
	}

	private void OnClickBack()
	{
		FormationModel model = ModelManager.GetModel<FormationModel>();
		if(model != null)
		{
			// Hands the selected equipment's hpos to the formation model before switching back.
			model.ForgeEquipFormationPos = mModel.SelectedEquip.hpos;
		}
		ModuleManager.Show("Formation");
	}

	private void OnAddEquip()
	{
		ForgeEquipListPopup.Show(mModel.EquipsListCollection, CloseAddEquipEventHandler, gameObject.transform);
	}

	private void OnSetDown()
	{
		CleanEquip();
	}

	/// <summary>
	/// Handles press and release. A press with a selection blocks looping, schedules OnLoopForge
	/// after 1s and sends one request. A release unblocks looping, hides the fire and cancels the
	/// scheduled call. The OnLoopForge call at the end sees IsCanLoop false after a press, so it
	/// only hides the effect.
	/// </summary>
	private void OnClickForge(GameObject go, bool state)
	{
		if (state && mModel.IsCanLoop) 
		{
			if (mOldEquipValue == null) 
			{
				LabelAlert.Show("請先選定一件裝備");
				return;
			}

            mModel.IsCanLoop = false;
            UpdateManager.GetInstance().DelayCall(OnLoopForge, 1f);
            LabelAlert.Show("[d65600]長按可連續鑄造[-]");
            // Requests use 1 for gold and 0 otherwise, while SetEvolveCostList uses 2 and 1.
            int type = mToggleUseGold.value ? 1 : 0;
            mModel.DoForgeEquip(mOldEquipValue.etid, type);
		} 
		else if (!state) 
		{
			mModel.IsCanLoop = true;
			mForgeEffect.gameObject.SetActive(false);
			UpdateManager.GetInstance().RemoveDelayCall(OnLoopForge);
		}

		mLoopState = state;
		OnLoopForge();
	}

	private void OnClickForgeOnce()
	{
		if (mOldEquipValue == null) 
		{
			LabelAlert.Show("請先選定一件裝備");
			return;
		}

		// The fire animation starts before the silver check, so it plays even when the request is
		// refused.
		mForgeEffect.gameObject.SetActive(true);
		mForgeEffect.ResetToBeginning();
		mForgeEffect.Play();
		mForgeEffect.onFinished = delegate() {
			mForgeEffect.gameObject.SetActive(false);
		};

		int type = mToggleUseGold.value ? 1 : 0;
		// mNeedSilver comes from the most recent cost list.
		if (mNeedSilver > GlobalModel.GetUser().silver) 
		{
			ItemAlert.Show(ItemAlert.SILVER, 0);
			return;
		}
		mModel.DoForgeEquip(mOldEquipValue.etid, type);
	}

	private void OnChangeUseGold()
	{
		// Ignored until init data arrives, or when the data carries etid 0.
		if (mBaseValue == null || mBaseValue.item_evolve.etid == 0) 
		{
			return;
		}

		XmlItemArm itemData = XmlModel.Get<XmlItemArm>(mBaseValue.item_evolve.item_id);

		if (mToggleUseGold.value) 
		{
			SetEvolveCostList(mBaseValue.item_evolve.evolve_lv, itemData.evolve_id, 2);
		} 
		else 
		{
			SetEvolveCostList(mBaseValue.item_evolve.evolve_lv, itemData.evolve_id, 1);
		}
	}

	//无限循环锻造
	private void OnLoopForge()
	{
		// While looping, a request is sent only when IsCanLoop is true. The flag is then cleared
		// and the next check is scheduled 0.3s later. When the flag is false, nothing is
		// rescheduled, so the chain stops. When looping stops, any pending call is removed.
		if (mLoopState)
        {
			if (mModel.IsCanLoop) 
			{
				mModel.IsCanLoop = false;
				int type = mToggleUseGold.value ? 1 : 0;
				mModel.DoForgeEquip(mOldEquipValue.etid, type);
				UpdateManager.GetInstance().DelayCall(OnLoopForge, 0.3f);
				mForgeEffect.gameObject.SetActive(true);
			} 
			else 
			{
				mForgeEffect.gameObject.SetActive(false);
			}
		} 
		else 
		{
			UpdateManager.GetInstance().RemoveDelayCall(OnLoopForge);
		}
	}

	#endregion

	#region OnEvent

	private void CloseAddEquipEventHandler(object data)
	{
		// The picker returns the chosen EquipValue, whose etid is sent for initialization.
		EquipValue value = data as EquipValue;
		mModel.DoInitialize(value.etid);
	}

	#endregion

	private void SetupEquip(EquipValue value)
	{
		// For example, an etid the global model does not return resets the screen to the empty
		// state.
		if (value == null) 
		{
            CleanEquip();
			return;
		}

		mOldEquip.gameObject.SetActive(true);
		mNewEquip.gameObject.SetActive(true);

		XmlItemArm itemData = XmlModel.Get<XmlItemArm>(value.item_id);
		mOldEquip.mainTexture = AssetManager.Load<Texture>(AssetURI.GetEquipPath(itemData.body_img));
		mOldEquipValue = value;
		// Below the last level, the preview keeps the same image and copies item, level,
		// property_add and wash_data. Its evolve fields are filled in later by SetAttributeChange.
		if (mModel.Data.item_evolve.evolve_lv != mLevelUpPoint-1) 
		{
			mNewEquip.mainTexture = AssetManager.Load<Texture>(AssetURI.GetEquipPath(itemData.body_img));
			EquipValue nextValue = new EquipValue();
			nextValue.item_id = mOldEquipValue.item_id;
			nextValue.level = mOldEquipValue.level;
			nextValue.property_add = mOldEquipValue.property_add;
			nextValue.wash_data = mOldEquipValue.wash_data;
			mNewEquipValue = nextValue;
		} 
		else 
		{
			// Last level with no next equipment: the screen shows the cap and hides the preview.
			if (mLevelUpEquipId == 0) 
			{
				mLevelUp.text = "鍛造已達到上限";
				mNewEquip.gameObject.SetActive(false);
				mForgeTips1.text = "[00FF00]鍛造值滿後必然升級，當前[-]";
				mForgeTips2.text = "[FFFFFF] 達到上限 [-]";
				mForgeTips4.text = "[FFFFFF] 達到上限 [-]";
				mForgeTips3.text = "[00FF00]無法鍛造[-]";
			}
			else 
			{
				XmlItemArm itemDataNext = XmlModel.Get<XmlItemArm>(mLevelUpEquipId);
				mNewEquip.mainTexture = AssetManager.Load<Texture>(AssetURI.GetEquipPath(itemDataNext.body_img));
				EquipValue nextValue = new EquipValue();
				nextValue.item_id = itemDataNext.id;

				// A quality change gives a preview with level 1 and empty bonuses. The same
				// quality keeps the current level and bonuses.
				if (itemData.quality != itemDataNext.quality) 
				 {
					nextValue.evolve_lv = 0;
					nextValue.level = 1;
					nextValue.evolve_show = new ForgeEquipEvolveAddValue();
					nextValue.property_add = new AttributeAddValue();
					nextValue.wash_data = new AttributeAddValue();
					mLevelUp.text = "本次鍛造升級後裝備將進化\n更高的[00FF00]基礎屬性[-]、[00FF00]強化成長[-]";
				} 
				else 
				{
					nextValue.evolve_lv = 0;
					nextValue.level = mOldEquipValue.level;
					nextValue.property_add = mOldEquipValue.property_add;
					nextValue.wash_data = mOldEquipValue.wash_data;
					mLevelUp.text = "本次鍛造升級後裝備將進化\n[00FF00]裝備屬性[-]大幅提升";
				}

				mNewEquipValue = nextValue;
			}

		}

		mOldEquip.MakePixelPerfect();
		mNewEquip.MakePixelPerfect();

		mAddEquip.gameObject.SetActive(false);
	}

	private void SetEvolveCostList(int evolveLevel, int evolveId, int costType = 1)
	{
		XmlItemEvolve itemData = XmlModel.Get<XmlItemEvolve>(evolveId);
		if (itemData == null)
		{
			return;
		}

		string strCost = string.Empty;

		strCost = itemData.evolve_spend;

		// money holds "|"-separated "level,gold" pairs. The pair for evolveLevel + 1 is used:
		// "1,100|2,150" at level 1 gives 150. If no pair matches, the cost is 0.
		string[] strGold = itemData.money.Split('|');
		int gold = 0;
		for (int i = 0; i < strGold.Length; i++) 
		{
			string[] strValue = strGold[i].Split(',');
			if (int.Parse(strValue[0]) == evolveLevel+1) 
			{
				gold = int.Parse(strValue[1]);
				break;
			}
		}
		mGold.text = "{daoju_05} " + gold;
		mAddSpriteGold.Refresh();

		//消耗材料
		string[] strData = strCost.Split('|');

		string[] m = itemData.money_evolve.Split('|');

		//满级会出现 evolveLevel == mLevelUpPoint - 1
		// mLevelUpEquipId == 0 
		if(evolveLevel == mLevelUpPoint - 1 && mLevelUpEquipId == 0)
		{
			if(mListContent.DataProvider != null)
			{
				mListContent.DataProvider.Clear();
			}
			mCostSliver.text = "{daoju_01}" + 0;
			mAddSpriteSliver.Refresh();
		}
		else
		{
			// evolve_spend and money_evolve are indexed by evolveLevel. In each entry, the text
			// after "_" is a ":"-separated list of "bid,id,num" triples. Only the id field of
			// money_evolve entries is compared.
			string[] strMaterial = strData[evolveLevel].Split('_');
			string[] materiarl = strMaterial[1].Split(':');

			string[] onceM = m[evolveLevel].Split('_');
			string[] onceMaterial = onceM[1].Split(':');

			ListCollection listModel = new ListCollection();

			for (int i = 0; i < materiarl.Length; i++)
			{
				ForgeEquipMaterialValue value = new ForgeEquipMaterialValue();
				value.isFree = true;
				ResourceValue resourceValue = new ResourceValue();
				string[] resource = materiarl[i].Split(',');
				resourceValue.bid = int.Parse(resource[0]);
				resourceValue.id = int.Parse(resource[1]);
				resourceValue.num = int.Parse(resource[2]);

				// This money entry fills the silver label rather than the list. It is red when it
				// exceeds the user's silver.
				if (resourceValue.bid == (int)ResourceType.MONEY && resourceValue.id == 99901)
				{
					string color = resourceValue.num > GlobalModel.GetUser().silver ? "[FF0000]" : "[FFFFFF]";
					mCostSliver.text = "{daoju_01}" + color + resourceValue.num;
					mNeedSilver = resourceValue.num;
					mAddSpriteSliver.Refresh();
				}
				else
				{
					value.resourceValue = resourceValue;

					// With cost type 2, a material is marked not free only if its id appears in
					// money_evolve for this level. With type 1, every material is not free.
					if (costType == 2)
					{
						for (int j = 0; j < onceMaterial.Length; j++)
						{
							string[] onceResource = onceMaterial[j].Split(',');
							if (int.Parse(onceResource[1]) == resourceValue.id)
							{
								value.isFree = false;
							}
						}
					}
					else
					{
						value.isFree = false;
					}


					listModel.Add(value);
				}
			}

			mListContent.DataProvider = listModel;

		}



	}


	private void SetAttributeChange(int evolveLevel, int evolveId)
	{

		mListAttribute.Clear();
		// On the last level, only the level-up note is shown and the attribute list stays empty.
		if (evolveLevel == mLevelUpPoint - 1)
		{
			mListAttribute.Clear();
			mLevelUp.gameObject.SetActive(true);
		}
		else
		{
			mLevelUp.gameObject.SetActive(false);
			XmlItemEvolve itemData = XmlModel.Get<XmlItemEvolve>(evolveId);
			if (itemData == null)
			{
				return;
			}

			// add_attribute is indexed by level. The text after "_" is a ":"-separated list of
			// "type,value" pairs.
			string[] attributes = itemData.add_attribute.Split('|');
			string[] att = attributes[evolveLevel].Split('_');
			string[] showValue = att[1].Split(':');

			// More than four entries means more than two rows, so the scroll arrows are shown.
			if (showValue.Length > 4)
			{
				mUp.gameObject.SetActive(true);
				mDown.gameObject.SetActive(true);
			}
			else
			{
				mUp.gameObject.SetActive(false);
				mDown.gameObject.SetActive(false);
			}

			XmlItemArm oldItemData = XmlModel.Get<XmlItemArm>(mOldEquipValue.item_id);
			XmlItemArm newItemData = XmlModel.Get<XmlItemArm>(mNewEquipValue.item_id);

			// With the same quality, the preview level is the current level + 1 if the evolve_id
			// matches, and 0 if not. A quality change keeps the 0 set in SetupEquip.
			if (oldItemData.quality == newItemData.quality) 
			{
				if (oldItemData.evolve_id == newItemData.evolve_id) 
				{
					mNewEquipValue.evolve_lv = mOldEquipValue.evolve_lv + 1;
				} 
				else 
				{
					mNewEquipValue.evolve_lv = 0;
				}
			}

			for (int i = 0; i < showValue.Length; i++)
			{

				string[] data = showValue[i].Split(',');

				if (mNewEquipValue.evolve_show == null) 
				{
					mNewEquipValue.evolve_show = new ForgeEquipEvolveAddValue();
				}
				
				// Type codes map to evolve_show fields. Unlisted codes are skipped here but still
				// appear in the list.
				if (int.Parse(data[0]) == 1) {
					mNewEquipValue.evolve_show.hp_area = int.Parse (data [1]);
				} else if (int.Parse (data [0]) == 2) {
					mNewEquipValue.evolve_show.attack_area = int.Parse (data [1]);
				} else if (int.Parse (data [0]) == 3) {
					mNewEquipValue.evolve_show.phy_attack = int.Parse (data [1]);
				} else if (int.Parse (data [0]) == 4) {
					mNewEquipValue.evolve_show.mag_attack = int.Parse (data [1]);
				} else if (int.Parse (data [0]) == 5) {
					mNewEquipValue.evolve_show.def_area = int.Parse (data [1]);
				} else if (int.Parse (data [0]) == 6) {
					mNewEquipValue.evolve_show.phy_def = int.Parse (data [1]);
				} else if (int.Parse (data [0]) == 7) {
					mNewEquipValue.evolve_show.mag_def = int.Parse (data [1]);
				} else if (int.Parse (data [0]) == 32) {
					mNewEquipValue.evolve_show.final_hurt = int.Parse (data [1]);
				} else if (int.Parse (data [0]) == 34) {
					mNewEquipValue.evolve_show.final_avoid = int.Parse (data [1]);
				}

				// Entries are paired into rows: an even index starts row i/2, an odd index fills
				// its right side. Five entries give three rows, the last with only a left value.
				if (i % 2 == 0)
				{
					ForgeEquipAttributeValue value = new ForgeEquipAttributeValue();
					value.leftAttribute = showValue[i];
					mListAttribute.Add(value);
				}
				else if (i % 2 == 1)
				{
					ForgeEquipAttributeValue value = (ForgeEquipAttributeValue)mListAttribute[i / 2];
					value.rightAttribute = showValue[i];
					mListAttribute.UpdateItem(value);
				}
			}
			mAttributeListContent.DataProvider = mListAttribute;

		}
	}

	/// <summary>
	/// Returns the view to the no-selection state: icons hidden, add button shown, lists emptied
	/// and the default tips shown.
	/// </summary>
	private void CleanEquip()
	{
		mOldEquip.gameObject.SetActive(false);
		mNewEquip.gameObject.SetActive(false);
		mOldEquipQuality.gameObject.SetActive(false);
		mNewEquipQuality.gameObject.SetActive(false);
		mAddEquip.gameObject.SetActive(true);

		if (mListContent.DataProvider != null)
		{
			mListContent.DataProvider.Clear();
		}

		if (mListAttribute != null)
		{
			mListAttribute.Clear();
		}

		mCostSliver.text = "{daoju_01}" + 0;
		mAddSpriteSliver.Refresh();
		mLevelUp.gameObject.SetActive(false);

		mForgeTips1.text = "[EE7600]鍛造值滿後必然升級，當前有[-]";
		mForgeTips2.text = "[FFFFFF] 零概率 [-]";
		mForgeTips4.text = "[FFFFFF] 零概率 [-]";
		mForgeTips3.text = "[EE7600]直接升級[-]";
	}

	private void OnClickOldEquip(GameObject go)
	{
		// Clicking the current equipment opens the same picker as the add button.
		ForgeEquipListPopup.Show(mModel.EquipsListCollection, CloseAddEquipEventHandler, gameObject.transform);

	}

	private void OnClickNewEquip(GameObject go)
	{
		// Shows the preview built by SetupEquip and SetAttributeChange.
		EquipPopup.Show (mNewEquipValue, "Back", null, EquipPopup.Type.Owner);
	}

    public object Data
    {
        // The value must be an EquipValue. Its etid starts initialization, but only after
        // InitEvent has run.
        set
        {
            if (mIsInit)
            {
                EquipValue equip = value as EquipValue;
                mModel.DoInitialize(equip.etid);
            }
        }
    }

    /// <summary>
    /// After a level-up redraw, receives "UpdateEquipItemCell" with the equipment's etid.
    /// </summary>
    public TypeEventHandler Handler
    {
        get { return mHandler; }
        set { mHandler = value; }
    }
}
