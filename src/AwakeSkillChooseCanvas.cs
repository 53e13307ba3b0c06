/*
 * Lets the player pick a replacement awaken skill for one slot. CommitData rebuilds the candidate
 * grid from XmlHeroAwakenSkillrandom, looked up by the slot's place, and shows the current skill,
 * its description and the cost of the action. Clicks on candidates reach Handler, which updates
 * the selection. OnClickWash then writes the chosen id into the AwakenSkillVO's skid and raises
 * ON_CLICK_CHOOSE_AWAKEN_SKILL with it. Return only hides the panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class AwakeSkillChooseCanvas : UIScriptBehaviour 
{
    private UIButton mBtnReturn;
    private UIButton mBtnWash;
    private UIGrid mGrid;
    private List<UIAwakeSkillChooseItemRenderer> mGame;
    private UIGoodsItemRenderer mItemRenderer;
    private UILabel mLblDesc;
    private UISprite mGold;
    private UILabel mLblGold;
    private UISprite mItemPrice;
    private UILabel mLblItemPrice;
    private UIProgressBar mProgressBar;
    private UILabel mLblProgress;
    private Transform mBox;

    private int mTime ;
    private int mPlayNum;
    private int mAwardIndex;

    protected override void Start()
    {
        mBtnReturn = UnityHelper.GetButton(transform, "Background/Canvas/Close");
        EventDelegate.Add(mBtnReturn.onClick, OnClickReturn);
        mBtnWash = UnityHelper.GetButton(transform, "Background/Canvas/BtnWash");
        EventDelegate.Add(mBtnWash.onClick, OnClickWash);

        UILabel lbl = UnityHelper.GetLabel(mBtnWash, "Label");
        lbl.text = "[ffff00]確認替換";
        lbl.MakePixelPerfect();

        UILabel lbltip = UnityHelper.GetLabel(transform, "Background/Canvas/Tips");
        lbltip.text = "請選擇想要替換的技能";

        mGrid = UnityHelper.Get<UIGrid>(transform, "Background/Canvas/SkillRandom/Random");
        mGame = new List<UIAwakeSkillChooseItemRenderer>();

        mBox = UnityHelper.Get<Transform>(transform, "Box");
        mBox.gameObject.SetActive(false);
        Transform parent = UnityHelper.Get<Transform>(transform, "Background/Canvas/Skill/Bg");
        GameObject item = AssetManager.LoadAtControls("GoodsItemRenderer");
        GameObject Render = GameObject.Instantiate(item) as GameObject;
        Render.transform.parent = parent.transform;
        Render.transform.localScale = Vector3.one;
        // The current skill's goods renderer is placed under Skill/Bg at x -187, next to its
        // description label.
        Render.transform.localPosition = new Vector3(-187, 13.5f);
        mItemRenderer = Render.GetComponent<UIGoodsItemRenderer>();

        mLblDesc = UnityHelper.GetLabel(parent, "Desc/Label");
        mLblDesc.text = string.Empty;
        mLblDesc.MakePixelPerfect();

        UILabel lblSkill = UnityHelper.GetLabel(parent, "Tittle/Label");
        lblSkill.text = "[ffff00]當前突破技能";
        lblSkill.MakePixelPerfect();

        mGold = UnityHelper.GetSprite(mBtnWash, "Sprite/Gold");

        mLblGold = UnityHelper.GetLabel(mGold, "Label");
        mLblGold.text = string.Empty;
        mLblGold.MakePixelPerfect();

        mItemPrice = UnityHelper.GetSprite(mBtnWash, "Sprite/Item");

        mLblItemPrice = UnityHelper.GetLabel(mItemPrice, "Label");
        mLblItemPrice.text = string.Empty;
        mLblItemPrice.MakePixelPerfect();

        mProgressBar = UnityHelper.Get<UIProgressBar>(transform, "Background/Canvas/Progress");
        mLblProgress = UnityHelper.GetLabel(transform, "Background/Canvas/Progress/Label");

        base.Start();
    }


    private void OnClickReturn()
    {
        gameObject.SetActive(false);
    }

    private void OnClickWash()
    {
        bool ischecked = false;
        int sid = 0;
        // Handler selects only candidates whose id matches the clicked one, so sid ends as that
        // id. With nothing selected, a prompt is shown and no event is raised.
        for(int i=0;i<mGame.Count;i++)
        {
            AwakiSkillChooseItemValue aic = mGame[i].Data as AwakiSkillChooseItemValue;
            if(aic.isSelected)
            {
                ischecked = true;
                sid = aic.res.id;
            }
        }
        if(ischecked)
        {
            (mData as AwakenSkillVO).skid = sid;
            onTrigger(AwakeEventType.ON_CLICK_CHOOSE_AWAKEN_SKILL, mData);
        }
        else
        {
            LabelAlert.Show("請先選擇一個技能");
        }
    }

    private void OnCreateAward()
    {
        LabelAlert.Show("洗練完成");
        mBox.gameObject.SetActive(false);
    }

    /// <summary>
    /// Receives selection events from the candidate renderers; data is the clicked
    /// AwakiSkillChooseItemValue.
    /// </summary>
    private void Handler(string name, object data)
    {
        AwakiSkillChooseItemValue aic = data as AwakiSkillChooseItemValue;
        for (int i = 0; i < mGame.Count; i++)
        {
            AwakiSkillChooseItemValue _esc = mGame[i].Data as AwakiSkillChooseItemValue;
            // Matching is by resource id, and Data is reassigned for every candidate so each
            // renderer redraws its selected state.
            if (_esc.res.id == aic.res.id)
            {
                _esc.isSelected = true;

            }
            else
            {
                _esc.isSelected = false;
                
            }
            mGame[i].Data = _esc;
        }
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            AwakenSkillVO asv = (AwakenSkillVO)mData;
            for (int i = 0; i < mGame.Count; i++)
            {
                // Old candidates are destroyed before rebuilding, so repeated commits do not stack
                // rows in the grid.
                Destroy(mGame[i].gameObject);
            }
            mGame.Clear();
            XmlHeroAwakenSkillrandom xml = XmlModel.Get<XmlHeroAwakenSkillrandom>(asv.place);
            // awaken_spend lists candidates as '|'-separated entries whose first ',' field is a
            // skill id; no other field is read.
            string[] award = xml.awaken_spend.Split('|');
            int len = 0;
            for (int i = 0; i < award.Length; i++)
            {
                string[] val = award[i].Split(',');
                GameObject go = AssetManager.LoadAtModule("AwakeSkillChooseItemRenderer", "Awake");
                GameObject item = GameObject.Instantiate(go) as GameObject;
                item.transform.parent = mGrid.transform;
                item.transform.localScale = Vector3.one;
                item.transform.localPosition = Vector3.zero;
                UIAwakeSkillChooseItemRenderer itemR = item.GetComponent<UIAwakeSkillChooseItemRenderer>();
                itemR.eventHandler = Handler;
                AwakiSkillChooseItemValue aic = new AwakiSkillChooseItemValue();
                ResourceValue rv = new ResourceValue();
                rv.id = int.Parse(val[0]);
                rv.ctype = "awaken_skill";
                // tid is 0 for the candidate whose id equals asv.wash and 1 for all others.
                rv.tid = asv.wash == rv.id ? 0 : 1;
                aic.res = rv;
                aic.isSelected = false;
                len += asv.wash == rv.id?1:0;
                itemR.Data = aic;
                mGame.Add(itemR);
            }
            // The grid repositions once, after all candidates are parented.
            mGrid.repositionNow = true;

           
            mItemRenderer.Data = asv;

            XmlHeroAwakenSkill xh = XmlModel.Get<XmlHeroAwakenSkill>(asv.id);
            mLblDesc.text = ColorConfig.GetColorStr(xh.quality) + xh.awaken_skill_info;
            mLblDesc.MakePixelPerfect();

            // clear_awaken_spend entries are ':'-separated, with field 1 a resource id and field 2
            // an amount. Id 99901 shows coin_silver and 99902 shows gold on mGold, and any other
            // id shows that item's head_icon. Example: "a:99902:50|a:2001:3" sets the gold sprite
            // with 50 and the item icon with 3.
            string[] p = xml.clear_awaken_spend.Split('|');
            for(int i=0;i<p.Length;i++)
            {
                string[] tx = p[i].Split(':');
                int tx1 = int.Parse(tx[1]);
                if(tx1==99901)
                {
                    mGold.spriteName = "coin_silver";
                    mLblGold.text = tx[2];
                }
                else if(tx1==99902)
                {
                    mGold.spriteName = "gold";
                    mLblGold.text = tx[2];
                }
                else
                {
                    // mGold and mItemPrice each show one entry, so when two entries map to the
                    // same sprite the later one is shown.
                    mItemPrice.spriteName = XmlModel.Get<XmlItemDirect>(tx1).head_icon;
                    mLblItemPrice.text = tx[2];
                }
            }

            mLblGold.MakePixelPerfect();
            mLblItemPrice.MakePixelPerfect();

            // With more than one cost entry the gold icon moves to x -75 to leave room for the
            // item price; a single entry keeps it at -25.
            if (p.Length > 1)
            {
                
                mGold.transform.localPosition = new Vector3(-75, 0);
                
            }
            else
            {
                mGold.transform.localPosition = new Vector3(-25, 0);
            }
        }
    }
}
