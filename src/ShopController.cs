/*
 * Runs the shop screen with three tabs: hero recruiting, items and gift packs. Selecting a tab
 * asks ShopModel for data and hides every canvas, and the model's notifications refill the shared
 * list or the two hero package renderers. Events from the list, the renderers and the child
 * windows all arrive at OnTriggerEvent, which calls model actions or opens the buy, gold-tear or
 * pack windows. Observers registered in Start are removed in OnDestroy. A red dot on the packs tab
 * and the city's "Shop" flag track whether any gift or free draw is waiting.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopController : Controller
{
	private UIToggle mTabPleaseGod;
	private UIToggle mTabGoods;
	private UIToggle mTabPacks;
	private GameObject mRedDot;
	
	private UIButton mRechargeBtn;
	
	private Transform mPackageHeroCanvs;
	private GoldHeroTearWin mGoldHeroTearWin;
	
	private Transform mCanvas;
	private UIPanel mGoodsPanel;
	private ShopBuyWin mShopBuyWin;
	private ShopHeroShowWin mHeroShowWin;
	private PacksShowWin mPacksShowWin;
	
	private UIButton mHeroExchange;
	private UIButton mHeroTeam;
	private ShopModel mModel;
	private ListCollection mPackageHeroData;
	private UIPackageHeroItemRenderer[] mPackageHeroList;
	private UIListContent mList;
	private ListCollection mListCollection;
	private LoginModel mLoginModel;
	protected override void Start()
	{
		// Created before any list arrives so OnGetList can clear it and OnBuyItemCallbackResult
		// can iterate it.
		mListCollection = new ListCollection();
		InitializeView();
		
		mModel = ModelManager.GetModel<ShopModel>();
		mLoginModel = ModelManager.GetModel<LoginModel>();
		EventDelegate.Add(mTabPleaseGod.onChange, new EventDelegate.Callback(OnPleaseGod));
		EventDelegate.Add(mTabGoods.onChange, new EventDelegate.Callback(OnGoods));
		EventDelegate.Add(mTabPacks.onChange, new EventDelegate.Callback(OnPacks));
		EventDelegate.Add(mRechargeBtn.onClick, new EventDelegate.Callback(OnRecharge));
		EventDelegate.Add(mHeroExchange.onClick, new EventDelegate.Callback(OnHeroExchange));
		EventDelegate.Add(mHeroTeam.onClick, new EventDelegate.Callback(OnHeroTeam));
		
		mList.eventHandler = new TypeEventHandler(OnTriggerEvent);
		mShopBuyWin.eventHandler = new TypeEventHandler(OnTriggerEvent);
		mGoldHeroTearWin.eventHandler = new TypeEventHandler(OnTriggerEvent);
		mModel.AddObserver("Tear_package_hero", OnTearPackafeHero);
		mModel.AddObserver("Get_item_list_succ", OnGetList);
		mModel.AddObserver("Get_vip_limit_shop", OnGetVipList);
		mModel.AddObserver("Show_hero", OnShowHero);
		mModel.AddObserver("Shop_win_change", StartOpenType);
		mModel.AddObserver("BuyItemCallbackResult", OnBuyItemCallbackResult);
		mLoginModel.AddObserver("Share_wechat", OnShareCallBack);
		
		// The packs tab appears only when Config.IsShowVip is set.
		mTabPacks.gameObject.SetActive(Config.IsShowVip);
		mRedDot.SetActive(mModel.NewVipGift);
		SubUserInfoController.Show(gameObject.transform, 60, -32, SubUserInfoType.Normal);
		// Selecting a tab here fires that toggle's onChange, which makes the first data request.
		StartOpenType(null);
	}
	
	protected override void OnDestroy ()
	{
		// The null check skips removal when Start never ran or removal already happened.
		if (mModel != null)
		{
			mModel.RemoveObserver("Tear_package_hero", OnTearPackafeHero);
			mModel.RemoveObserver("Get_item_list_succ", OnGetList);
			mModel.RemoveObserver("Get_vip_limit_shop", OnGetVipList);
			mModel.RemoveObserver("Show_hero", OnShowHero);
			mModel.RemoveObserver("Shop_win_change", StartOpenType);
			mModel.RemoveObserver("BuyItemCallbackResult", OnBuyItemCallbackResult);
			mLoginModel.RemoveObserver("Share_wechat", OnShareCallBack);
			mModel = null;
			mLoginModel = null;
		}
		base.OnDestroy ();
	}
	void OnBuyItemCallbackResult(object data)
	{
		ASObject asobj = (ASObject)data;
		int shop_id = (int)asobj["shopid"];
		int num = (int)asobj["num"];
		// Only the goods list is kept in mListCollection, so pack purchases never match here.
		foreach (ShopGoodsValue value in mListCollection)
		{
			if (value.shopid == shop_id)
			{
				// proc_count feeds the escalating price in ShopBuyWin, and bproc is clamped at 0,
				// e.g. 3 left minus 5 bought gives 0.
				value.proc_count += num;
				value.bproc -= num;
				value.bproc = value.bproc < 0 ? 0 : value.bproc;
				mList.DataProvider.UpdateItem(value);
			}
		}
	}
	void InitializeView()
	{
		UIGrid tabObj = UnityHelper.Get<UIGrid>(transform, "Menu/Tab");
		mTabPleaseGod = ToggleTabController.Show(tabObj.transform, "招募", 1, 156, 66);
		mTabGoods = ToggleTabController.Show(tabObj.transform, "道具", 1, 156, 66);
		mTabPacks = ToggleTabController.Show(tabObj.transform, "禮包", 1, 156, 66);
		tabObj.repositionNow = true;
		
		mRechargeBtn = UnityHelper.Get<UIButton>(transform, "Menu/RechargeBtn");
		mRedDot = UnityHelper.GetObject(mTabPacks, "Flag");
		
		mPackageHeroCanvs = UnityHelper.Get<Transform>(transform, "PackageHeroCanvs");
		// Exactly two renderers, PackageHero0 and PackageHero1; FristOpenTween, CheckRedDot and
		// ChangePackafeHeroCanvas all index by this length.
		mPackageHeroList = new UIPackageHeroItemRenderer[2];
		Transform obj = UnityHelper.Get<Transform>(mPackageHeroCanvs, "CenterCanvas");
		for (int i = 0; i < 2 ; i++)
		{
			mPackageHeroList[i] = UnityHelper.Get<UIPackageHeroItemRenderer>(obj, "PackageHero" + i);
			mPackageHeroList[i].eventHandler = new TypeEventHandler(OnTriggerEvent);
		}
		mHeroExchange = UnityHelper.GetButton(obj,"HeroExchange");
		mHeroTeam = UnityHelper.GetButton(obj, "HeroTeam");
		mGoldHeroTearWin = UnityHelper.Get<GoldHeroTearWin>(transform, "GoldHeroTearWin");
		
		mCanvas = UnityHelper.Get<Transform>(transform, "Canvas");
		mGoodsPanel = UnityHelper.Get<UIPanel>(mCanvas, "ScrollView");
		// Visible height in design units. Example: DesignWidth 640 on a 640 x 1136 screen gives
		// 1136, so w is 866 and y is -433, putting the clip region's top edge at 0.
		float height = Config.DesignWidth * Screen.height/(Screen.width);
		Vector4 range;//    裁剪框坐标和宽高
		range = new Vector4();
		Vector4 range2 = mGoodsPanel.baseClipRegion;//    记录原有值
		range.x = range2.x;
		range.z = range2.z;
		range.w = height - 300f + 30;
		range.y = -range.w / 2.0f;
		mGoodsPanel.baseClipRegion = range;
		mList = UnityHelper.Get<UIListContent>(mCanvas, "ScrollView/ListContent");
		
		mShopBuyWin = UnityHelper.Get<ShopBuyWin>(transform, "ShopBuyWin");
		mPacksShowWin = UnityHelper.Get<PacksShowWin>(transform, "PacksShowWin");
	}
	
	void StartOpenType(object data)
	{
		if (mHeroShowWin != null && mHeroShowWin.gameObject.activeSelf)
			mHeroShowWin.gameObject.SetActive(false);
		// ShowType "1" opens items, "2" opens packs and anything else opens recruiting; it is
		// cleared afterwards, so a later "Shop_win_change" without a new value goes to recruiting.
		switch ((string)mModel.ShowType)
		{
		case "1":
			mTabGoods.value = true;
			break;
		case "2":
			mTabPacks.value = true;
			break;
		default:
			mTabPleaseGod.value = true;
			break;
		}
		mModel.ShowType = string.Empty;
	}
	
	void FristOpenTween()
	{
		// Each renderer starts at x = ±316 and slides to ±152 over 0.2 seconds, keeping its y.
		mPackageHeroList[0].transform.localPosition = new Vector3(-316f, mPackageHeroList[0].transform.localPosition.y, 0f);
		mPackageHeroList[1].transform.localPosition = new Vector3(316f, mPackageHeroList[1].transform.localPosition.y, 0f);
		TweenPosition.Begin(mPackageHeroList[0].gameObject, 0.2f, new Vector3(-152f, mPackageHeroList[0].transform.localPosition.y, 0f));
		TweenPosition.Begin(mPackageHeroList[1].gameObject, 0.2f, new Vector3(152f, mPackageHeroList[1].transform.localPosition.y, 0f));
	}
	
	bool mAnimate;
	void OnPleaseGod()
	{
		if (mTabPleaseGod.value)
		{
			mModel.DoTearPackageHero();
			CloseAllCanvas();
		}
	}
	void OnGoods()
	{
		if (mTabGoods.value)
		{
			mModel.DoGetItemList();
			mList.ItemRenderer = Load("ShopGoodsItemRenderer");
			mList.itemSize = 195;
			// The old list is dropped while the request is pending; only the items tab sets
			// mAnimate, so OnGetList plays the entry animation once.
			mList.DataProvider = null;
			mAnimate = true;
			CloseAllCanvas();
		}
	}
	void OnPacks()
	{
		if (mTabPacks.value)
		{
			mModel.DoGetVipLimitShop();
			mList.ItemRenderer = Load("ShopPacksItemRenderer");
			mList.itemSize = 205;
			mList.DataProvider = null;
			CloseAllCanvas();
		}
	}
	void OnRecharge()
	{
		AudioManager.PlayButtonSound();
		RechargePopup.Show(1);
	}
	void OnHeroExchange()
	{
		AudioManager.PlayButtonSound();
		DragonController.OPEN_FLAG = 3;
		ModuleManager.Show("Dragon");
	}
	void OnHeroTeam()
	{
		FormationCombinePopup.Show();
	}
	
	void OnTearPackafeHero( object data )
	{
		FristOpenTween();
		mPackageHeroCanvs.gameObject.SetActive(true);
		mPackageHeroData = data as ListCollection;
		ChangePackafeHeroCanvas();
		if (mGoldHeroTearWin.gameObject.activeSelf)
		{
			// The gold-tear window, if open, is refreshed with the second package entry.
			ShopValue value = mPackageHeroData[1] as ShopValue;
			mGoldHeroTearWin.Data = value;
		}
		if (mHeroShowWin != null && mHeroShowWin.gameObject.activeSelf)
		{
			mHeroShowWin.UpdateText();
		}
		CheckRedDot();
	}
	void OnGetList(object data)
	{
		mCanvas.gameObject.SetActive(true);
		// The previously shown collection is emptied before the reference is replaced with the new
		// data.
		mListCollection.Clear();
		mListCollection = data as ListCollection;
		mList.DataProvider = mListCollection;
		if (mAnimate)
		{
			mAnimate = false;
			mList.InvalidAnimateNow(1);
		}
	}
	/// VIP限时发送数据
	void OnGetVipList(object data)
	{
		mCanvas.gameObject.SetActive(true);
		mList.DataProvider = data as ListCollection;
		CheckRedDot();
		// Scrolling waits 0.1 seconds, giving the list time to lay out its new items.
		UIDelayCall.Begin(gameObject, 0.1f, OnMoveVipList);
	}
	
	/// 检查红点
	void CheckRedDot()
	{
		bool flag = false;
		if (mModel.NewVipGift)
			flag = true;
		// A pack counts when the user's VIP level reaches its open_lv and it has not been bought.
		if (mModel.ListVipLimitShop != null && mModel.ListVipLimitShop.Count > 0)
		{
			for (int i = 0;i < mModel.ListVipLimitShop.Count; i++)
			{
				ShopPacksValue temp_value = mModel.ListVipLimitShop[i] as ShopPacksValue;
				if (GlobalModel.GetUser().vip_lv >= temp_value.item.open_lv && temp_value.isBuy == 0)
				{
					flag = true;
					break;
				}
			}
		}
		if (mPackageHeroData != null)
		{
			for (int i = 0;i < mPackageHeroList.Length; i++)
			{
				// A downtime of zero is the same case in which "Good_hero_tear" tears at once
				// instead of opening the gold window.
				if ((mPackageHeroData[i] as ShopValue).downtime == 0)
				{
					flag = true;
					break;
				}
			}
		}
		if (flag)
		{
			mRedDot.SetActive(true);
			CityModel cmodel = ModelManager.GetModel<CityModel>();
			cmodel.UpdateFlag("Shop", true);
		}else{
			mRedDot.SetActive(false);
			NavigationHelper.RemoveFlag("Shop");
		}
	}
	
	void OnMoveVipList()
	{
		for (int i = 0;i < mList.DataProvider.Count ; i++)
		{
			ShopPacksValue value = mList.DataProvider[i] as ShopPacksValue;
			if (value.isBuy == 0)
			{
				int doublebox = mList.itemSize * mList.DataProvider.Count;
				// Scrolls to the first unbought pack without passing the end. Example: itemSize
				// 205, 5 packs, panel height 600, first unbought at i = 3: 1025 - 615 is not above
				// 600, so it moves 1025 - 600 = 425.
				int move_x = (doublebox - mList.itemSize * i > mGoodsPanel.height) ? mList.itemSize * i : doublebox - (int)mGoodsPanel.height;
				SpringPanel.Begin(mGoodsPanel.gameObject, new Vector3(0f, mGoodsPanel.transform.localPosition.y + move_x, 0f), 8f);
				break;
			}
		}
	}
	
	void OnShowHero(object data)
	{
		// The hero window is loaded and parented under this object on first use and reused after
		// that.
		if (mHeroShowWin == null)
		{
			GameObject prefab = AssetManager.LoadAtModule("ShopHeroShowWin", "Shop");
			GameObject instance = Object.Instantiate(prefab) as GameObject;
			instance.transform.parent = transform;
			instance.transform.localScale = Vector3.one;
			instance.transform.localPosition = Vector3.zero;
			mHeroShowWin = instance.GetComponent<ShopHeroShowWin>();
		}
		mHeroShowWin.Data = data as List<int>;
		mHeroShowWin.gameObject.SetActive(true);
	}
	
	void ChangePackafeHeroCanvas()
	{
		if (mPackageHeroData != null)
		{
			for (int i = 0; i < mPackageHeroList.Length; i++)
			{
				mPackageHeroList[i].Data = mPackageHeroData[i];
			}
		}
	}
	
	void CloseAllCanvas()
	{
		mPackageHeroCanvs.gameObject.SetActive(false);
		mCanvas.gameObject.SetActive(false);
		mGoldHeroTearWin.gameObject.SetActive(false);
		mShopBuyWin.gameObject.SetActive(false);
		mPacksShowWin.gameObject.SetActive(false);
	}
	
	void OnTriggerEvent(string type, object data)
	{
		switch (type)
		{
		case "Item_hero_tear":
			ShopValue value = data as ShopValue;
			ASObject asObj = new ASObject();
			asObj["shopid"] = value.shopid;
			asObj["buy_proc"] = 1;
			mModel.DoHeroTear(asObj);
			break;
		case "Good_hero_tear":
			value = data as ShopValue;
			if (value.downtime == 0)
			{
				asObj = new ASObject();
				asObj["shopid"] = value.shopid;
				asObj["buy_proc"] = 1;
				mModel.DoHeroTear(asObj);
			}else{
				mGoldHeroTearWin.Data = data;
				mGoldHeroTearWin.gameObject.SetActive(true);
			}
			break;
		case "Hero_tear":
			mModel.DoHeroTear(data as ASObject);
			break;
		case "Buy_goods":
			// With no daily limit or more than one buy left, the quantity dialog opens; otherwise
			// one unit is bought directly.
			if (XmlModel.Get<XmlItemShop>((data as ShopGoodsValue).shopid).times_limit_every == 0 || (data as ShopGoodsValue).bproc > 1)
			{
				mShopBuyWin.Data = data;
				mShopBuyWin.gameObject.SetActive(true);
			}
			else if (XmlModel.Get<XmlItemShop>((data as ShopGoodsValue).shopid).times_limit_every != 0 && (data as ShopGoodsValue).bproc < 2) 
			{
				ShopGoodsValue value1 = data as ShopGoodsValue;
				ASObject asObj1 = new ASObject();
				asObj1["shopid"] = value1.shopid;
				asObj1["num"] = 1;
				mModel.DoBuyItem(asObj1);
			}
			else 
				Alert.Show("數量不能超過每日購買次數的上限");
			break;
		case "Confirm_buy_goods":
			// Carries the shop id and quantity that ShopBuyWin.OnYes packed.
			mModel.DoBuyItem(data as ASObject);
			break;
		case "Buy_packs":
			mModel.DoButVipLimitShop(data as ASObject);
			break;
		case "Open_packs_show":
			mPacksShowWin.Data = data;
			mPacksShowWin.gameObject.SetActive(true);
			break;
		}
	}
	void OnShareCallBack(object data)
	{
		// Relies on mHeroShowWin having been created by OnShowHero.
		mHeroShowWin.ShareMa().SetActive(false);
	}
}
