/*
 * Runs the collection screen, whose three tabs list hero, equipment and treasure entries with
 * their activation cost and buff text. A tab change goes through OnChangeTab, which checks the
 * tab's XmlOpenConditions level gate, records the tab in mShowType (1 hero, 2 equipment, 3
 * treasure) and calls CreatData. CreatData copies the matching GlobalModel list into mData after
 * writing cost, silver and buff text onto each entry, and CommitData wraps mData for the grid and
 * resizes the scroll box. Red dots on the tabs and the collect button are recomputed by
 * CheckCollectFlag and OnChangeRedDop. Grid clicks remember the chosen entry, which
 * OnGetActivationItemResule later marks as active in GlobalModel before the list is rebuilt.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollectActivityCanvas : UIScriptBehaviour
{
	private UIToggle mTabHeroBuff;
    private UIToggle mTabEquipBuff;
    private UIToggle mTabTreasureBuff;

    private GameObject mHeroBuffRedDot;
    private GameObject mEquipBuffRedDot;
    private GameObject mTreasureBuffRedDot;

    private UILabel mLblHave;
    private UILabel mLblHaveNum;

    private UIPanel mItemPanel; 
    private UIListLayoutTiled mGrid;
    private ListCollection mListCollection;
    private BoxCollider mBox;
    private UIWidget mWidget;
    private UIButton mBtnSum;

    private UIButton mBtnExplain;
    private UIButton mBtnCollect;

    private UISprite mRedDot;
    //武将羈绊
    private DaoHengHeroValue mDaoHengData;
    /// <summary>
    /// Last collect entry clicked in the grid. The activation result and the item refresh use its
    /// id to find the entry to update.
    /// </summary>
    private CollectInfoVO mCollectInfoVO;

    private CollectActivityModel mModel;
    /// <summary>
    /// All handbook rows, loaded in Start and scanned by OnChangeRedDop for the treasure red dot.
    /// </summary>
    private List<XmlHandbook> xmls;
    //显示类型
    private int mShowType = 1;

    protected override void Start()
    {
        Transform tabs = UnityHelper.Get<Transform>(transform, "TopCanvas/Tab");
        UIGrid tabsGrid = UnityHelper.Get<UIGrid>(tabs, "Grid");
        // The hero tab is set on before the other tabs exist. The toggle has not started yet, so
        // this only marks it to start on; OnChangeTab first runs when the toggles start.
        mTabHeroBuff = ToggleTabController.Show(tabsGrid.transform, "英雄狂人", 1, 156, 66);
        EventDelegate.Add(mTabHeroBuff.onChange, OnChangeTab);
        mTabHeroBuff.value = true;
        mTabEquipBuff = ToggleTabController.Show(tabsGrid.transform, "裝備狂人", 1, 156, 66);
        EventDelegate.Add(mTabEquipBuff.onChange, OnChangeTab);
        mTabTreasureBuff = ToggleTabController.Show(tabsGrid.transform, "寶物狂人", 1, 156, 66);
        EventDelegate.Add(mTabTreasureBuff.onChange, OnChangeTab);
        // Asks the grid to lay out the three tabs again now that all of them exist.
        tabsGrid.repositionNow = true;

        mHeroBuffRedDot = UnityHelper.GetObject(mTabHeroBuff, "Flag");
        mEquipBuffRedDot = UnityHelper.GetObject(mTabEquipBuff, "Flag");
        mTreasureBuffRedDot = UnityHelper.GetObject(mTabTreasureBuff, "Flag");

        mLblHave = UnityHelper.GetLabel(transform, "TopCanvas/ItemHave/LabelDesc");
        // Names direct item 12093, the same item whose held count CheckCollectFlag and CreatData
        // read.
        mLblHave.text = "[01fd30]擁有" + XmlModel.Get<XmlItemDirect>(12093).name + ":";
        mLblHave.MakePixelPerfect();
        mLblHaveNum = UnityHelper.GetLabel(mLblHave, "Icon/Label");
        mLblHaveNum.text = string.Empty;
        mLblHaveNum.MakePixelPerfect();

        mItemPanel = UnityHelper.Get<UIPanel>(transform, "ItemPanel");
        Vector4 clip = mItemPanel.baseClipRegion;
        // The clip height is the screen height minus 392 pixels of surrounding layout, and the
        // region is centred half that height below the origin. A RealHeight of 1136 gives a height
        // of 744 with y at -372.
        clip.w = Config.RealHeight - 120f - 50f - 192f - 30f;
        clip.y = -clip.w / 2;
        mItemPanel.baseClipRegion = clip;
        mGrid = UnityHelper.Get<UIListLayoutTiled>(transform, "ItemPanel/Grid");
        mGrid.ItemRenderer = AssetManager.LoadAtModule("HeroBuffItemRenderer", "HeroBuff");
        // Every grid cell reports its clicks to OnClickActive with a type string and its data.
        mGrid.EventHandler = OnClickActive;
        mBox = UnityHelper.Get<BoxCollider>(transform, "ItemPanel/Box");
        mWidget = mBox.GetComponent<UIWidget>();

        mBtnSum = UnityHelper.GetButton(transform, "TopCanvas/Button/BtnSum");
        EventDelegate.Add(mBtnSum.onClick, OnClickSum);
        mBtnExplain = UnityHelper.GetButton(transform, "TopCanvas/Button/BtnExplain");
        EventDelegate.Add(mBtnExplain.onClick,OnClickExplain);
        mBtnCollect = UnityHelper.GetButton(transform, "TopCanvas/Button/BtnCollect");
        EventDelegate.Add(mBtnCollect.onClick, OnClickCollect);
        mRedDot = UnityHelper.GetSprite(mBtnCollect, "RedDot");
        CheckCollectFlag();
        // mModel and xmls must be set before OnChangeTab first runs, since it ends in
        // OnChangeRedDop, which reads both.
        mModel = ModelManager.GetModel<CollectActivityModel>();
        xmls = XmlModel.GetAll<XmlHandbook>();

        base.Start();
    }

    /// <summary>
    /// Lights a tab's red dot when that tab is open for the user's level and at least one entry
    /// qualifies. An equipment or treasure entry qualifies when activate or redDot equals 1; a hero
    /// qualifies when it is owned but not activated. All dots stay off while fewer than 8 of direct
    /// item 12093 are held, so holding 7 hides every dot. Each loop stops at its first match.
    /// </summary>
    private void CheckCollectFlag()
    {
        mEquipBuffRedDot.SetActive(false);
        mHeroBuffRedDot.SetActive(false);
        mTreasureBuffRedDot.SetActive(false);
        GlobalModel model = ModelManager.GetModel<GlobalModel>();
        DirectValue current_have = model.GetDirectByID(12093);
        if (current_have == null || current_have.num < 8)
        {
            return;
        }

        XmlOpenConditions equipconditions = XmlModel.Get<XmlOpenConditions>("EquipCollect");
        if (equipconditions != null && model.User.level >= equipconditions.open_point)
        {
            List<CollectInfoVO> equip = model.EquipCollect;    
            for (int i = 0; i < equip.Count; i++)
            {
                if (equip[i].activate == 1 || equip[i].redDot == 1)
                {
                    mEquipBuffRedDot.SetActive(true);
                    break;
                }
            }
        }

        XmlOpenConditions heroconditions = XmlModel.Get<XmlOpenConditions>("HeroCollect");
        if (heroconditions != null && model.User.level >= heroconditions.open_point)
        {
            List<DaoHengHeroValue> list = model.DaohengHeroes;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].is_have == 1 && list[i].activate != 1)
                {
                    mHeroBuffRedDot.SetActive(true);
                    break;
                }
            }
        }

        XmlOpenConditions treasureconditions = XmlModel.Get<XmlOpenConditions>("TreasureCollect");
        if (treasureconditions != null && model.User.level >= treasureconditions.open_point)
        {
            List<CollectInfoVO> treasures = model.TreasuresCollect;
            for (int i = 0; i < treasures.Count; i++)
            {
                if (treasures[i].activate == 1 || treasures[i].redDot == 1)
                {
                    mTreasureBuffRedDot.SetActive(true);
                    break;
                }
            }
        }
    }

    private void OnClickExplain()
    {
        onTrigger(CollectActivityEventType.ON_CLICK_Explain, null);
    }

    private void OnClickCollect()
    {
        // Passes mShowType so the listener knows which tab's entries are shown.
        onTrigger(CollectActivityEventType.ON_CLICK_Collect, mShowType);
    }

    private void OnClickSum()
    {
        onTrigger(CollectActivityEventType.ON_CLICK_SUM, null);
    }

    /// <summary>
    /// Runs on every toggle change and checks the tabs in order, acting on whichever is on. A
    /// locked tab shows its name and point_out, then OnSetFalg restores the toggles from mShowType,
    /// which still holds the previous tab. The method then returns before the red dots and the
    /// redraw. So, on the hero tab, clicking a locked treasure tab switches back to hero.
    /// </summary>
    private void OnChangeTab()
    {
        if (mTabHeroBuff.value == true)
        {
            XmlOpenConditions hero = XmlModel.Get<XmlOpenConditions>("HeroCollect");
            if (hero.open_point > GlobalModel.GetUser().level)
            {
                LabelAlert.Show(hero.name + hero.point_out);
                OnSetFalg();
                return;
            }
            mShowType = 1;
            CreatData("hero");
            mBtnCollect.normalSprite = "Handbook_btn_D";
        }
        if (mTabEquipBuff.value == true)
        {
            XmlOpenConditions item = XmlModel.Get<XmlOpenConditions>("EquipCollect");
            if (item.open_point > GlobalModel.GetUser().level)
            {
                LabelAlert.Show(item.name + item.point_out);
                OnSetFalg();
                return;
            }
            mShowType = 2;
            CreatData("item");
            mBtnCollect.normalSprite = "Handbook_btn_D";
        }
        if (mTabTreasureBuff.value == true)
        {
            XmlOpenConditions treasur = XmlModel.Get<XmlOpenConditions>("TreasureCollect");
            if (treasur.open_point > GlobalModel.GetUser().level)
            {
                LabelAlert.Show(treasur.name + treasur.point_out);
                OnSetFalg();
                return;
            }
            mShowType = 3;
            CreatData("treasure");
            // The treasure tab uses a different collect button sprite from the hero and equipment
            // tabs.
            mBtnCollect.normalSprite = "Handbook_btn";
        }
        OnChangeRedDop();
        InvalidNow();
    }

    /// <summary>
    /// Makes the toggles and their toggled objects match mShowType, so the tab numbered 1, 2 or 3
    /// ends up on and the other two end up off.
    /// </summary>
    private void OnSetFalg()
    {
        UIToggledObjects obj = mTabTreasureBuff.GetComponent<UIToggledObjects>();
        obj.Set(false);
        obj = mTabHeroBuff.GetComponent<UIToggledObjects>();
        obj.Set(mShowType == 1);
        mTabHeroBuff.value = (mShowType == 1);

        obj = mTabEquipBuff.GetComponent<UIToggledObjects>();
        obj.Set(mShowType == 2);
        mTabEquipBuff.value = (mShowType == 2);

        obj = mTabTreasureBuff.GetComponent<UIToggledObjects>();
        obj.Set(mShowType == 3);
        mTabTreasureBuff.value = (mShowType == 3);
    }

   /// <summary>
   /// Handles three click types from the grid cells. A hero click remembers the entry, either a
   /// CollectInfoVO or a DaoHengHeroValue, in its own field before opening HeroBuffAlert. That
   /// remembered entry is what OnGetActivationItemResule and OnCreateItemData update later.
   /// DropSearch looks up XmlDropSearch by hero_id or by collect id and opens the drop search for
   /// that row.
   /// </summary>
   private void OnClickActive(string type, object data)
    {
        if (type == HeroBuffItemRenderer.CLICK_HERO)
        {
            if (data is CollectInfoVO)
            {
                mCollectInfoVO = (CollectInfoVO)data;
                HeroBuffAlert.Show(mCollectInfoVO);
            }
            if (data is DaoHengHeroValue)
            {
                mDaoHengData = (DaoHengHeroValue)data;
                HeroBuffAlert.Show(mDaoHengData);
            }
        }

        if (type == "DropSearch")
        {
            ChartVO chartVO = new ChartVO();
            if (data is DaoHengHeroValue)
            {
                DaoHengHeroValue temp = (DaoHengHeroValue)data;
                chartVO.dropSearch = XmlModel.Get<XmlDropSearch>(temp.hero_id);
            }

            if (data is CollectInfoVO)
            {
                CollectInfoVO temp = (CollectInfoVO)data;
                chartVO.dropSearch = XmlModel.Get<XmlDropSearch>(temp.id);
            }
            ChartDropSearchController.Show(chartVO.dropSearch.id);
        }

        if (type == HeroBuffItemRenderer.BUFF_UP)
        {
            // The cast requires the data of a buff-up click to be a CollectInfoVO. The entry is
            // remembered just as it is for a hero click.
            mCollectInfoVO = (CollectInfoVO)data;
            EquipBuffUpController.Show(data);
        }
    }

    //获取激活道具结果
    public void OnGetActivationItemResule()
    {
        GlobalModel global = ModelManager.GetModel<GlobalModel>();
        if (mDaoHengData != null && mShowType == 1)
        {
            DaoHengHeroValue heroTemp = global.GetDaohengHeroByID(mDaoHengData.hero_id);
            if (heroTemp != null)
            {
                heroTemp.activate = 1;
            }
        }
        if (mCollectInfoVO != null)
        {
            CollectInfoVO temp = global.GetEquipCollectByID(mCollectInfoVO.id);
            if (temp != null)
            {
                temp.activate = 2;
                temp.level = 1;
            }
            CollectInfoVO tempTreasure = global.GetTreasuresCollectByID(mCollectInfoVO.id);
            if (tempTreasure != null)
            {
                tempTreasure.activate = 2;
                tempTreasure.level = 1;
            }
        }
        // The cached lineup hero attributes are invalidated after the activation flags change and
        // before the list is rebuilt.
        HeroHelper.InvalidateLineupHeroAttrbuteCache();
        OnCreateItemData();
    }
    //激活道具 刷新item
    public void OnCreateItemData()
    {
        if (mData is List<DaoHengHeroValue>)
        {
            CreatData("hero");
        }
        if (mData is List<CollectInfoVO>)
        {
            CreatData(mCollectInfoVO.type);
        }
        for (int i = 0; i < mListCollection.Count; i++)
        {
            if (mListCollection[i] is CollectInfoVO)
            {
                CollectInfoVO temp = (CollectInfoVO)mListCollection[i];
                if (temp.id == mCollectInfoVO.id)
                {
                    temp = mCollectInfoVO;
                    mGrid.DataProvider.UpdateItem(temp);
                }
            }
            if (mListCollection[i] is DaoHengHeroValue)
            {
                DaoHengHeroValue temp = (DaoHengHeroValue)mListCollection[i];
                if (temp.hero_id == mDaoHengData.hero_id)
                {
                    temp = mDaoHengData;
                    mGrid.DataProvider.UpdateItem(temp);
                }
            }
        }
        mModel.DoOpenCollectHandbookDetail();
    }

    private void CreatBox(ListCollection list)
    {
        // Cells sit five to a row and each row is 220 pixels tall. For 12 entries, CeilToInt(2.4)
        // gives 3 rows: a 640 by 660 box centred at y -330, so it hangs below the origin, and a
        // widget height of 660.
        int col = Mathf.CeilToInt(list.Count / 5f);
        mBox.size = new Vector2(640f, col * 220);
        mBox.center = new Vector2(0, -mBox.size.y / 2);
        mWidget.height = (int)mBox.size.y;

    }

    /// <summary>
    /// new List copies only the references, so need_num, sliver, buff, level and type are written
    /// onto the entries GlobalModel holds, while mData gets the copied list.
    /// </summary>
    private void CreatData(string type)
    {
        GlobalModel model = ModelManager.GetModel<GlobalModel>();
        if (type == "hero")
        {
            List<DaoHengHeroValue> temp = new List<DaoHengHeroValue>(model.DaohengHeroes);
            for (int i = 0; i < temp.Count; i++)
            {
                DaoHengHeroValue data = temp[i];
                // Hero costs come from list_attribute split on ':'. Part 0 is the buff as a cell
                // id and value, and parts 1 and 2 are cost triples whose second number is the item
                // id and third the count. A middle part of "1,12093,5" sets need_num to 5, and an
                // id of 99901 in part 2 sets sliver.
                string[] ary = XmlModel.Get<XmlHero>(data.hero_id).list_attribute.Split(':');
                if (ary.Length > 1)
                {
                    string[] sumInfo = ary[1].Split(',');
                    if (int.Parse(sumInfo[1]) == 12093)
                    {
                        int sum = int.Parse(sumInfo[2]);
                        temp[i].need_num = sum;
                    }
                    string[] silver = ary[2].Split(',');
                    if (int.Parse(silver[1]) == 99901)
                    {
                        int silverCount = int.Parse(silver[2]);
                        temp[i].sliver = silverCount;
                    }
                }
                string[] arr = ary[0].Split(',');
                XmlNumericBaseCell displayType = XmlModel.Get<XmlNumericBaseCell>(int.Parse(arr[0]));
                string num = string.Empty;
                // num_type 1 shows the plain value, and 2 and 3 append a percent sign. Any other
                // type leaves the number empty, so the text ends in +. A value of 30 with type 2
                // reads +30%.
                if (displayType.num_type == 1)
                {
                    num = int.Parse(arr[1]).ToString();
                }
                else if (displayType.num_type == 2 || displayType.num_type == 3)
                {
                    num = int.Parse(arr[1]) + "%";
                }
                data.buff = displayType.display + "+" + num;
            }
            mData = temp;
        }
        if (type == "item")
        {
            List<CollectInfoVO> temp = new List<CollectInfoVO>(model.EquipCollect);
            for (int i = 0; i < temp.Count; i++)
            {
                CollectInfoVO data = temp[i];
                // Equipment keeps its costs in list_attribute4 split on '|', with the 12093 cost
                // in part 0 and the 99901 cost in part 1. The buff comes separately from
                // list_attribute3.
                string[] ary = XmlModel.Get<XmlItemArm>(data.id).list_attribute4.Split('|');
                if (ary.Length > 1)
                {
                    string[] chouhun = ary[0].Split(',');
                    if (int.Parse(chouhun[1]) == 12093)
                    {
                        int chouhunCount = int.Parse(chouhun[2]);
                        temp[i].need_num = chouhunCount;
                    }
                    string[] siliver = ary[1].Split(',');
                    if (int.Parse(siliver[1]) == 99901)
                    {
                        int siliverCount = int.Parse(siliver[2]);
                        temp[i].sliver = siliverCount;
                    }
                }

                string[] arr = XmlModel.Get<XmlItemArm>(data.id).list_attribute3.Split(',');
                XmlNumericBaseCell displayType = XmlModel.Get<XmlNumericBaseCell>(int.Parse(arr[0]));
                int num = 0;
                if (displayType.num_type == 1)
                {
                    num = int.Parse(arr[1]);
                }
                // A level of 0 is written back as 1 before use, so the buff scales from level 1: a
                // base of 50 at level 3 reads +150. Only num_type 1 sets a base, so other types
                // show +0.
                if (data.level == 0)
                {
                    data.level = 1;
                }
                data.buff = displayType.display + "+" + num * data.level;
                data.type = "item";
            }
            mData = temp;
        }
        if (type == "treasure")
        {
            List<CollectInfoVO> temp = new List<CollectInfoVO>(model.TreasuresCollect);
            for (int i = 0; i < temp.Count; i++)
            {
                CollectInfoVO data = temp[i];
                string[] ary = XmlModel.Get<XmlItemTreasure>(data.id).list_attribute2.Split('|');    //chouhun silive
                if (ary.Length > 1)
                {
                    string[] sumInfo = ary[0].Split(',');
                    if (int.Parse(sumInfo[1]) == 12093)
                    {
                        int sum = int.Parse(sumInfo[2]);
                        temp[i].need_num = sum;
                    }
                    string[] silive = ary[1].Split(',');
                    if (int.Parse(silive[1]) == 99901)
                    {
                        int silivetemp = int.Parse(silive[2]);
                        temp[i].sliver = silivetemp;
                    }
                }

                // The treasure buff base comes from list_attribute1 and is shown by the same
                // num_type rules as the hero buff.
                string[] arr = XmlModel.Get<XmlItemTreasure>(data.id).list_attribute1.Split(',');
                XmlNumericBaseCell displayType = XmlModel.Get<XmlNumericBaseCell>(int.Parse(arr[0]));
                string num = string.Empty;
                if (displayType.num_type == 1)
                {
                    num = int.Parse(arr[1]).ToString();
                }
                else if (displayType.num_type == 2 || displayType.num_type == 3)
                {
                    num = int.Parse(arr[1]) + "%";
                }
                string[] attr = XmlModel.Get<XmlItemTreasure>(data.id).add_attribute.Split(',');
                // Level 1 adds nothing. With a base of 10, an add_attribute of 2 and level 3, the
                // text reads +14. A percentage keeps its % sign; other types leave the number empty.
                int level = Mathf.Max(data.level - 1, 0);
                data.buff = displayType.display + "+" + (num.Length == 0 ? num : (int.Parse(arr[1]) + level * int.Parse(attr[1])) + (num.EndsWith("%") ? "%" : string.Empty));
                data.type = "treasure";
            }
            mData = temp;
        }
        int haveNum = 0;
        DirectValue haveItem = model.GetDirectByID(12093);
        if (haveItem != null)
        {
            haveNum = haveItem.num;
        } 
        // The held count of item 12093 is refreshed on every build, and shows 0 when none is held.
        mLblHaveNum.text = "[01fd30]" + haveNum;
        mLblHaveNum.MakePixelPerfect();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            // The list type is chosen by the runtime type of mData. Any other type leaves
            // mListCollection as it was.
            if (mData is List<DaoHengHeroValue>)
            {
                List<DaoHengHeroValue> list = (List<DaoHengHeroValue>)mData;
                mListCollection = new ListCollection(list);
            }
            if (mData is List<CollectInfoVO>)
            {
                List<CollectInfoVO> list = (List<CollectInfoVO>)mData;
                mListCollection = new ListCollection(list);
            }
            mGrid.DataProvider = mListCollection;
            // Springs the item panel to (0, -280) with strength 35 whenever new data is committed,
            // then sizes the box to the new count.
            SpringPanel.Begin(mItemPanel.gameObject, new Vector3(0, -280f), 35);
            CreatBox(mListCollection);
        }
    }

    //关闭红点
    public void OnChangeRedDop()
    {
        Dictionary<int, bool> dic = mModel.TypeActivate;
        mRedDot.gameObject.SetActive(false);
        mTreasureBuffRedDot.SetActive(false);
        CheckCollectFlag();
        for (int i = 0; i < xmls.Count; i++)
        {
            if (xmls[i].type == 3 && dic.ContainsKey(xmls[i].id) && dic[xmls[i].id] == true)
            {
                mTreasureBuffRedDot.SetActive(true);
                if (mTabHeroBuff.value == true)
                {
                    mRedDot.gameObject.SetActive(false);
                }
                else if (mTabEquipBuff.value == true)
                {
                    mRedDot.gameObject.SetActive(false);
                }
                else if (mTabTreasureBuff.value == true)
                {
                    mRedDot.gameObject.SetActive(true);
                }
            }
        }
    }
}
