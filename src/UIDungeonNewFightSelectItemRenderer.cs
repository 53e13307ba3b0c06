/*
 * Renders one activity dungeon difficulty as a card from an XmlActivityDungeon record. CommitData
 * looks up the player's FubenActivityListVO for the record's new_type through DungeonModel and
 * shows the card only when that entry exists with cost_energy 1; otherwise its GameObject is
 * hidden. A visible card shows rewards, a level gate or recommended power, difficulty sprites and
 * up to two goods parsed from gift_show. The fight button raises "Common_Fight" with the record
 * itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIDungeonNewFightSelectItemRenderer : UIItemRenderer
{

    private UISprite background;
    private UIButton fight;
    private UILabel recommendNumber;
    private UILabel soul;
    private UILabel silverCoin;
    private UISprite titleBackground;
    private UISprite titleStar;

    private UILabel levelLimit;

    private UIGoodsItemRenderer mGoods1;
    private UIGoodsItemRenderer mGoods2;

    private DungeonModel mModel;
    private FubenActivityListVO mDataVO;

    public UIDungeonNewFightSelectItemRenderer()
    {
        
    }
	// Use this for initialization
	protected override  void Start () {
        mModel = ModelManager.GetModel<DungeonModel>();
        background = GetComponent<UISprite>();
        fight = UnityHelper.GetButton(transform, "Fight");
        recommendNumber = UnityHelper.GetLabel(transform, "RecommendNumber");
        soul = UnityHelper.GetLabel(transform, "Soul/Label");
        silverCoin = UnityHelper.GetLabel(transform, "SilverCoin/Label");
        titleBackground = UnityHelper.GetSprite(transform, "Title");
        // The star is looked up under the title sprite, not under the card root.
        titleStar = UnityHelper.GetSprite(titleBackground, "Star");
        levelLimit = UnityHelper.GetLabel(transform, "LevelLimit");

        mGoods1 = UnityHelper.Get<UIGoodsItemRenderer>(transform, "RewardBg/GoodsItemRenderer1");
        mGoods2 = UnityHelper.Get<UIGoodsItemRenderer>(transform, "RewardBg/GoodsItemRenderer2");
		EventDelegate.Add(fight.onClick, OnFight);
        base.Start();	
	}

    private void OnDestroy()
    {
        if (fight != null)
        {
            EventDelegate.Remove(fight.onClick, OnFight);
        }
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            XmlActivityDungeon vo = mData as XmlActivityDungeon;
            mDataVO = mModel.GetActivityDungeonDataByType(vo.new_type);
            if (mDataVO != null && mDataVO.cost_energy == 1)
            {
                this.gameObject.SetActive(true);
                soul.text = vo.general_soul.ToString();
                silverCoin.text = vo.coins.ToString();
                if (mDataVO.cost_energy == 1)
                {
                    // Below open_lv the fight button and power are replaced by the level
                    // requirement text; at or above it the power is formatted by
                    // StringHelper.FormatNumber.
                    if (GlobalModel.GetUser().level < vo.open_lv)
                    {
                        levelLimit.gameObject.SetActive(true);
                        levelLimit.text = "主角等級達到\n" + vo.open_lv + "級開啟";
                        fight.gameObject.SetActive(false);
                        recommendNumber.gameObject.SetActive(false);
                    }
                    else
                    {
                        levelLimit.gameObject.SetActive(false);
                        fight.gameObject.SetActive(true);
                        recommendNumber.gameObject.SetActive(true);
                        recommendNumber.text = StringHelper.FormatNumber(vo.power_num);
                    }
                }

                // Within this branch cost_energy is 1, so the enabled sprite names are used.
                // Levels 1 and 2 have their own sprites; 3 and above use the hard background and a
                // numbered title, e.g. level 3 gives "hard1" and level 4 gives "hard2".
                if (vo.difficulty_lv == 1)
                {
                    background.spriteName = mDataVO.cost_energy == 1 ? "simpleFightBg" : "FightBg-disable";
                    titleBackground.spriteName = mDataVO.cost_energy == 1 ? "simple" : "simple-disable";
                }
                else if (vo.difficulty_lv == 2)
                {
                    background.spriteName = mDataVO.cost_energy == 1 ? "normalFightBg" : "FightBg-disable";
                    titleBackground.spriteName = mDataVO.cost_energy == 1 ? "normal" : "normal-disable";
                }
                else
                {
                    background.spriteName = mDataVO.cost_energy == 1 ? "hardFightBg" : "FightBg-disable";
                    titleBackground.spriteName = mDataVO.cost_energy == 1 ? "hard"+ (vo.difficulty_lv - 2) : "hard-disable" + (vo.difficulty_lv - 2);
                }

                // gift_show holds entries split by '|', each "bid,id,num" parsed as integers, e.g.
                // "1,2,3|4,5,6" fills both goods items; with no '|' the second is hidden, and
                // entries past the second are not shown.
                string[] tagGift = vo.gift_show.Split('|');
                string[] one = tagGift[0].Split(',');
                ResourceValue val = new ResourceValue();
                val.bid = int.Parse(one[0]);
                val.id = int.Parse(one[1]);
                val.num = int.Parse(one[2]);
                mGoods1.Data = val.ToValueByBID();
                if (tagGift.Length > 1)
                {
                    mGoods2.gameObject.SetActive(true);
                    string[] two = tagGift[1].Split(',');
                    ResourceValue val2 = new ResourceValue();
                    val2.bid = int.Parse(two[0]);
                    val2.id = int.Parse(two[1]);
                    val2.num = int.Parse(two[2]);
                    mGoods2.Data = val2.ToValueByBID();
                    
                }
                else
                {
                    mGoods2.gameObject.SetActive(false);
                }
            }
            else
            {
                this.gameObject.SetActive(false);
            }
		}
	}

    private void OnFight()
    {
        // Nothing is raised until an owner assigns eventHandler.
        if (mData != null && eventHandler != null)
        {
            eventHandler("Common_Fight", mData);
        }
    }
	
}
