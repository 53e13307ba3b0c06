/*
 * Runs a strengthening popup for one piece of equipment, shown through the static Show, which
 * builds a single instance on first use and reuses it afterwards. A single strengthen comes back
 * through "Up_item_level": the reply is kept in mUpItemData, the hammer and strengthen animations
 * play, then OnUpItemLevel shows the crit mark, the level gain and the stat growth with tweens. At
 * the end of those tweens the stored equipment is refreshed. An auto strengthen comes back through
 * "Auto_up_item_level" with a list of steps that a repeating 1.5-second timer replays one by one
 * through the same animation path. While mAuto is set both request buttons are ignored.
 */
using System;
using UnityEngine;

public class EquipStrengthenPopup : UIAutoCommitBehaviour {

    private UIEquipBodyRender mEquipCard;

	private UIButton mReturnBtn;
	private UIButton mAutomatiBtn;
	private UIButton mStrengthenBtn;

	private UILabel mItemName;
	
	private UILabel mLvLabel;
	private UILabel mInfoLabel;
	
	
	private UILabel mSliverNum;	

    private UISprite mCrit;    

    private UISprite mLevelUp;

    private UILabel mLevelUpNum;

    private UILabel mAdd;

    private UISprite mCollection;

	private UISprite mHammerEffects;
	
	private UIAnimation mHammerEffect;
	
	private UISprite mEquipStrengthenEffects;
	
	private UIAnimation mEquipStrengthenEffect;
	
	/// <summary>
	/// True while an auto-strengthen replay is running; both request buttons check it and do
	/// nothing while it is set.
	/// </summary>
	protected bool mAuto;
	/// <summary>
	/// A plain field, so assigning it does not redraw; a redraw needs UpdateEquip or InvalidNow.
	/// </summary>
	private object Data;

    private EquipModel mModel;

    private EventHandler mCloseHandler;

	protected UIListContent mListContent;

	/// <summary>
	/// The one popup reused by Show; only created when it is still null.
	/// </summary>
	private static EquipStrengthenPopup mInstance = null;

	/// <summary>
	/// The reply or step entry being animated; it is read again when the animations end, in
	/// OnEquipStrengthenEffectFinish and OnUpItemLevelEnd.
	/// </summary>
	private object mUpItemData;

	///<summary>
	///Auto data list,
	///</summary>
	protected object[] mAutoList;

	///<summary>
	///Auto up num
	///</summary>
	protected int mAutoNum;

    protected override void Start()
    {

       	this.InitView();
		this.InitComponent();
		
		this.mListContent = gameObject.GetComponentInChildren<UIListContent>();
		this.mListContent.ItemRenderer = AssetManager.LoadAtModule("LvUpChangeItemRenderer", "Equip");
		// The list starts empty and is filled by CommitData once Data is set.
		this.mListContent.DataProvider = null;

        this.mModel = ModelManager.GetModel<EquipModel>();
        // Two separate server notifications: one for a single strengthen and one carrying the
        // whole auto-strengthen result.
        this.mModel.AddObserver("Up_item_level", this.OnOneUpItem);
        this.mModel.AddObserver("Auto_up_item_level", this.OnAutoUpItem);

		EventDelegate.Add(mReturnBtn.onClick, OnClose);
        EventDelegate.Add(mAutomatiBtn.onClick, OnAutomati);
        EventDelegate.Add(mStrengthenBtn.onClick, OnStrengthen);

        base.Start();
    }

	private void OnDestroy()
    {

        if (this.mModel != null)
        {

            this.mModel.RemoveObserver("Up_item_level", OnOneUpItem);
            this.mModel.RemoveObserver("Auto_up_item_level", OnAutoUpItem);
        }

		// Both timers may still be registered if the popup closes mid-animation or mid-replay.
		UpdateManager.GetInstance().RemoveTimerHandler(OnUpItemLevelEnd);
		UpdateManager.GetInstance().RemoveTimerHandler(OnAddTimer);
    }

	private void InitView()
	{


	}

	private void InitComponent()
	{
        this.mEquipCard = UnityHelper.Get<UIEquipBodyRender>(transform, "CenterCanvas/EquipBodyRender");
		this.mReturnBtn = UnityHelper.GetButton(transform, "buttonGroup/ReturnBtn");
		this.mAutomatiBtn = UnityHelper.GetButton(transform, "buttonGroup/AutomaticBtn");
		this.mStrengthenBtn = UnityHelper.GetButton(transform, "buttonGroup/StrengthenBtn");

		Transform info = UnityHelper.Get<Transform>(transform, "CenterCanvas/RightPanel/WhitePanel");
		this.mItemName = UnityHelper.GetLabel(info, "ItemName");
		this.mLvLabel = UnityHelper.GetLabel(info, "LvLabel");
		this.mInfoLabel = UnityHelper.GetLabel(info, "InfoLabel");
		this.mInfoLabel.text = "[006600]分解或出售將返\n還全部強化花費";

		this.mSliverNum = UnityHelper.GetLabel(info, "SliverNum");


// AniPanel
        this.mCollection = UnityHelper.GetSprite(transform, "AniPanel/Collection");
        // mCrit, mLevelUp and its label sit inside mCollection, so scaling and fading mCollection
        // moves them together.
        this.mCrit = UnityHelper.GetSprite(this.mCollection, "Crit");
        this.mLevelUp = UnityHelper.GetSprite(this.mCollection, "LevelUp");
        this.mLevelUpNum = UnityHelper.GetLabel(this.mCollection, "LevelUp/Label");

        this.mAdd = UnityHelper.GetLabel(transform, "AniPanel/Add");

        this.mHammerEffects = UnityHelper.GetSprite(transform, "CenterCanvas/HammerEffects");
		// Effects stay hidden until a strengthen reply plays them.
		this.mHammerEffects.gameObject.SetActive(false);
		this.mHammerEffect = this.mHammerEffects.GetComponent<UIAnimation>();
		
		this.mEquipStrengthenEffects = UnityHelper.GetSprite(transform, "CenterCanvas/EquipStrengthenEffects");
		this.mEquipStrengthenEffects.gameObject.SetActive(false);
		this.mEquipStrengthenEffect = this.mEquipStrengthenEffects.GetComponent<UIAnimation>();

	}
	

	protected override void CommitData()
	{

		// Data is cast with 'as', so a non-EquipValue object would leave itemvo null here.
		if(this.Data != null)
		{

			EquipValue itemvo = this.Data as EquipValue;
			XmlItemArm itemXml = XmlModel.Get<XmlItemArm>(itemvo.item_id);
            GlobalModel currentModel = ModelManager.GetModel<GlobalModel>();

            this.mEquipCard.Data = itemvo;
			this.mItemName.text = itemXml.name;
			this.mItemName.color = ColorConfig.GetColor(itemXml.quality);

			// The cap shown is twice the player's level, e.g. level 15 on a level-20 player shows
			// "15/40".
			this.mLvLabel.text = "[0033ff]等級[-][000000]" + itemvo.level +"/"+ currentModel.User.level*2 +"[-]";
			this.mListContent.DataProvider = CreateLvChangeData(itemvo);

			XmlReinforceFee fee = XmlModel.Get<XmlReinforceFee>(itemXml.strengthenfee_id);
		}
	}
	
	//生成器属性变化数据
	private ListCollection CreateLvChangeData(EquipValue val)
	{

		// The rows compare the given value with a next-level value taken from a CopyEquipValue of
		// it and raised by one level.
		CopyEquipValue copyObj = new CopyEquipValue();
		copyObj.copy(val);

		EquipValue currentEquipValue = copyObj.GetEquipValue();
		EquipValue nextEquipValue = copyObj.GetEquipValue();
		nextEquipValue.level ++;

		// Only decides which attribute rows appear: a row is added only when this base attribute
		// is above zero.
		AttributeValue val1 = EquipHelper.CalculateEquipAttribute(currentEquipValue);
		ListCollection _myData = new ListCollection();

		// A level row is only added for equipment already above level 0.
		if (currentEquipValue.level > 0)
		{

			LvUpChangeValue lvVal = new LvUpChangeValue();
			lvVal.beforeStr = "[4A190A]等級[-][000000]"+currentEquipValue.level+"[-]";
			lvVal.afterStr = "[4A190A]"+nextEquipValue.level+"[-]";
			_myData.Add(lvVal);
		}
		
		if (val1.hp > 0)
		{

			LvUpChangeValue lvVal = new LvUpChangeValue();
			// Rows here show only the base attribute, without any refine part.
			lvVal.beforeStr = "[4A190A]生命[-][000000]"+Mathf.Floor(EquipHelper.CalculateCurrentAttribute(currentEquipValue).hp)+"[-]";
			lvVal.afterStr = "[4A190A]"+Mathf.Floor(EquipHelper.CalculateCurrentAttribute(nextEquipValue).hp)+"[-]";
			_myData.Add(lvVal);
		}
		
		if (val1.damage > 0)
		{

			LvUpChangeValue lvVal = new LvUpChangeValue();
			lvVal.beforeStr = "[4A190A]攻擊[-][000000]"+Mathf.Floor(EquipHelper.CalculateCurrentAttribute(currentEquipValue).damage)+"[-]";
			lvVal.afterStr = "[4A190A]"+Mathf.Floor(EquipHelper.CalculateCurrentAttribute(nextEquipValue).damage)+"[-]";
			_myData.Add(lvVal);
		}
		
		if (val1.magDefend > 0)
		{

			LvUpChangeValue lvVal = new LvUpChangeValue();
			lvVal.beforeStr = "[4A190A]法防[-][000000]"+Mathf.Floor(EquipHelper.CalculateCurrentAttribute(currentEquipValue).magDefend)+"[-]";
			lvVal.afterStr = "[4A190A]"+Mathf.Floor(EquipHelper.CalculateCurrentAttribute(nextEquipValue).magDefend)+"[-]";
			_myData.Add(lvVal);
		}
		
		if (val1.phyDefend > 0)
		{
			LvUpChangeValue lvVal = new LvUpChangeValue();
			lvVal.beforeStr = "[4A190A]物防[-][000000]"+Mathf.Floor(EquipHelper.CalculateCurrentAttribute(currentEquipValue).phyDefend)+"[-]";
			lvVal.afterStr = "[4A190A]"+Mathf.Floor(EquipHelper.CalculateCurrentAttribute(nextEquipValue).phyDefend)+"[-]";
			_myData.Add(lvVal);
		}
		
		return _myData;
	}

	private void OnClose()
	{

		AudioManager.PlayButtonSound();

		this.mAuto = false;
		// Pushing the current value to GlobalModel and clearing mAuto before the handler runs
		// means the caller sees the latest equipment.
		this.UpdateEquip(this.Data as EquipValue);
		
		if(this.mCloseHandler != null)
		{

			// The close handler receives the equipment being shown.
			this.mCloseHandler(this.Data);
		}

		PopupManager.RemovePopup(this.gameObject, true);
	}

	private void OnAutomati()
	{

		AudioManager.PlayButtonSound();

		// The server sends back every step at once; they are replayed in OnAutoUpItem.
		if (!this.mAuto)
		{

			this.mModel.DoAutoUpItemLevel((this.Data as EquipValue).etid);
		}
	}

	private void OnStrengthen()
	{

		AudioManager.PlayButtonSound();

		if (!this.mAuto)
		{

			this.mModel.DoUpItemLevel((this.Data as EquipValue).etid, 1);
		}
	}

	private void OnShowHammerEffects(object data)
	{

		// Disabled here and re-enabled only in OnUpItemLevelEnd, after all tweens of this step
		// have run.
		this.mStrengthenBtn.enabled = false;
		this.mAutomatiBtn.enabled = false;

		// Stored so OnEquipStrengthenEffectFinish can pass the same reply or step to
		// OnUpItemLevel.
		this.mUpItemData = data;

		this.mHammerEffects.gameObject.SetActive(true);
		
		if(this.mHammerEffects.atlas == null)
		{
			
			string path = AssetURI.GetUIEffectsPath("HammerEffects");
			UIAtlas atlas = AssetManager.Load<UIAtlas>(path);
			this.mHammerEffects.atlas = atlas; 
		}
		
		this.mHammerEffect.onFinished = this.OnHammerEffectFinish;
		this.mHammerEffect.Play();
	}

	private void OnHammerEffectFinish()
	{

		this.mHammerEffects.gameObject.SetActive(false);
		this.mHammerEffect.ResetToBeginning();
		
		// 锤子动画结束后，播放装备强化动画
		this.OnShowEquipStrengthenEffects();
	}

	private void OnShowEquipStrengthenEffects()
	{

		this.mEquipStrengthenEffects.gameObject.SetActive(true);
		
		if(this.mEquipStrengthenEffects.atlas == null)
		{
			
			string path = AssetURI.GetUIEffectsPath("EquipStrengthenEffects");
			UIAtlas atlas = AssetManager.Load<UIAtlas>(path);
			this.mEquipStrengthenEffects.atlas = atlas;
		}

        AudioManager.GetInstance().PlaySound("qianghua");

		this.mEquipStrengthenEffect.onFinished = this.OnEquipStrengthenEffectFinish;
		this.mEquipStrengthenEffect.Play();
	}

	private void OnEquipStrengthenEffectFinish()
	{

		this.mEquipStrengthenEffects.gameObject.SetActive(false);
		this.mEquipStrengthenEffect.ResetToBeginning();
		
		// 装备强化动画结束后，显示强化结果
		this.OnUpItemLevel(this.mUpItemData);
	}


	private void OnOneUpItem(object data)
	{
		
		// Data takes the new equipment at once; the popup is redrawn only after the animations,
		// through UpdateEquip in OnUpItemLevelEnd.
		this.Data = ObjectHelper.Get<EquipValue>((data as ASObject)["itemvo"]);
		
		this.OnShowHammerEffects(data);
	}
	
	private void OnAutoUpItem(object data)
	{

		// Set before anything else so both request buttons are locked for the whole replay.
		this.mAuto = true;
		
		// The final equipment state is applied at once; each step below only changes the level
		// shown.
		this.UpdateEquip(ObjectHelper.Get<EquipValue>((data as ASObject)["itemvo"]));
		
		this.mAutoNum = 0;
		this.mAutoList = (object[])(data as ASObject)["proc_list"];
		
		// Repeats every 1.5 seconds until OnAddTimer removes it after the last step.
		UpdateManager.GetInstance().AddTimerHandler(OnAddTimer, 1.5f, -1);
		
		// Called directly as well, so the first step plays without waiting 1.5 seconds.
		this.OnAddTimer();
	}
	
	///<summary>
	///up one level
	///</summary>
	private void OnUpItemLevel(object data)
	{

		// Drops a pending end from the previous step so it cannot fade this step's result.
		UpdateManager.GetInstance().RemoveTimerHandler(OnUpItemLevelEnd);
		
		// Old tweens are switched off and scale, alpha and position reset before the new tweens
		// begin.
		this.OnTweenEnabledFalse();
					
		this.mCollection.transform.localScale = new Vector3(1,1,1);
		this.mCollection.alpha = 1;
		this.mAdd.alpha = 1;

		this.mAdd.transform.localPosition = new Vector3(this.mAdd.transform.position.x,-69,0);

		// A "dodge" value of 1 shows the crit mark; any other value hides it.
		if((int)(data as ASObject)["dodge"] == 1)
        {
            this.mCrit.gameObject.SetActive(true);
		}
        else
        {
            this.mCrit.gameObject.SetActive(false);
		}

        // "d_lv" is the number of levels gained in this step.
        this.mLevelUpNum.text = "[de11ff]" + (int)(data as ASObject)["d_lv"] + "[-]";
        this.mLevelUp.gameObject.SetActive(true);

        this.mCollection.transform.localScale = new Vector3(1, 1, 1);
        // mCollection pulses from 1 to 1.5 in 0.1 seconds, then OnUpItemLevelAfter brings it back.
        TweenScale.Begin(this.mCollection.transform.gameObject, 0.1f, new Vector3(1.5f, 1.5f, 1f)).SetOnFinished(this.OnUpItemLevelAfter);

		
        // The growth text multiplies each growth stat by the levels gained in this step.
        this.mAdd.text = this.GetLvUpGrowString(XmlModel.Get<XmlItemArm>((this.Data as EquipValue).item_id), (int)(data as ASObject)["d_lv"]);
        this.mAdd.gameObject.SetActive(true);
		// The growth text rises 15 units in half a second, then OnUpItemLevelPosEnd lifts and
		// fades it.
		TweenPosition.Begin(this.mAdd.gameObject, 0.5f, new Vector3(this.mAdd.transform.position.x, this.mAdd.transform.position.y + 15f, 0f)).SetOnFinished(this.OnUpItemLevelPosEnd);
	}

    private void OnUpItemLevelAfter()
    {

        // Scales back to normal size in 0.1 seconds, then schedules the end of the step.
        TweenScale.Begin(this.mCollection.transform.gameObject, 0.1f, new Vector3(1, 1, 1f)).SetOnFinished(this.OnUpItemLevelAfter1);
    }

    private void OnUpItemLevelAfter1()
    {

        // The finished TweenScale is removed so the next step starts from a fresh tween.
        if (this.mCollection.GetComponent<TweenScale>() != null)
        {
            
            GameObject.Destroy(this.mCollection.GetComponent<TweenScale>());
        }
		
		// The result stays on screen for one second before OnUpItemLevelEnd fades it.
		UpdateManager.GetInstance().AddTimerHandler(OnUpItemLevelEnd,1f,1);
    }
	
	private void OnUpItemLevelEnd()
	{
		UpdateManager.GetInstance().RemoveTimerHandler(OnUpItemLevelEnd);

		// mCollection fades out over half a second.
		TweenAlpha.Begin(this.mCollection.transform.gameObject, 0.5f, 0);

		// Only a single-strengthen reply carries "itemvo"; a step entry without that key leaves
		// Data as set by OnAutoUpItem.
		if((this.mUpItemData as ASObject).ContainsKey("itemvo"))
		{
		    this.UpdateEquip(ObjectHelper.Get<EquipValue>((this.mUpItemData as ASObject)["itemvo"]));
		}
		
		this.mStrengthenBtn.enabled = true;
		this.mAutomatiBtn.enabled = true;
	}

    private void OnUpItemLevelPosEnd()
    {

        // Moves up another 30 units while fading over 1.5 seconds.
        TweenPosition.Begin(this.mAdd.gameObject, 0.5f, new Vector3(this.mAdd.transform.position.x, this.mAdd.transform.position.y + 30f, 0f));
        TweenAlpha.Begin(this.mAdd.transform.gameObject, 1.5f, 0f);
    }
	
	private void OnTweenEnabledFalse()
	{

        // Each tween is switched off only when that component already exists on the object.
        if (this.mCollection.GetComponent<TweenScale>() != null)
        {

            this.mCollection.GetComponent<TweenScale>().enabled = false;
        }

        if (this.mCollection.GetComponent<TweenAlpha>() != null)
        {

            this.mCollection.GetComponent<TweenAlpha>().enabled = false;
        }

        if (this.mAdd.GetComponent<TweenAlpha>() != null)
        {

            this.mAdd.GetComponent<TweenAlpha>().enabled = false;
        }

        if (this.mAdd.GetComponent<TweenPosition>() != null)
        {

            this.mAdd.GetComponent<TweenPosition>().enabled = false;
        }
	}
	
	
	private void UpdateEquip(EquipValue data)
	{

		this.Data = data;
		
		GlobalModel model = ModelManager.GetModel<GlobalModel>();
		// Passes the equipment to GlobalModel so the rest of the game sees the new state.
		model.UpdateEquip(data);

		// Marks the view invalid and validates it so the popup is redrawn from the new Data.
		this.mInvalidate = true;
		this.Validate();
	}
	
	
	private void OnAddTimer()
	{

		// Plays step mAutoNum while steps remain; otherwise ends the replay.
		if(mAutoList.Length > 0 && this.mAutoNum < this.mAutoList.Length)
		{
			
			this.OnShowHammerEffects(this.mAutoList[this.mAutoNum]);
			
			CopyEquipValue obj = new CopyEquipValue();
			obj.copy(this.Data);

			EquipValue equip = obj.GetEquipValue();
			// The preview copies Data, which holds the final state, and replaces only the level
			// with this step's "nlv".
			equip.level = (int)(this.mAutoList[this.mAutoNum] as ASObject)["nlv"];
			
			XmlItemArm itemXml = XmlModel.Get<XmlItemArm>(equip.item_id);
			GlobalModel currentModel = ModelManager.GetModel<GlobalModel>();
			
			this.mLvLabel.text = "[0033ff]等級[-][000000]" + equip.level +"/"+ currentModel.User.level*2 +"[-]";
			
			this.mListContent.DataProvider = CreateLvChangeData(equip);
			
			// Advanced after the step is shown so the next timer tick takes the following entry.
			this.mAutoNum ++;
		}
		else
		{

			EquipValue itemvo = this.Data as EquipValue;
			// After the last step, equipment still below twice the player's level brings up the
			// silver item alert.
			if(itemvo.level < GlobalModel.GetUser().level * 2)
			{
			ItemAlert.Show(ItemAlert.SILVER,0);	
			}
			
		 	// Removing the timer and clearing mAuto unlocks both request buttons.
		 	UpdateManager.GetInstance().RemoveTimerHandler(OnAddTimer);
			this.mAuto = false;
		}
	}

	public EventHandler CloseHandler
	{

		set {this.mCloseHandler = value;}
	}

	public void Open(Transform transform)
	{
        // The popup is added under the given transform.
        PopupManager.AddPopup(this.gameObject, false, false, transform);
		
	}

	public static void Show(object data, Transform transform, EventHandler closeHandler = null)
	{

		// Only the first call loads and opens the prefab; later calls reuse the same instance.
		if (mInstance == null)
		{

			GameObject prefab = AssetManager.LoadAtModule("EquipStrengthenPopup", "Equip");
			GameObject instance = (GameObject)GameObject.Instantiate(prefab);

			mInstance = instance.GetComponent<EquipStrengthenPopup>();

			mInstance.Open(transform);
		}
		
		mInstance.Data = data;
		mInstance.CloseHandler = closeHandler;
		// Forces a redraw now, since assigning the Data field alone does not redraw.
		mInstance.InvalidNow();
    }

    public string GetLvUpGrowString(XmlItemArm xmlItem, int level)
    {
        string res = string.Empty;
        // A missing item entry gives an empty string.
        if (xmlItem == null)
        {
            return res;
        }

        if (xmlItem.grow_hp > 0)
        {
            // Each line is growth times levels, e.g. grow_hp 12 over 3 levels gives "+36"; the
            // order is life, attack, physical defence, magic defence.
            res += "生命: +" + xmlItem.grow_hp * level+"\n";
        }

        if (xmlItem.grow_attack > 0)
        {
            res += "攻擊: +" + xmlItem.grow_attack * level + "\n";
        }

        if (xmlItem.grow_physical_defend > 0)
        {
            res += "物防: +" + xmlItem.grow_physical_defend * level + "\n";
        }

        if (xmlItem.grow_magic_defend > 0)
        {
            res += "法防: +" + xmlItem.grow_magic_defend * level + "\n";
        }

        return res;
    }
}
