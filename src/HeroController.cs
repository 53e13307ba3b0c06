/*
 * Drives the hero screen: three toggle tabs swap one shared scrolling list between owned heroes
 * and hero debris, or show a collection panel in its place, while the sell and expand buttons open
 * popups. Start finds the view objects, then wires list events, model observers and tab and button
 * handlers, then sets the tab flag objects. User actions become HeroModel requests, and HeroModel
 * later notifies observers such as SellSucceed or ComposeSucceed, whose handlers here refresh the
 * list, the capacity label or popups. OnDestroy removes the five model observers and clears the
 * model's cached lists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HeroController : MonoBehaviour
{
    // Tabs
    private UIToggle mTabHero;
    private UIToggle mTabDebris;
    // Buttons
    private UIButton mButtonSell;
    private UIButton mButtonExpand;
    private UILabel mLabelCapacity;
    // Containers
    private GameObject mBottom;
    private UIListContent mListContent;
    private UIPanel mListPanel;
 
    private UIToggle mTabBuff;
    private HeroBuffController mHeroBuff;
    private GameObject mDebrisFlag;
    private GameObject mCollectFlag;
    private HeroModel mHeroModel;
    /// <summary>
    /// Last list tab shown: 7 after OnChangeHero, 8 after OnChangeDebris, 0 before either runs;
    /// OnChangeBuff reads it to fall back to that tab.
    /// </summary>
    private int      mBagFlag;

	public HeroController() { }
	
    void Start()
    {
        // View lookup must come first, because InitializeEvent attaches handlers to the list, tabs
        // and buttons found here.
        InitializeView();
        InitializeEvent();
        // Flags are computed only when the navigation helper holds a Hero flag; otherwise both
        // flag objects keep their active state from the scene.
        if (NavigationHelper.HasFlag("Hero"))
        {
            CheckDebrisFlag();
            CheckCollectFlag();
        }
    }

    void OnDestroy()
    {
        // mHeroModel is assigned only in InitializeEvent, so this guard skips the cleanup when
        // Start never reached that point.
        if(mHeroModel != null)
        {
            if (NavigationHelper.HasFlag("Hero"))
            {
                NavigationHelper.RemoveFlag("Hero");
                NavigationHelper.RemoveHeroRelive();
            }
            if (NavigationHelper.HasNewFlag("Hero"))
            {
                NavigationHelper.RemoveNew("Hero");
            }
            NavigationHelper.RemoveHeroNew();
            // Dropping the cached collections makes the next GetAllHero, GetAllDebris or
            // GetAllHeroForSell rebuild from GlobalModel instead of reusing lists bound to this
            // view.
            mHeroModel.Clear();
            // Each removal pairs with an AddObserver in InitializeEvent; a leftover one would keep
            // a delegate to this destroyed component inside the model.
            mHeroModel.RemoveObserver("ComposeSucceed", OnCombineSucceed);
            mHeroModel.RemoveObserver("StrengthenSucceed", OnStrengthenSucceed);
            mHeroModel.RemoveObserver("ReliveSucceed", OnReliveSucceed);
            mHeroModel.RemoveObserver("SellSucceed", OnSellSucceed);
            mHeroModel.RemoveObserver("ExpandSucceed", OnExpandSucceed);
        }
    }

    ////////////////////////
    // Setup view
    ////////////////////////

    private void InitializeView()
    {
        GameObject mMenu = UnityHelper.GetObject(transform, "Menu");
        UIGrid mMenuTab = UnityHelper.Get<UIGrid>(mMenu, "Tab");

        mTabHero = ToggleTabController.Show(mMenuTab.transform, "英雄", 1, 156, 66);
        mTabDebris = ToggleTabController.Show(mMenuTab.transform, "英雄碎片", 1, 156, 66);
        
        mTabBuff = ToggleTabController.Show(mMenuTab.transform, "英雄收集", 1, 156, 66);

        mTabBuff.gameObject.SetActive(Config.IsHideNewModules);
        
        mMenuTab.repositionNow = true;
        mTabHero.value = true;

        mButtonSell = UnityHelper.Get<UIButton>(mMenu, "ButtonSell");
        mButtonExpand = UnityHelper.Get<UIButton>(mMenu, "ButtonExpand");
        mLabelCapacity = UnityHelper.Get<UILabel>(transform, "Bottom/LabelCapacity");
        mBottom = UnityHelper.GetObject(transform, "Bottom");

        mListPanel = UnityHelper.Get<UIPanel>(transform, "ListPanel");
        mListContent = mListPanel.GetComponentInChildren<UIListContent>();
        // The list viewport height follows the screen: with RealHeight 1136 the clip height w is
        // 750 and its centre y is -375, so the region spans from the panel origin down to -750 and
        // its top edge stays in place on any screen height.
        Vector4 baseClipRegion = mListPanel.baseClipRegion;
        baseClipRegion.w = Config.RealHeight - 386;
        baseClipRegion.y = -baseClipRegion.w / 2;
        mListPanel.baseClipRegion = baseClipRegion;

         // Collector
		mHeroBuff = UnityHelper.Get<HeroBuffController>(transform, "HeroBuffPanel");
        // Flag children of the debris and collection tabs; CheckDebrisFlag and CheckCollectFlag
        // switch them on, and opening the matching tab hides them.
        mDebrisFlag = UnityHelper.GetObject(mTabDebris, "Flag");
        mCollectFlag = UnityHelper.GetObject(mTabBuff, "Flag");
    }

    ////////////////////////
    // Event
    ////////////////////////

    private void InitializeEvent()
    {
        // One handler receives every list item event, and OnTriggerEvent dispatches on the event
        // name.
        mListContent.eventHandler = OnTriggerEvent;
        // These observers are the return path for requests sent from this controller; each must
        // also be removed in OnDestroy.
        mHeroModel = ModelManager.GetModel<HeroModel>();
        mHeroModel.AddObserver("ComposeSucceed", OnCombineSucceed);
        mHeroModel.AddObserver("StrengthenSucceed", OnStrengthenSucceed);
        mHeroModel.AddObserver("ReliveSucceed", OnReliveSucceed);
        mHeroModel.AddObserver("SellSucceed", OnSellSucceed);
        mHeroModel.AddObserver("ExpandSucceed", OnExpandSucceed);
        EventDelegate.Add(mTabHero.onChange, OnChangeHero);
        EventDelegate.Add(mTabDebris.onChange, OnChangeDebris);
        EventDelegate.Add(mButtonSell.onClick, OnClickSell);
        EventDelegate.Add(mButtonExpand.onClick, OnClickExpand);
        EventDelegate.Add(mTabBuff.onChange, OnChangeBuff);
    }

    /// <summary>
    /// Check whether there is an element can act in debris bag
    /// </summary>
    private void CheckDebrisFlag()
    {
        GlobalModel globalModel = ModelManager.GetModel<GlobalModel>();
        List<HeroDebrisValue> datas = globalModel.HeroDebris;
        // Stops at the first debris stack whose count reaches its template's compose_num, e.g. num
        // 30 with compose_num 30 lights the flag; entries without a template are skipped, and the
        // flag is only ever switched on here.
        for (int i = 0; i < datas.Count; i++)
        {
            XmlHerosDebris xmlHerosDebris = XmlModel.Get<XmlHerosDebris>(datas[i].id);
            if (xmlHerosDebris != null && datas[i].num >= xmlHerosDebris.compose_num)
            {
                mDebrisFlag.SetActive(true);
                break;
            }
        }
    }

    /// <summary>
    /// Check whether there is an element can act in collect
    /// </summary>
    private void CheckCollectFlag()
    {
        GlobalModel    globalModel = ModelManager.GetModel<GlobalModel>();
        DirectValue    direct      = globalModel.GetDirectByID(12093);
        // Nothing is flagged when direct entry 12093 is missing or its num is below 10.
        if (direct == null || direct.num < 10)
        {
            return;
        }

        XmlOpenConditions openPoint = XmlModel.Get<XmlOpenConditions>("HeroCollect");
        // Past the level gate, any hero marked owned (is_have 1) but not activated lights the
        // flag; a missing open condition leaves it off.
        if (openPoint != null && globalModel.User.level >= openPoint.open_point)
        {
            List<DaoHengHeroValue> datas = globalModel.DaohengHeroes;
            for (int i = 0; i < datas.Count; i++)
            {
                if (datas[i].is_have == 1 && datas[i].activate != 1)
                {
                    mCollectFlag.SetActive(true);
                    break;
                }
            }
        }
    }

    private void OnCombineSucceed(object data)
    {
        LabelAlert.Show("招募成功");
        // CombineCallback nulled the cached collections, so GetAllDebris rebuilds from GlobalModel
        // with the new counts before the flag is rechecked.
        mListContent.DataProvider = mHeroModel.GetAllDebris();
        CheckDebrisFlag();
    }

    private void OnStrengthenSucceed(object data)
    {
        // args comes from HeroModel.StrengthenCallback, holding the updated hero under hero and
        // the number 2 under type.
        ASObject args = data as ASObject;
        HeroStrengthenPopup.ShowEffect((int)args["type"],
                                       () =>
                                           {
                                               HeroStrengthenPopup.Reset(args["hero"] as HeroValue);
                                           });

        // StrengthenCallback nulled the cached hero list, so this binds a freshly built and sorted
        // one.
        mListContent.DataProvider = mHeroModel.GetAllHero();
    }
    
    private void OnReliveSucceed(object data)
    {
        // data is the hero instance returned by GlobalModel.UpdateHero in ReliveCallback; both
        // popups receive it once the effect completes.
        HeroValue value = data as HeroValue;
        HeroReliveSuccPopup.ShowEffect(() =>
                                           {
                                               HeroReliveSuccPopup.Show(value, "Hero");
                                               HeroRelivePopup.Reset(data as HeroValue);
                                           });
    }

     private void OnSellSucceed(object data)
    {
        LabelAlert.Show("出售成功");
        // HeroModel has already removed sold heroes whose num reached zero from its caches before
        // notifying, so the popup reset and the count see the new state.
        SellItemPopup.Reset();
        UpdateCapactiy();
    }

    private void OnExpandSucceed(object data)
    {
        LabelAlert.Show("擴儲成功");
        // ExpandHeroCallback raised max_hero before notifying, so the label shows the new limit.
        UpdateCapactiy();
    }

    private void OnTriggerEvent(string type, object data)
    {
        // Only one cast can succeed for a payload; each case reads the value that matches its
        // event, and the other is null.
        HeroValue     heroValue = data as HeroValue;
        HeroDebrisValue debrisValue = data as HeroDebrisValue;
        switch (type)
        {
            case "ClickCombine":
                mHeroModel.DoCombineHero(debrisValue.etid);
                break;
            case "ClickHero":
                {
                    // Buttons form a pipe-separated list: a hero with is_on 1 gets just Back, any
                    // other hero gets Back|Replace.
                    string buttons = "Back";
                    if (heroValue.is_on != 1)
                    {
                        buttons = buttons + "|Replace";
                    }

                    HeroPopup.Show(heroValue, 
                                   buttons, 
                                   OnReplaceHero,
                                   HeroPopup.Type.Owner);
                }
                break;
            case "ClickDebris":
                HeroPopup.Show(heroValue, 
                               "Back", 
                               OnReplaceHero,
                               HeroPopup.Type.Owner);
                break;
            case "ClickDress":
                ModuleManager.Show("Dress");
                break;
            case "HeroRelive":
				HeroPromotePopup.Show(FormationPromoteType.Relive, data as HeroValue, gameObject.transform);
                break;
            case "HeroStrengthen":
                HeroPromotePopup.Show(FormationPromoteType.Strengthen, data as HeroValue, gameObject.transform);
                break;
        }
    }

    private void OnReplaceHero(string type, object data)
    {
        // Whatever button triggered it, this only shows a hint and opens the Formation module;
        // type and data are not read.
        Alert.Show("點選陣容英雄可檢視英雄資訊或更換英雄", string.Empty, 1, null, null);
        ModuleManager.Show("Formation");
    }

    private void OnReliveHero(string name, object data)
    {
        // A null selection sends nothing; otherwise the hero's htid goes to the server and
        // HeroModel.ReliveCallback handles the reply.
        if (data != null)
        {
            HeroValue hero = data as HeroValue;
            mHeroModel.DoRelive(hero.htid);
        }
    }

    /// <summary>
    /// Processing the selected data of hero
    /// </summary>
    /// <param name="type">Event name</param>
    /// <param name="sender">Selected hero</param>
    /// <param name="data">Collection of sacrifice</param>
    private void OnStrengthenHero(string type, object sender, object data)
    {
        switch (type)
        {
            case "DoHeroStrengthen":
                HeroValue host = sender as HeroValue;
                ArrayList sacrifices = data as ArrayList;
                // Sacrifices are joined as comma-separated htids, e.g. heroes 5, 9 and 12 give
                // 5,9,12, sent along with the host's htid.
                string istr = (sacrifices[0] as HeroValue).htid.ToString();
                for (int i = 1; i < sacrifices.Count; i++)
                {
                    istr += ("," + (sacrifices[i] as HeroValue).htid);
                }
                mHeroModel.DoStrengthen(host.htid, istr);
                break;
            case "DoHeroStrengthenSoul":
                HeroValue host2 = sender as HeroValue;
                int num = (int)data;
                // Both soul variants go out over the same message pair as DoStrengthen, with a
                // count of 1 or 5, so StrengthenCallback handles the reply and OnStrengthenSucceed
                // refreshes this view.
                mHeroModel.DoSoulStrengthen(host2.htid, 1, num);
                break;
            case "DoHeroStrengthenSoulFive":
                HeroValue host3 = sender as HeroValue;
                mHeroModel.DoSoulStrengthen(host3.htid, 5);
                break;
        }
    }

    /// <summary>
    /// Expand capacity of hero
    /// </summary>
    private void OnClickExpand()
    {
        UserValue user = GlobalModel.GetUser();
        XmlBagAdd bag = XmlModel.Get<XmlBagAdd>(7);
        // No purchase is offered once the current limit has reached the template's max.
        if (user.max_hero >= bag.max)
        {
            LabelAlert.Show("攜帶數量已達上限，無法繼續購買");
            return;
        }

        // Each non-empty expand entry is a comma pair of target limit and price; only the entry
        // whose target equals max_hero plus each is offered, e.g. max_hero 20 and each 5 select an
        // entry starting 25, and its second field is quoted as the cost.
        for (int i = 0; i < bag.expand.Length; i++)
        {
            if (bag.expand[i] == string.Empty)
            {
                continue;
            }
            string[] expand = bag.expand[i].Split(',');
            if (int.Parse(expand[0]) == user.max_hero + bag.each)
            {
                Alert.Show("購買" + bag.each + "個英雄背包攜帶數量\n需要花費" + int.Parse(expand[1]) + "元寶", string.Empty, 3, null,
                           (result) =>
                           {
                               // Only the confirming result 1 sends the request;
                               // ExpandHeroCallback then raises max_hero and OnExpandSucceed
                               // refreshes the label.
                               if (result == 1)
                               {
                                   mHeroModel.DoExpandHero();
                               }
                           });
            }
        }
    }

    /// <summary>
    /// Open sell form
    /// </summary>
    private void OnClickSell()
    {
        // The sell list is the model's cached, filtered collection with selections reset;
        // OnSellHero is the callback handed to the popup.
        SellItemPopup.Show(mHeroModel.GetAllHeroForSell(), AssetManager.LoadAtModule("HeroSellItemRenderer", "Hero"), 7, OnSellHero);
    }

    /// <summary>
    /// Sell hero
    /// </summary>
    /// <param name="data">Collection of selected hero</param>
    private void OnSellHero(object data)
    {
        ArrayList selectedHeroes = data as ArrayList;
        if (selectedHeroes == null || selectedHeroes.Count == 0)
        {
            LabelAlert.Show("還沒有選擇需要出售的英雄");
            return;
        }
        // Builds htid:num| for each selected hero, keeping the trailing pipe, e.g. hero 3 with num
        // 1 and hero 8 with num 2 give 3:1|8:2|; non-hero entries are skipped, and
        // SellHeroCallback expects that trailing pipe.
        string istr = string.Empty;
        for (int i = 0; i < selectedHeroes.Count; i++)
        {
            HeroValue item = selectedHeroes[i] as HeroValue;
            if (item != null)
            {
                istr += (item.htid + ":" + item.num + "|");
            }
        }
        mHeroModel.DoSellHero(istr);
    }

    /// <summary>
    /// Update display when switch to hero
    /// </summary>
    private void OnChangeHero()
    {
        if (mTabHero.value)
        {
            mListPanel.gameObject.SetActive(true);
            mHeroBuff.gameObject.SetActive(false);

            // The list content is shared by both list tabs, so each switch replaces both the item
            // renderer and the data provider.
            mListContent.ItemRenderer = AssetManager.LoadAtModule("HeroItemRenderer", "Hero");
            mListContent.DataProvider = mHeroModel.GetAllHero();
            mListContent.InvalidAnimateNow(1);

            mButtonSell.gameObject.SetActive(true);
            mButtonExpand.gameObject.SetActive(true);
            mBottom.SetActive(true);

            UpdateCapactiy();

            // Recorded for OnChangeBuff's fallback.
            mBagFlag = 7;
        }
    }

    /// <summary>
    /// Update display when switch to dabris
    /// </summary>
    private void OnChangeDebris()
    {
        if (mTabDebris.value)
        {
            mListPanel.gameObject.SetActive(true);
            mHeroBuff.gameObject.SetActive(false);
            
            mListContent.ItemRenderer = AssetManager.LoadAtModule("HeroDebrisItemRenderer", "Hero");
            mListContent.DataProvider = mHeroModel.GetAllDebris();
            mListContent.InvalidAnimateNow(1);

            mButtonSell.gameObject.SetActive(false);
            mButtonExpand.gameObject.SetActive(false);
            mBottom.SetActive(false);
            // Opening the debris tab clears its flag; it returns only through CheckDebrisFlag.
            mDebrisFlag.SetActive(false);

            mBagFlag = 8;
        }
    }

    ////////图鉴
    
    private void OnChangeBuff()
    {
        if (mTabBuff.value)
        {
            XmlOpenConditions openPoint = XmlModel.Get<XmlOpenConditions>("HeroCollect");
            // Below the open level the switch is reverted: the collection tab's toggled objects
            // are turned off, a message shows, and the tab recorded in mBagFlag is reselected,
            // which fires its own change handler; with mBagFlag still 0 no tab is reselected.
            if (openPoint.open_point > GlobalModel.GetUser().level)
            {
                UIToggledObjects obj = mTabBuff.GetComponent<UIToggledObjects>();
                obj.Set(false);
                LabelAlert.Show(openPoint.name + openPoint.point_out);                
                if (mBagFlag == 7)
                {
                    obj = mTabHero.GetComponent<UIToggledObjects>();
                    obj.Set(true);
                    mTabHero.value = true;
                }
                if (mBagFlag == 8)
                {
                    obj = mTabDebris.GetComponent<UIToggledObjects>();
                    obj.Set(true);
                    mTabDebris.value = true;
                }
            }
            else
            {
                // At or above the required level the collection panel replaces the list, buttons
                // and bottom bar, and the collection flag is cleared.
                mHeroBuff.gameObject.SetActive(true);
                mHeroBuff.InvalidNow();

                mListPanel.gameObject.SetActive(false);
                mButtonSell.gameObject.SetActive(false);
                mButtonExpand.gameObject.SetActive(false);
                mBottom.SetActive(false);
                mCollectFlag.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Update capacity
    /// </summary>
    private void UpdateCapactiy()
    {
        // Shows the item count of whatever the list currently holds over max_hero, e.g. 18/25,
        // with NGUI inline colour markup.
        mLabelCapacity.text = "攜帶數: [00ff00]" + mListContent.DataProvider.Count + "/" + GlobalModel.GetUser().max_hero;
    }
}
