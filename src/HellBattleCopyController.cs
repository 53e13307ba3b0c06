/*
 * Shows the floor in progress during a battle run. CommitData reads the current HellBattleVO from
 * mData and the XmlHellArmy config and builds the difficulty list, the floors left until the next
 * reward and attribute bonus, four property labels and the life icons. Start sizes the layout to
 * the screen height and wires the buttons. The buttons fetch the shared HellBattleModel on each
 * click and send requests through it. Choosing a difficulty starts the fight at that type_level,
 * while reset, one-click and store first pass a confirmation or checks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HellBattleCopyController : UIScriptBehaviour
{
    private UILabel mLblCopy;

    private UILabel mLblSum;

    private UILabel mLblLeft;

    private UILabel mLblReward;

    private UILabel mLblNature;

    private UILabel mLblDesc;

    private UIGrid mGrid;

    /// <summary>
    /// Property label objects made by CommitData; they are destroyed and rebuilt on every commit.
    /// </summary>
    private List<GameObject> mGameObj;

    private UIPanel mPnlReward;

    private UIListContent mListContent;

    private ListCollection mListCollection;

    /// <summary>
    /// Life icons, all inactive ones included; CommitData shows the first relive of them.
    /// </summary>
    private UISprite[] mLife;

    private UIButton mBtnRes;

    private UIButton mBtnRank;

    private UIButton mBtnHellStore;

    private UIButton mBtnAuto;

    private UIButton mBtnOneClick;

    protected override void Start()
    {
        UILabel lblCopy = UnityHelper.GetLabel(transform, "Canvas/LabelTittle");
        lblCopy.text = "[f8e406]闖關狀態";
        lblCopy.MakePixelPerfect();
        mLblCopy = UnityHelper.GetLabel(transform, "CopyCanvas/Tittle/LabelCopy");
        mLblCopy.text = string.Empty;

        UILabel lblSum = UnityHelper.GetLabel(transform, "Canvas/LabelSum");
        lblSum.text = "[f8e406]共得";
        lblSum.MakePixelPerfect();
        mLblSum = UnityHelper.GetLabel(transform, "Canvas/LabelSum/Sprite/Label");
        mLblSum.text = string.Empty;

        UILabel lblLeft = UnityHelper.GetLabel(transform, "Canvas/LabelLeft");
        lblLeft.text = "[f8e406]剩餘";
        lblLeft.MakePixelPerfect();
        mLblLeft = UnityHelper.GetLabel(transform, "Canvas/LabelLeft/Sprite/Label");
        mLblLeft.text = string.Empty;

        mLblReward = UnityHelper.GetLabel(transform, "Canvas/LabelReward");
        mLblReward.text = string.Empty;
        mLblNature = UnityHelper.GetLabel(transform, "Canvas/LabelNature");
        mLblNature.text = string.Empty;
        mGrid = UnityHelper.Get<UIGrid>(transform, "Canvas/Grid");

        UISprite topSprite = UnityHelper.GetSprite(transform, "Canvas");
        topSprite.transform.localPosition = new Vector3(0, -140);
        UISprite spr = UnityHelper.GetSprite(transform, "CopyCanvas");
        // Screens shorter than 960 lose 43 more units. RealHeight 1136 gives (966)/2 = 483;
        // RealHeight 900 gives 730/2 - 43 = 322.
        if (Config.RealHeight < 960)
        {
            spr.height = (int)(Config.RealHeight - 50 - 120) / 2 - 43;
        }
        else
        {
            spr.height = (int)(Config.RealHeight - 50 - 120) / 2;
        }
        // Places the list box 15 units below the bottom of the top sprite.
        spr.transform.localPosition = new Vector3(0, topSprite.transform.localPosition.y - topSprite.height - 15);
        mPnlReward = UnityHelper.Get<UIPanel>(transform, "CopyCanvas/ScrollView");
        Vector4 clipRangeVec = mPnlReward.baseClipRegion;
        // The clip region is 50 units shorter than the box and centred at -w/2, so it reaches from
        // the panel origin down to -w; a 483 box clips 433 units.
        clipRangeVec.w = spr.height - 50;
        clipRangeVec.y = -clipRangeVec.w / 2;
        mPnlReward.baseClipRegion = clipRangeVec;
        mPnlReward.transform.localPosition = new Vector3(0, mPnlReward.transform.localPosition.y - 30);

        mListContent = mPnlReward.GetComponentInChildren<UIListContent>();
        mListContent.ItemRenderer = AssetManager.LoadAtModule("HellBattleCopyIremRenderer", "HellBattle");
        mListContent.itemSize = 130;
        // Items are 130 units tall, with three children set on the list.
        mListContent.childrenCount = 3;
        mListContent.eventHandler = OnClickItem;
        mListCollection = new ListCollection();

        mGameObj = new List<GameObject>();

        Transform bor = UnityHelper.Get<Transform>(transform, "Border");
        bor.localPosition = new Vector3(0, -90);

        GameObject labelGo = UnityHelper.GetObject(bor, "Label/Grid");
        mLife = labelGo.GetComponentsInChildren<UISprite>(true);
        for (int i = 0; i < mLife.Length; ++i)
        {
            mLife[i].gameObject.SetActive(false);
        }

        mBtnRes = UnityHelper.GetButton(transform, "Bottom/Btn");
        EventDelegate.Add(mBtnRes.onClick, OnClickRes);

        mLblDesc = UnityHelper.GetLabel(bor, "LabelDesc");

        mBtnAuto = UnityHelper.GetButton(transform, "Bottom/BtnAuto");
        EventDelegate.Add(mBtnAuto.onClick, OnClickAuto);

        mBtnRank = UnityHelper.GetButton(bor, "BtnRank");
        EventDelegate.Add(mBtnRank.onClick, OnClickRank);

        mBtnHellStore = UnityHelper.GetButton(bor, "HellStore");
        EventDelegate.Add(mBtnHellStore.onClick, OnClickHellStore);

        mBtnOneClick = UnityHelper.GetButton(transform, "Bottom/BtnOneClick");
        EventDelegate.Add(mBtnOneClick.onClick, OnClickOneClick);

        base.Start();
    }

    private void OnClickAuto()
    {
        HellBattleModel model = ModelManager.GetModel<HellBattleModel>();
        model.DoGetPassThree();
    }
	
	private void OnClickOneClick()
    {
		HellBattleModel model = ModelManager.GetModel<HellBattleModel>();
		if (model.TopFloor <= 1)
        {
            LabelAlert.Show("請完成一次闖關後才能使用該功能");
            return;
        }
		HellBattleVO copilbattleVo = (HellBattleVO)mData;
		// One-click is allowed only below the best floor and when the stars earned fit within
		// three per remaining floor. For hell_id 10 and top_hell_id 14 the limit is 12, so a
		// total_star of 13 is refused.
		if (copilbattleVo.hell_id >= copilbattleVo.top_hell_id || copilbattleVo.total_star > (copilbattleVo.top_hell_id - copilbattleVo.hell_id) * 3)
        {
            LabelAlert.Show("已超過歷史最高3星關卡，不能使用一鍵闖關");
            return;
        }
		if (GlobalModel.GetUser().vip_lv < 8)
        {
            LabelAlert.Show("一鍵闖關需要VIP8或以上");
            return;
        }
		
		// No view changes here; the main controller opens the one-click popup on
		// HELL_GET_QUICK_VIEW_SUCCESS.
		model.DoGetQuickView();
    }

    private void OnClickItem(string type, object data)
    {
        if (type == HellBattleCopyItemRenderer.OnClick)
        {
          AudioManager.GetInstance().PlaySound("kaigao");
            HellBattleCopyVO vo = (HellBattleCopyVO)data;
            ASObject param = new ASObject();
            // type_level is the 1-based index of the difficulty in d.hell_difficulty_, as set in
            // CommitData.
            param["type_level"] = vo.type_level;
            HellBattleModel model = ModelManager.GetModel<HellBattleModel>();
            model.DoStartBreakHellRequest(param);
            HellBattleVO hellbattleVo = (HellBattleVO)mData;

            // The model's HellId is updated only after the start request has been issued.
            model.HellId = hellbattleVo.hell_id;
        }
    }

    private void OnClickRes()
    {
        Alert.Show("重置將立即結束本次挑戰，你決定要重置嗎？", string.Empty, 3u, null, OnClickResYes);
    }

    private void OnClickResYes(uint detail)
    {
        // Only a dialog result of 1 sends the reset; any other result does nothing.
        if (detail == 1u)
        {
            HellBattleModel model = ModelManager.GetModel<HellBattleModel>();
            model.DoResetHellStatusRequest();
        }
    }

    protected override void CommitData()
    {
        HellBattleVO hellBattleVo = (HellBattleVO)mData;
        XmlHellArmy d = XmlModel.Get<XmlHellArmy>(hellBattleVo.hell_id);
        List<XmlHellArmy> all = XmlModel.GetAll<XmlHellArmy>();
        int passThreeId = 0;
        int passAttriId = 0;
        // Counts floors from the current one, inclusive, through the first whose hell_level begins
        // with 1, reading configs by consecutive ids from d.id. With hell_level values "0", "0",
        // "1" the count is 3. On the last configured floor the count stays 0.
        for (int i = 0; i < all.Count; i++)
        {
            if (all[all.Count - 1].id > d.id && d.id + i <= all[all.Count - 1].id)
            {
                string str = (XmlModel.Get<XmlHellArmy>(d.id + i)).hell_level;
                string[] a = str.Split(',');
                passAttriId++;
                if (int.Parse(a[0]) == 1)
                {
                    break;
                }
            }
        }
        // Counts floors until the first whose hell_level has 2 as its second field (when it has
        // exactly two fields) or as its first field. Values "0" then "1,2" give 2.
        for (int i = 0; i < all.Count; i++)
        {
            if (all[all.Count - 1].id > d.id && d.id + i <= all[all.Count - 1].id)
            {
                string str = (XmlModel.Get<XmlHellArmy>(d.id + i)).hell_level;
                string[] a = str.Split(',');
                passThreeId++;
                if (a.Length == 2 && int.Parse(a[1]) == 2)
                {
                    break;
                }
                if (int.Parse(a[0]) == 2)
                {
                    break;
                }
            }
        }
        mLblReward.text = "[ff6600]再過" + passThreeId + "關結算獎勵";
        mLblReward.MakePixelPerfect();
        mLblNature.text = "[ff6600]再過" + passAttriId + "關加成屬性";
        mLblNature.MakePixelPerfect();

        List<HellBattleCopyVO> list = new List<HellBattleCopyVO>();
        // Each hell_difficulty_ entry is "name,star", giving one list item per difficulty.
        for (int i = 0; i < d.hell_difficulty_.Length; i++)
        {
            HellBattleCopyVO vo = new HellBattleCopyVO();
            vo.hell_id = hellBattleVo.hell_id;
            vo.type_level = i + 1;
            vo.hell_head = d.hell_head;
            string[] dataGroups = d.hell_difficulty_[i].Split(',');
            vo.name = dataGroups[0];
            vo.star = int.Parse(dataGroups[1]);
            vo.worth_coin = d.worth_coin;
            vo.boss_ID = d.boss_ID;
            list.Add(vo);
        }

        // Reversed, so the highest type_level comes first in the list.
        list.Reverse();
        mListCollection.Clear();
        foreach (HellBattleCopyVO vo in list)
        {
            mListCollection.Add(vo);
        }
        mListContent.DataProvider = mListCollection;

        // floor is shown plus one, so a floor of 0 reads as the first level.
        mLblCopy.text = "[f8e406]第[ffffff]" + (hellBattleVo.floor + 1).ToString() + "[f8e406]關";
        mLblCopy.MakePixelPerfect();

        mLblSum.text = "[f8e406]" + hellBattleVo.total_star.ToString();
        mLblSum.MakePixelPerfect();

        mLblLeft.text = "[f8e406]" + hellBattleVo.consume_star.ToString();
        mLblLeft.MakePixelPerfect();

        for (int i = 0; i < mGameObj.Count; ++i)
        {
            Destroy(mGameObj[i].gameObject);
        }
        mGameObj.Clear();
        // Always builds four labels, with property types 11, 12, 16 and 17 in that order.
        for (int i = 0; i < 4; i++)
        {
            GameObject orgGo = AssetManager.LoadAtModule("HellBattleLabel", "HellBattle");
            GameObject go = Instantiate(orgGo) as GameObject;
            go.transform.parent = mGrid.transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            HellBattleLabel b = go.GetComponent<HellBattleLabel>();
            HellBattleProperty hellBattleVo1 = new HellBattleProperty();

            if (i == 0)
            {
                hellBattleVo1.type = 11;
            }
            if (i == 1)
            {
                hellBattleVo1.type = 12;
            }
            if (i == 2)
            {
                hellBattleVo1.type = 16;
            }
            if (i == 3)
            {
                hellBattleVo1.type = 17;
            }
            // Takes the value of the last matching entry in property; with no match, the value
            // stays as constructed.
            for (int j = 0; hellBattleVo.property != null && j < hellBattleVo.property.Count; j++)
            {
                if(hellBattleVo.property[j].type == hellBattleVo1.type)
                {
                    hellBattleVo1.value = hellBattleVo.property[j].value;
                }
            }


            b.Data = hellBattleVo1;
            mGameObj.Add(go);
        }
        // Asks the grid to lay out the new labels again.
        mGrid.repositionNow = true;
        // All life icons are hidden first, so a lower relive count than before leaves no stale
        // icons.
        for (int i = 0; i < mLife.Length; ++i)
        {
            mLife[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < hellBattleVo.relive; ++i)
        {
            mLife[i].gameObject.SetActive(true);
        }
        mLblDesc.text = "[01fd30]本次闖關開始時間：" + hellBattleVo.break_start_time;
        mLblDesc.MakePixelPerfect();
    }

    /// <summary>
    /// Same level gate as the main screen's store button.
    /// </summary>
    private void OnClickHellStore()
    {
        XmlOpenConditions xmlOpen = XmlModel.Get<XmlOpenConditions>("HellBattle");
        if (GlobalModel.GetUser().level < xmlOpen.open_point)
        {
            LabelAlert.Show(xmlOpen.open_point + "級開放");
            return;
        }
        ModuleManager.Show("HellStoreNew");
    }

    private void OnClickRank()
    {
        AudioManager.PlayButtonSound();
        ModelManager.GetModel<HellBattleModel>().DoGetHellOrderRequest();
    }
}
