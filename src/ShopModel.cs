/*
 * Sends shop, hero fragment, VIP and recharge requests over the shared socket manager and turns
 * the responses into observer notifications or alerts. Each public Do method pushes a message on a
 * block/action pair. The constructor binds that same pair to a private callback, which checks the
 * action result, converts the payload and calls NotifyAnObserver with an event name that views
 * listen for. Some calls chain: a successful hero combine re-requests the fragment package, a VIP
 * shop purchase re-requests the VIP shop, and a recharge prompt re-requests VIP info. State kept
 * between a request and its response includes mGoods, mShopID and mData.
 */
using System.Collections.Generic;
using LuaInterface;

public class ShopModel : Model
{
	private SocketManager mSocketManager;
	/// <summary>
	/// Last value given to ShowType, held as a string.
	/// </summary>
	private string mShowType;
	/// <summary>
	/// Shop id of the last successful hero combine, taken from the request; GetCurrent matches it
	/// against mData.
	/// </summary>
	private int mShopID;
	/// <summary>
	/// Typed copy of the latest fragment package list, kept so GetCurrent can search it.
	/// </summary>
	private List<ShopValue> mData;

	/// <summary>
	/// Public flag; in this class it is only ever cleared, when a VIP shop response reports can_buy
	/// as 0.
	/// </summary>
	public bool NewVipGift;
	private ListCollection mListVipLimitShop;
	/// <summary>
	/// Arguments of the most recent DoBuyItem call. BuyItemCallback reads num and shopid from here
	/// rather than from the echoed request, so it always describes the latest purchase sent.
	/// </summary>
	private ASObject mGoods;

	public ShopModel()
	{
		mListVipLimitShop = new ListCollection();
		mSocketManager = SocketManager.GetInstance();
		// Each registration binds a block/action pair to a callback, and the matching Do method
		// below pushes on the same pair. The item shop, purchase and hero fragment actions all
		// share the TEAR_PACKAGE_HERO block.
		mSocketManager.RegisterCallback((int)SocketBlock.TEAR_PACKAGE_HERO, (int)SocketAction.TEAR_PACKAGE_HERO, TearPackageHeroCallback);
		mSocketManager.RegisterCallback((int)SocketBlock.TEAR_PACKAGE_HERO, (int)SocketAction.DO_HERO_TEAR, HeroTearCallback);
		mSocketManager.RegisterCallback((int)SocketBlock.TEAR_PACKAGE_HERO, (int)SocketAction.GET_GOODS_FOR_MALL, GetItemListCallback); //Shop
		mSocketManager.RegisterCallback((int)SocketBlock.TEAR_PACKAGE_HERO, (int)SocketAction.DO_BUY_ITEM, BuyItemCallback); //BuyItem
		
		//VipGift
		mSocketManager.RegisterCallback((int)SocketBlock.RECHARGE, (int)SocketAction.GET_VIP_INFO, GetVipInfoCallback);
		//VipLimitShop
		mSocketManager.RegisterCallback((int)SocketBlock.RECHARGE, (int)SocketAction.GET_VIP_SHOP, GetVipLimitShopCallback);
		mSocketManager.RegisterCallback((int)SocketBlock.RECHARGE, (int)SocketAction.BUY_VIP_SHOP, ButVipLimitShopCallback);

		//RealRecharge
		mSocketManager.RegisterCallback((int)SocketBlock.PHONE_RECHARGE, (int)SocketAction.QQ_PHONE_RECHARGE, QQPhoneRechargeCallback);//support qq
		mSocketManager.RegisterCallback((int)SocketBlock.PHONE_RECHARGE, (int)SocketAction.WX_PHONE_RECHARGE, WeiXinRechargeCallback);//support wx
		mSocketManager.RegisterCallback((int)SocketBlock.PHONE_RECHARGE, (int)SocketAction.APP_PHONE_RECHARGE, APPRechargeCallback);//support qq && wx

        //RechargePrompt
        mSocketManager.RegisterCallback((int)SocketBlock.GLOBAL, (int)SocketAction.RECHARGE_PROMPT, RechargePromptCallback);
	}

    /// <summary>
    /// 弹出碎片背包
    /// </summary>
    private void TearPackageHeroCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"]) == false)
            return;

		// The same shopList is read twice: once as a typed list kept for GetCurrent, and once
		// element by element into a ListCollection for the observers.
		mData = ObjectHelper.Get<List<ShopValue>>(response["shopList"]);
		object[] objs = (object[])response["shopList"];
		ListCollection shopListCol = new ListCollection();
		for (int i = 0; i < objs.Length; i++)
		{
			ShopValue value = ObjectHelper.Get<ShopValue>(objs[i]);
			shopListCol.Add(value);
		}
		NotifyAnObserver("Tear_package_hero", shopListCol);
    }
	
    public void DoTearPackageHero()
    {
        ASObject args = new ASObject();
        mSocketManager.PushMessage((int)SocketBlock.TEAR_PACKAGE_HERO, (int)SocketAction.TEAR_PACKAGE_HERO, args);
    }

    /// <summary>
    /// 碎片合成英雄回调
    /// </summary>
    private void HeroTearCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(response["actionResult"]))
        {
			// Remember which shop entry was combined, then re-request the fragment package so
			// observers and mData refresh after the combine.
			mShopID = (int)request["shopid"];

            List<int> heroInfo = ObjectHelper.Get<List<int>>(response["heroinfo"]);
            NotifyAnObserver("Show_hero", heroInfo);
			DoTearPackageHero();
        }
        else 
        {
            // Only failures with status 0 show their message; other failing statuses stay silent
            // here.
            if (result.status == 0)
                LabelAlert.Show(result.msg);
        }
    }

    /// <summary>
    /// 点击碎片英雄合成时
    /// </summary>
    public void DoHeroTear(ASObject args)
    {
        mSocketManager.PushMessage((int)SocketBlock.TEAR_PACKAGE_HERO, (int)SocketAction.DO_HERO_TEAR, args);
    }
    
    private void GetItemListCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"]) == false)
            return;

		object[] objs = (object[])response["shopList"];
		ListCollection shopListCol = new ListCollection();
		for (int i = 0; i < objs.Length; i++)
		{
			ShopGoodsValue value = ObjectHelper.Get<ShopGoodsValue>(objs[i]);
			XmlItemShop shopData = XmlModel.Get<XmlItemShop>(value.shopid);
			// Items whose open_lv exceeds the player's level are dropped. For example, at level 10
			// an item with open_lv 15 is left out and one with open_lv 10 is kept.
			if (GlobalModel.GetUser().level >= shopData.open_lv)
			{
				shopListCol.Add(value);
			}
		}
		NotifyAnObserver("Get_item_list_succ", shopListCol);
    }
    
    public void DoGetItemList()
    {
        ASObject args = new ASObject();
        mSocketManager.PushMessage((int)SocketBlock.TEAR_PACKAGE_HERO, (int)SocketAction.GET_GOODS_FOR_MALL, args);
    }
    
    private void BuyItemCallback(ASObject response, ASObject request)
    {
		// Purchases whose request carries a type key get no alert or notification from this
		// callback.
		if (request.ContainsKey("type"))
		{
			return;
		}
		
        // Unlike the list callbacks, the result here is read from the whole response rather than
        // from its actionResult field.
        ActionResult result = ObjectHelper.Get<ActionResult>(response);
        if (ActionResult.Check(response))
        {
			LabelAlert.Show("購買成功,獲得" + mGoods["num"] +  "個" + XmlModel.Get<XmlItemShop>((int)mGoods["shopid"]).name);
			NotifyAnObserver("BuyItemCallbackResult", mGoods);
        }
        else 
        {
            if (result.status == 0)
                LabelAlert.Show(result.msg);
        }
    }
			
	public void DoBuyItem(ASObject args)
    {
		mGoods = args;
        mSocketManager.PushMessage((int)SocketBlock.TEAR_PACKAGE_HERO, (int)SocketAction.DO_BUY_ITEM, args);
    }
	
	private void GetVipInfoCallback(ASObject response, ASObject request)
	{
        if (ActionResult.Check(response["actionResult"]) == false)
              return;

		VipInfoValue value = ObjectHelper.Get<VipInfoValue>(response["vipInfo"]);
		NotifyAnObserver("Open_recharge_show", value);
	}
	
	public void DoGetVipInfo()
	{
		ASObject args = new ASObject();
		mSocketManager.PushMessage((int)SocketBlock.RECHARGE, (int)SocketAction.GET_VIP_INFO, args);
	}
	
	private void GetVipLimitShopCallback(ASObject response, ASObject request)
	{
        if (ActionResult.Check(response["actionResult"]) == false)
              return;
		
		object[] objs = (object[])response["buyed"];
		ListCollection vipShopList = new ListCollection();
		int startIndex = 0;
		int endIndex = 3301;
		List<XmlVip> allVip = XmlModel.GetAll<XmlVip>();
		// startIndex is the last VIP tier to list: curVip plus 3, capped at the last index of the
		// VIP table. With 10 VIP rows, curVip 2 gives 5 and curVip 8 gives 9.
		if ((int)response["curVip"] + 3 <= allVip.Count - 1)
		{
			startIndex = (int)response["curVip"] + 3;
		}
		else
		{
			startIndex= allVip.Count - 1;
		}
		// The bound is inclusive, so startIndex 5 builds six packs with item ids 3301 through
		// 3306.
		for (int i = 0; i <= startIndex; i++)
		{
			ShopPacksValue pack = new ShopPacksValue();
			pack.item = XmlModel.Get<XmlItemShop>(endIndex + i);
			pack.isBuy= 0;
			// buyed holds pack indices; a pack is marked bought when its index i appears there.
			for (int j = 0; j < objs.Length; j++)
			{
				if (i == (int)objs[j])
				{
					pack.isBuy = 1;
					break;
				}
			}
			vipShopList.Add(pack);
		}
		mListVipLimitShop = vipShopList;
		int canBuy = (int)response["can_buy"];
		// Any nonzero can_buy leaves NewVipGift as it was.
		if (canBuy == 0)
		{
			NewVipGift = false;
		}
		NotifyAnObserver("Get_vip_limit_shop", vipShopList);
	}
	
	public ListCollection ListVipLimitShop
	{
		set { mListVipLimitShop = value; }
		get { return mListVipLimitShop; }
	}
	
	public void DoGetVipLimitShop()
	{
		ASObject args = new ASObject();
		mSocketManager.PushMessage((int)SocketBlock.RECHARGE, (int)SocketAction.GET_VIP_SHOP, args);
	}
	
	private void ButVipLimitShopCallback(ASObject response, ASObject request)
	{
		ActionResult result = ObjectHelper.Get<ActionResult>(response);
        if (ActionResult.Check(response))
		{
			Alert.Show(result.msg);
			// Re-request the VIP shop so the bought flags are rebuilt from the server, then drop
			// the Shop navigation flag.
			DoGetVipLimitShop();
			NavigationHelper.RemoveFlag("Shop");
		}
		else 
        {
            if (result.status == 0)
                LabelAlert.Show(result.msg);
        }
	}
	
	public void DoButVipLimitShop(ASObject args)
	{
		mSocketManager.PushMessage((int)SocketBlock.RECHARGE, (int)SocketAction.BUY_VIP_SHOP, args);
	}
	
	private void QQPhoneRechargeCallback(ASObject response, ASObject request)
	{
		ActionResult result = ObjectHelper.Get<ActionResult>(response);
        if (ActionResult.Check(response))
		{
			Alert.Show("儲值成功");
		}
		else 
        {
            // Recharge failures are only logged and are not shown to the player.
            if (result.status == 0)
                Logger.Log(result.msg);
        }
	}
	
	public void DoQQPhoneRecharge(ASObject args)
	{
		mSocketManager.PushMessage((int)SocketBlock.PHONE_RECHARGE, (int)SocketAction.QQ_PHONE_RECHARGE, args);
	}
	
	private void WeiXinRechargeCallback(ASObject response, ASObject request)
	{
		ActionResult result = ObjectHelper.Get<ActionResult>(response);
        if (ActionResult.Check(response))
		{
			Alert.Show("儲值成功");
		}
		else 
        {
            if (result.status == 0)
                Logger.Log(result.msg);
        }
	}
	
	public void DoWeiXinRecharge(ASObject args)
	{
		mSocketManager.PushMessage((int)SocketBlock.PHONE_RECHARGE, (int)SocketAction.WX_PHONE_RECHARGE, args);
	}
	
	private void APPRechargeCallback(ASObject response, ASObject request)
	{
		ActionResult result = ObjectHelper.Get<ActionResult>(response);
        if (ActionResult.Check(response))
		{
			Alert.Show("儲值成功");
		}
		else 
        {
            if (result.status == 0)
                Logger.Log(result.msg);
        }
	}
	
	public void DoAPPRecharge(ASObject args)
	{
		mSocketManager.PushMessage((int)SocketBlock.PHONE_RECHARGE, (int)SocketAction.APP_PHONE_RECHARGE, args);
	}

    private void RechargePromptCallback(ASObject response, ASObject request)
    {
        RechargePromptValue val = ObjectHelper.Get<RechargePromptValue>(response);
        // An empty message means there is no recharge prompt, and nothing at all happens.
        if (val.msg != string.Empty)
        {
            Alert.Show(val.msg);

            // Refreshing VIP info leads GetVipInfoCallback to send Open_recharge_show with the new
            // data.
            DoGetVipInfo();

            // A nonzero ret is added to the user's pay_money before observers get
            // Refresh_recharge.
            if (val.ret != 0)
            {
                GlobalModel.GetUser().pay_money.Add(val.ret);
                NotifyAnObserver("Refresh_recharge");
            }
				
			if(Config.Target == PlatformTarget.AiPai)
			{
				UpdateManager.GetInstance().DelayCall(ChargeMission, 1.0f);
			}

			if(Config.Target == PlatformTarget.SM910Android)
			{
				// payValue must parse as an integer or int.Parse throws. For example, payValue 6
				// sends 1004,1200.
				PlatformManager.GetInstance().ExtraFunction("1004," + int.Parse(val.payValue) * 200);
			}
        }
    }

	private void ChargeMission()
	{
		PlatformManager.GetInstance().ExtraFunction("ChargeMission");
	}
	
	/// <summary>
	/// Returns the entry in the last fragment package list whose shopid equals the last combined
	/// shop id. Returns null when no package has arrived or when none matches.
	/// </summary>
	public ShopValue GetCurrent()
	{
		if(mData == null)
		{
			return null;
		}
		for (int i = 0; i < mData.Count; i++)
		{
			if (mData[i].shopid == mShopID)
			{
				return mData[i];
			}
		}
		return null;
	}

	public object ShowType 
    { 
        set
        {
            // Non-string values are stored through ToString, so the value must not be null. Only a
            // non-empty result raises Shop_win_change.
            mShowType = value is string ? (string)value : value.ToString();
            if (mShowType != string.Empty)
            {
                NotifyAnObserver("Shop_win_change");
            }
        }
        get { return mShowType; } 
    }
}
