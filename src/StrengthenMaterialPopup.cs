/*
 * Shows a singleton popup where the player ticks up to ten owned treasures or heroes as
 * strengthening material for the item in Data, with a running count and total experience. Show
 * sets the handler, the target, the type and a copy of the prior selection, and CommitData builds
 * the candidate list with items already chosen marked. List CHANGE events add or remove items
 * through ChangeTreasure or ChangeHero and refresh the labels. Confirm hands the selection to the
 * handler and closes, while Back closes without calling it. When treasure mode has no candidates,
 * a tips bar offers jumps to other modules.
 */
using System;
using System.Collections;
using UnityEngine;
using ProtoBuf;
using WPFramework;

public class StrengthenMaterialPopup : DisableBehaviour 
{
	public UILabel title;
	public UIPanel listPanel;
	public UIListContent listContent;
	public UILabel selectedCount;
	public UILabel expCount;
	public UIButton confirm;
	public UIButton back;
	
	public EventHandler Handler;

	private ListCollection mDataProvider;
	private ArrayList mSelectItems;
	/// <summary>
	/// The target item: a TreasureValue when mType is Treasure, and a HeroValue when it is Hero.
	/// </summary>
	private object mData;
	private EType mType;

    // 宝物招募相关
    public GameObject mJumpTipsView;//蓝色条 容器
    public UILabel mLblJumpTips; //蓝色条1 描述信息
    public UIButton mBtnJumpTips; //蓝色条1 跳转按钮
    public UILabel mLblJumpTips2;//蓝色条2 描述信息
    public UIButton mBtnJumpTips2; //蓝色条2按钮

	/// <summary>
	/// Set once Start has run; it tells the treasure Show whether to commit data now or leave it to
	/// Start.
	/// </summary>
	private bool mIsInit;
	
	#region Initialization

	private static StrengthenMaterialPopup mInstance = null;

	protected override void Start()
	{
		Vector4 crapi = listPanel.baseClipRegion;
		// With Config.RealHeight 1136 the clip height is 1136 - 296 + 50 = 890, and y = -445 + 20
		// = -425, so the region's top edge sits 20 units above the panel origin.
		crapi.w = Config.RealHeight - 296 + 50;
		crapi.y = -crapi.w * 0.5f + 20;
		listPanel.baseClipRegion = crapi;
		listContent.eventHandler = OnTrigger;

        // 宝物招募相关
        mJumpTipsView = UnityHelper.GetObject(transform, "JumpTipsView");
        mLblJumpTips = UnityHelper.GetLabel(mJumpTipsView, "Label1");
        mBtnJumpTips = UnityHelper.GetButton(mJumpTipsView, "Sprite1");
        EventDelegate.Add(mBtnJumpTips.onClick, OnClickJumpTips);

        mLblJumpTips2 = UnityHelper.GetLabel(mJumpTipsView, "Label2");
        mBtnJumpTips2 = UnityHelper.GetButton(mJumpTipsView, "Sprite2");
        EventDelegate.Add(mBtnJumpTips2.onClick, OnClickJumpTips2);

		EventDelegate.Add(confirm.onClick, OnConfirm);
		EventDelegate.Add(back.onClick, OnBack);
		// Show may set data on a new instance before its Start has run; in that case the data is
		// committed here, once the list and tips views are wired.
		if(!mIsInit && mData != null)
		{
			CommitData();
		}
		mIsInit = true;
		base.Start();
	}

	private void OnConfirm()
	{
		AudioManager.PlayButtonSound();
		if(Handler != null)
		{
			Handler(mSelectItems);
		}
		Close();
	}

	private void OnBack()
	{
		AudioManager.PlayButtonSound();
		Close();
	}

	private void OnTrigger(string type, object data)
	{
		if(type == ListItemEvent.CHANGE)
		{
			if(mType == EType.Treasure)
			{
				ChangeTreasure(data as TreasureCheckValue);
			}
			else if(mType == EType.Hero)
			{
				ChangeHero(data as HeroCheckValue);
			}
			UpdateText();
		}
	}

	private void ChangeTreasure(TreasureCheckValue value)
	{
		// Unticking removes the treasure, and Remove does nothing if the treasure was not in the
		// list.
		if(!value.isSelected)
		{
			mSelectItems.Remove(value.treasure);
			UpdateText();
			return;
		}
		if(mSelectItems.IndexOf(value.treasure) != -1)
		{
			return;
		}
		// Caps the selection at ten. With ten already chosen, the eleventh tick is reverted on its
		// row through UpdateItem and an alert is shown instead.
		if(mSelectItems.Count >= 10)
		{
			value.isSelected = false;
			mDataProvider.UpdateItem(value);
			LabelAlert.Show("選擇數量已達上限");
			return;
		}
		mSelectItems.Add(value.treasure);
	}

	private void ChangeHero(HeroCheckValue value)
	{
		if(!value.isSelected)
		{
			mSelectItems.Remove(value.hero);
			UpdateText();
			return;
		}
		if(mSelectItems.IndexOf(value.hero) != -1)
		{
			return;
		}
		if(mSelectItems.Count >= 10)
		{
			value.isSelected = false;
			mDataProvider.UpdateItem(value);
			LabelAlert.Show("選擇數量已達上限");
			return;
		}
		mSelectItems.Add(value.hero);
	}
	
	#endregion

	#region Private Operate

	/// <summary>
	/// Sums per-item experience over the whole selection; UpdateText handles the empty case before
	/// this is called.
	/// </summary>
	private int CalculateTreasureExp()
	{
		int exp = 0;
		for(int i=0;i<mSelectItems.Count;i++)
		{
			TreasureValue value = mSelectItems[i] as TreasureValue;
			exp += TreasureHelper.CalculateExperience(value);
		}
		return exp;
	}

	private int CalculateHeroExp()
	{
		int exp = 0;
		for(int i=0;i<mSelectItems.Count;i++)
		{
			HeroValue value = mSelectItems[i] as HeroValue;
			exp += HeroHelper.CalculateExperience(value);
		}
		return exp;
	}
	
	private void CommitTreasure()
	{
		TreasureValue value = mData as TreasureValue;
		GlobalModel model = ModelManager.GetModel<GlobalModel>();
		XmlItemTreasure xmlItem = XmlModel.Get<XmlItemTreasure>(value.item_id);
        // Candidates come from the model for the target's minor type and etid and are then sorted
        // with TreasureComparer.
        ListCollection listData = new ListCollection(model.GetAllMaterialTreasures(xmlItem.minor_type, value.etid));
		listData.Sort(TreasureComparer.Instance);
		mDataProvider = new ListCollection();
		for(int i = 0; i < listData.Count; i++)
		{
			TreasureCheckValue cValue = new TreasureCheckValue();
			cValue.treasure = listData[i] as TreasureValue;
			// Items passed in through SelectItems come back ticked, so reopening the picker keeps
			// the earlier choices.
			cValue.isSelected = mSelectItems.IndexOf(listData[i]) != -1;
			mDataProvider.Add(cValue);
		}
		listContent.ItemRenderer = AssetManager.LoadAtControls(AssetName.TREASURE_MATERIAL_ITEM_RENDERER) as GameObject;
		listContent.DataProvider = mDataProvider;
		title.text = "選擇寶物";
        // The tips bar appears only when there are no candidate treasures, and it then offers a
        // treasure-snatching jump and a shop jump.
        mJumpTipsView.SetActive(mDataProvider.Count == 0);

        if (mJumpTipsView.activeSelf)
        {
            mLblJumpTips.text = "可在奪寶中獲得更多的寶物";
            mBtnJumpTips.GetComponent<UISprite>().spriteName = "SnatchTreasure";

            mLblJumpTips2.text = "可在商城購買經驗寶物包";
            mBtnJumpTips2.GetComponent<UISprite>().spriteName = "store_n";
        }
	}

	private void CommitHero()
	{
		HeroValue value = mData as HeroValue;
		GlobalModel model = ModelManager.GetModel<GlobalModel>();
        ListCollection listData = new ListCollection(model.GetAllMaterialHeros(value.htid));
		listData.Sort(HeroComparer.Instance);
		mDataProvider = new ListCollection();
		for(int i = 0; i < listData.Count; i++)
		{
			HeroCheckValue hValue = new HeroCheckValue();
			hValue.hero = listData[i] as HeroValue;
			hValue.isSelected = mSelectItems.IndexOf(listData[i]) != -1;
			mDataProvider.Add(hValue);
		}
		listContent.ItemRenderer = AssetManager.LoadAtControls(AssetName.HERO_MATERIAL_ITEM_RENDERER) as GameObject;
		listContent.DataProvider = mDataProvider;
		title.text = "選擇英雄";
	}

    // 宝物招募
    public void OnClickJumpTips()
    {
        AudioManager.PlayButtonSound();

        // Hero mode opens the shop on the ticket page without closing this popup. Treasure mode
        // first checks the level requirement for SnatchTreasure.
        if (mType == EType.Hero)
        {
            ModuleManager.Show(ModuleName.SHOP);
            ModelManager.GetModel<ShopModel>().ShowType = ModelShop.TICKET;
        }
        else if (mType == EType.Treasure)
        {
            XmlOpenConditions xmlOpenCondition = XmlModel.Get<XmlOpenConditions>("SnatchTreasure");
            if (xmlOpenCondition != null)
            {
                // Below the required level, the condition's name and message are shown and nothing
                // else happens.
                if (GlobalModel.GetUser().level < xmlOpenCondition.open_point)
                {
                    LabelAlert.Show(xmlOpenCondition.name + xmlOpenCondition.point_out);
                    return;
                }
            }

            ModuleManager.Show(ModuleName.SNATCH_TREASURE);
            // Leaving for the other module closes this popup and hides EquipPromotePopup as well.
            Close();
            EquipPromotePopup.Hide();
        }
    }
    
    /// <summary>
    /// Only treasure mode reacts; after the same level check against the Shop condition, it opens
    /// the shop's goods page.
    /// </summary>
    private void OnClickJumpTips2()
    {
        if (mType == EType.Treasure)
        {
            XmlOpenConditions xmlOpenCondition = XmlModel.Get<XmlOpenConditions>("Shop");
            if (xmlOpenCondition != null)
            {
                if (GlobalModel.GetUser().level < xmlOpenCondition.open_point)
                {
                    LabelAlert.Show(xmlOpenCondition.name + xmlOpenCondition.point_out);
                    return;
                }
            }

            ModuleManager.Show(ModuleName.SHOP);
            ModelManager.GetModel<ShopModel>().ShowType = ModelShop.GOODS;
            Close();
            EquipPromotePopup.Hide();
        }
    }
	
	#endregion
	
	#region Public Methods

	public object Data
	{
		get
		{
			return mData;
		}
		set
		{
			mData = value;
		}
	}

	public EType Type
	{
		get
		{
			return mType;
		}
		set
		{
			mType = value;
		}
	}

	public ArrayList SelectItems
	{
		get
		{
			return mSelectItems;
		}
		set
		{
			// The passed list is copied, so ticking items here leaves the caller's list unchanged
			// until Confirm hands back the new one; null starts an empty selection.
			if(value == null)
			{
				mSelectItems = new ArrayList();
			}
			else
			{
				mSelectItems = new ArrayList(value);
			}
		}
	}

	public void UpdateText()
	{
		selectedCount.text = mSelectItems.Count.ToString();
		// An empty selection shows zero experience without calling the calculators.
		if(mSelectItems.Count == 0)
		{
			expCount.text = "0";
			return;
		}
		int exp = 0;
		if(mType == EType.Treasure)
		{
			exp = CalculateTreasureExp();
		}
		else if(mType == EType.Hero)
		{
			exp = CalculateHeroExp();
		}
		expCount.text = exp.ToString();
	}
	
	public void CommitData()
	{
		if(mType == EType.Treasure)
		{
			CommitTreasure();
		}
		else if(mType == EType.Hero)
		{
			CommitHero();
		}
		UpdateText();
	}
	
	public void Open()
	{
		PopupManager.AddPopup(gameObject, true, false, null);
	}
	
	/// <summary>
	/// Resets every field and mInstance, so the next Show creates a fresh popup.
	/// </summary>
	public void Close()
	{
		mData = null;
		Handler = null;
		mSelectItems = null;
		mDataProvider = null;
		mInstance = null;
		mIsInit = false;
		PopupManager.RemovePopup(gameObject, true);
	}

	public static void Show(TreasureValue value, ArrayList selects=null, EventHandler handler=null)
	{
		if(mInstance == null)
		{
			GameObject go = AssetManager.LoadAtControls(AssetName.STRENGTHEN_MATERIAL_POPUP) as GameObject;
			GameObject popup = Instantiate(go) as GameObject;
			mInstance = popup.GetComponent<StrengthenMaterialPopup>();
			mInstance.Open();
		}
		mInstance.Handler = handler;
		mInstance.Data = value;
		mInstance.Type = EType.Treasure;
		mInstance.SelectItems = selects;
		// A freshly created instance has not run Start yet, so committing is left to Start.
		if(mInstance.mIsInit)
		{
			mInstance.CommitData();
		}
	}

	public static void Show(HeroValue value, ArrayList selects=null, EventHandler handler=null)
	{
		if(mInstance == null)
		{
			GameObject go = AssetManager.LoadAtControls(AssetName.STRENGTHEN_MATERIAL_POPUP) as GameObject;
			GameObject popup = Instantiate(go) as GameObject;
			mInstance = popup.GetComponent<StrengthenMaterialPopup>();
			mInstance.Open();
		}
		mInstance.Handler = handler;
		mInstance.Data = value;
		mInstance.Type = EType.Hero;
		mInstance.SelectItems = selects;
		// The hero overload commits straight away, whether or not Start has run.
		mInstance.CommitData();
	}

	public static void Hide()
	{
		if(mInstance != null)
		{
			mInstance.Close();
		}
	}
	
	#endregion

	/// <summary>
	/// Selects which list, item renderer, title and experience calculation the popup uses.
	/// </summary>
	public enum EType
	{
		Treasure,
		Hero,
	}
}
