/*
 * Drives the treasure evolution screen: it looks up its widgets, subscribes to the shared
 * evolution model's notifications and asks the server to open the feature. Every notification that
 * changes state ends in ChangePrice, which redraws the platform sprite, the material slots, the
 * progress bar and the chance text from the model's platform level and config tables. Clicking
 * evolve gathers the filled treasure slots into one request and shows the overlay. Success and
 * ordinary failure replies both play the effects, and the arm effect's finish callback shows a
 * reward popup or the result popup, hides the overlay and redraws.
 */
using UnityEngine;

public class TreasureEvoluationController : Controller
{
    private GameObject mTop;
    private GameObject mCenter;
    private GameObject mBottom;
	
	private UIButton mBtnShop;
	private UIButton mBtnSnatchTreasure;
	private UIButton mBtnSupperEvolution;
	
	private UIProgressBar mProgress;
	private UILabel mLabelProgress;
    private UILabel mLabelSuccessDesc;
    
	private UIAddSpriteAtLabel mSpriteLabel;
	
	
	private ITreasureEvoluationModel mModel;
	private GlobalModel mGlobalModel;
	
	private GameObject mOverlay;
	private UISprite mPeiTai;
	private UIAnimation mEffect;
	private UIAnimation mArmEffect;
	
	private UIListContent mMaterialListContent;
    private UIButton mTechnologyBox;
    private UISprite mTechnologyBoxShine;
    
	private UILabel mSuccessTips;
	
	/// <summary>
	/// Slot position remembered when a slot opens the picker, so that the treasure picked later is
	/// placed in that slot.
	/// </summary>
	private int mSelectedPos;
	private UISprite mSuccessEffect;
	
	public TreasureEvoluationController()
	{

	}

	protected override void Start()
	{
		// InitView must run first: InitEvent attaches handlers to the buttons it finds, and the
		// reply to the open request ends in ChangePrice, which writes to the widgets it found.
		InitView();
		InitEvent();
		base.Start();
	}

	private void InitView()
	{
		mTop = UnityHelper.GetObject(transform, "Top");
		mCenter = UnityHelper.GetObject(this.transform, "Center");
		mBottom = UnityHelper.GetObject(transform, "Bottom");

		mOverlay = UnityHelper.GetObject(transform, "BoxColider/Overlay");
		mArmEffect = UnityHelper.Get<UIAnimation>(transform, "Background/Arm_Bg/ArmEffect");
		mEffect = UnityHelper.Get<UIAnimation>(transform, "Background/Arm_Bg/Effect");
		mBtnShop = UnityHelper.GetButton(mTop, "Shop");
		mBtnSnatchTreasure = UnityHelper.GetButton(mTop, "SnatchTreasure");
		// Above aspect 0.6 the two top buttons move to fixed positions mirrored about the centre,
		// at x 237 and -237.
		if (Config.Aspect > 0.6f)
		{
			mBtnShop.transform.localPosition = new Vector3(237, 37, 0);
			mBtnSnatchTreasure.transform.localPosition = new Vector3(-237, 37, 0);
		}
		mBtnSupperEvolution = UnityHelper.GetButton(mBottom, "SupperEvolution");
		mProgress = UnityHelper.Get<UIProgressBar>(mCenter, "Progress/ProgressBar");
		mLabelProgress = UnityHelper.GetLabel(mCenter, "Progress/Label");
		mPeiTai = UnityHelper.GetSprite(mCenter, "PeiTai");

		UIPanel mListPanel = UnityHelper.Get<UIPanel>(mBottom, "ScrollView");
		mMaterialListContent = mListPanel.GetComponentInChildren<UIListContent>();
		mMaterialListContent.ItemRenderer = AssetManager.LoadAtModule("TreasureEvoluationMaterialItemRenderer", "TreasureEvoluation");
		mMaterialListContent.eventHandler = OnEventType;

        mTechnologyBox = UnityHelper.GetButton(mCenter, "TechnologyBox");
        mTechnologyBoxShine = UnityHelper.GetSprite(mTechnologyBox, "Shine");

		mSuccessTips = UnityHelper.GetLabel(mBottom, "SuccessTips");
		
		if (Config.Aspect > 0.7f)
		{
			mSuccessTips.transform.localPosition = new Vector3(169, 48, 0);
		}
		mSuccessEffect = UnityHelper.GetSprite(mCenter, "SuccessEffect");
        LoopPlayEffect();

        SubUserInfoController.Show(gameObject.transform, 60, -32,
            SubUserInfoType.Normal, 0, 0, 0);
	}

	private void InitEvent()
	{
		mModel = ModelManager.GetModel("TreasureEvoluationModel") as ITreasureEvoluationModel;
		mModel.AddObserver("InitSucceed",OnInitSucceed);
		mModel.AddObserver("TreasureEvoluationSuccees", OnTreasureEvoluationSucceed);
		mModel.AddObserver("TREASURE_EVOLUATION_FAILED", OnTreasureEvoluationFailed);
		mModel.AddObserver("TREASURE_EVOLUATION_TRUE_FAILED", OnTreasureEvoluationTrueFailed);
		mModel.AddObserver("OPEN_TREASURE_EVOLUATION_SUCCEED", OnOpenTreasureEvoluationSucceed);

        mModel.AddObserver("CHANGE_TECHNOLOGY_BOX_SUCCEED", OnChageTechnolygyBoxSucceed);
		
		mGlobalModel = ModelManager.GetModel<GlobalModel>();


		EventDelegate.Add(mBtnShop.onClick,OnClickShop);
		EventDelegate.Add(mBtnSnatchTreasure.onClick,OnClickSnatchTreasure);
        EventDelegate.Add(mBtnSupperEvolution.onClick, OnClickEvoluation);
        EventDelegate.Add(mTechnologyBox.onClick, OnClickTechnologyBox);
		
		UIEventListener.Get(mPeiTai.gameObject).onClick = OnClickPeiTai;
		
		// Sent after all observers are added; its reply sets the platform level and, through
		// OnOpenTreasureEvoluationSucceed, runs the first ChangePrice.
		mModel.DoOpenTreasureEvoluation();
	}
	
    protected override void OnDestroy()
    {
        // Removes each observer from the shared model so its notifications stop reaching this
        // destroyed screen, and cancels the pending idle-effect replay; clearing mModel makes a
        // second call do nothing.
        if (mModel != null)
        {
			((IModel)mModel).RemoveObserver("InitSucceed",OnInitSucceed);
			((IModel)mModel).RemoveObserver("TreasureEvoluationSuccees", OnTreasureEvoluationSucceed);
			((IModel)mModel).RemoveObserver("TREASURE_EVOLUATION_FAILED", OnTreasureEvoluationFailed);
			((IModel)mModel).RemoveObserver("TREASURE_EVOLUATION_TRUE_FAILED", OnTreasureEvoluationTrueFailed);
			((IModel)mModel).RemoveObserver("OPEN_TREASURE_EVOLUATION_SUCCEED",OnOpenTreasureEvoluationSucceed);
            ((IModel)mModel).RemoveObserver("CHANGE_TECHNOLOGY_BOX_SUCCEED", OnChageTechnolygyBoxSucceed);
            UpdateManager.GetInstance().RemoveDelayCall(LoopPlayEffect);
			mModel = null;
        }
    }

    /// <summary>
    /// Restarts the idle effect from its first frame; its finish callback hides it and schedules
    /// this method again after 5, so it repeats until OnDestroy removes the delay.
    /// </summary>
    private void LoopPlayEffect()
    {
        mEffect.gameObject.SetActive(true);
        mEffect.isPlay = true;
        mEffect.ResetToBeginning();
        mEffect.onFinished = delegate ()
        {
            mEffect.isPlay = false;
            mEffect.gameObject.SetActive(false);
            UpdateManager.GetInstance().DelayCall(LoopPlayEffect, 5);
        };
    }

	/// <summary>
	/// On finish, suc equal to 1 scales the success sprite up from half size while fading it in
	/// over 0.3, fades it out over 0.5 and shows the reward list after a further 0.5; any other
	/// value opens the result popup at once. Both paths hide the overlay, and ChangePrice redraws
	/// for the level the model stored with the result.
	/// </summary>
	private void OnePlayArmEffect()
	{
		mArmEffect.isPlay = true;
        mArmEffect.onFinished = delegate()
        {
			mArmEffect.isPlay = false;
			if (mModel.EvolutionRewardValue.suc == 1)
			{
				mSuccessEffect.transform.localScale = new Vector3(0.5f, 0.5f, 1);
				TweenScale.Begin(mSuccessEffect.gameObject, 0.3f, new Vector3(1, 1, 1));
				TweenAlpha tweenAlpha = TweenAlpha.Begin(mSuccessEffect.gameObject, 0.3f, 1);
				tweenAlpha.method = UITweener.Method.EaseInOut;
				EventDelegate.Add(tweenAlpha.onFinished, delegate() {
					TweenAlpha.Begin(mSuccessEffect.gameObject, 0.5f, 0);
					UpdateManager.GetInstance().DelayCall(delegate () {
						RewardPopup.Show(mModel.EvolutionRewardValue.listvo, null, "[FFFF00]恭喜您獲得如下獎勵:");
						mOverlay.SetActive(false);
					}, 0.5f);
				}, true);
			}
			else
			{
				TreasureEvoluationPopup.Show(mModel.EvolutionRewardValue, null, transform.parent);
				mOverlay.SetActive(false);
			}
			ChangePrice();
        };
	}
	
	private void PlayEvoluationEffect()
	{
        LoopPlayEffect();
		OnePlayArmEffect();
	}
	
	private void OnInitSucceed(object data)
	{
		ChangePrice();
	}
	
	private void OnTreasureEvoluationSucceed(object data)
	{
		PlayEvoluationEffect();
	}
	
	private void OnTreasureEvoluationFailed(object data)
	{
		PlayEvoluationEffect();
	}
	
	/// <summary>
	/// A reply that fails the action check plays no effect; only the overlay shown on evolve is
	/// hidden.
	/// </summary>
	private void OnTreasureEvoluationTrueFailed(object data)
	{
		mOverlay.SetActive(false);
	}
	
	private void OnOpenTreasureEvoluationSucceed(object data)
	{
		OnInitSucceed(data);
	}

    private void OnChageTechnolygyBoxSucceed(object data)
    {
        ChangePrice();
    }

    private void ResetTreasure()
	{
		ChangePrice();
		OnInitSucceed(null);
	}
	
	private void OnClickProgress(GameObject go)
	{
		if (!mBtnSupperEvolution.isEnabled)
		{
			OnClickEvoluation();
		}
	}
	
	private void OnClickPeiTai(GameObject go)
	{
		XmlTreasureBlank xmltemp = XmlModel.Get<XmlTreasureBlank>(mModel.PeiTaiLevel);
		LabelAlert.Show(xmltemp.info);
	}
	
	private void OnClickOutputIcon(string type, object data)
	{
		
	}
	
	/// <summary>
	/// The picker opens over the model's eligible treasures with this method as its handler, so
	/// ChooseTreasureEvoluation comes back here and fills the slot in mSelectedPos; a null pick
	/// leaves the slot unchanged.
	/// </summary>
	protected void OnEventType(string type, object data)
    {
        if (type == "OPEN_TREASURE_LIST")
        {
			mSelectedPos = (data as TreasureEvoluationMaterialValue).pos;
			CommonListPopup.Show(mModel.TreasureEvoluationListCollection,OnEventType,gameObject.transform,"TreasureEvoluationListRenderer","TreasureEvoluation","選擇寶物");
        }
        else if (type == "ChooseTreasureEvoluation")
        {
			if (data != null)
			{
				mModel.UpdateMaterial(mSelectedPos,data as TreasureValue);
			}
        }
    }
	
	/// <summary>
	/// The bar is the count from direct 12119 (0 when absent) over the third colon field of the
	/// chest row's spend: 3 and "x:y:10" give 0.3 and "3/10", and the shine shows only from 1.
	/// Chances are divided by 10: base_random "250" and random "50" read 25% and +5%.
	/// </summary>
	private void ChangePrice()
	{
		XmlTreasureBlank xmltemp = XmlModel.Get<XmlTreasureBlank>(mModel.PeiTaiLevel);
		
		mPeiTai.spriteName = xmltemp.source_id;
		// The rebuilt slots start empty, so treasures already placed are dropped on every redraw.
		mMaterialListContent.DataProvider = mModel.EvoluationMaterialList(mModel.PeiTaiLevel);
		
		DirectValue direct = mGlobalModel.GetDirectByID(12119); // 科技槽進度
		int index = 0;
		int progress = 0;
		if (direct != null)
		{
			index = direct.num;
		}
		XmlTreasureBlankChest xmlBlankChest = XmlModel.Get<XmlTreasureBlankChest>(1);
		if (xmlBlankChest != null)
		{
			string[] progressPack = xmlBlankChest.spend.Split(':');
            progress = int.Parse(progressPack[2]);
		}
		mProgress.value = (float)index / (float)progress;
		mLabelProgress.text = index + "/" + progress;
        mTechnologyBox.normalSprite = "kejibaoxiang";
        mTechnologyBoxShine.gameObject.SetActive(mProgress.value >= 1);
		mSuccessTips.text = "[FFFF00]橙寶成功機率:[-]\n" + (float.Parse(xmltemp.base_random) / 10).ToString() + "%" + "[00FF00]+" + (float.Parse(xmltemp.random) / 10).ToString() + "%[-]"; 
	}
	
	private void EffectB()
	{
	}
	
	/// <summary>
	/// Joins treasure-slot etids with colons in slot order, for example 101 and 102 give "101:102",
	/// skipping resource slots. The first empty treasure slot shows a hint and nothing is sent;
	/// otherwise the request goes out and the overlay stays until the reply is handled.
	/// </summary>
	private void OnClickEvoluation()
	{
		string str = string.Empty;
		for (int i = 0; i < mMaterialListContent.DataProvider.Count; i++)
		{
			TreasureEvoluationMaterialValue value = mMaterialListContent.DataProvider[i] as TreasureEvoluationMaterialValue;
			if (value.isTreasure)
			{
				if (value.treasure != null)
				{
					if (str == string.Empty)
					{
						str += value.treasure.etid;
					}
					else
					{
						str = str + ":" + value.treasure.etid;
					}
				}
				else
				{
					LabelAlert.Show("請先填充滿材料寶物");
					return;
				}
			}
		}
		ASObject data = new ASObject();
		data["idstr"] = str;
		mModel.DoTreasureEvoluation(data);
		mOverlay.SetActive(true);
	}

    private void OnClickTechnologyBox()
    {
        // Only a full bar claims the chest; the success notification leads back to ChangePrice.
        if (mProgress.value < 1)
        {
            LabelAlert.Show("科技槽滿後，可獲得大量寶物材料");
        }
        else
        {
            mModel.DoChangeTechnologyBox();
        }
    }
	
	private void OnClickDescription()
	{
	}
	
	private void OnCheckChange()
	{
		ChangePrice();
	}
	
	private void OnClickShop()
	{
		GameObject storePopup = Load("TreasureEvoluationStore");
		NGUITools.AddChild(gameObject, storePopup);
	}
	
	private void OnClickSnatchTreasure()
	{
        // 进入夺宝界面
        ModuleManager.Show("SnatchTreasure");
	}
}
