/*
 * Shows one member row of a family dungeon team. A row with pri 1 also shows the title bar with
 * the member count and the fight button. That button is enabled only when the row belongs to the
 * current user. The fight button raises Copy_team_go_fight with no data.
 */
using UnityEngine;

public class UIArmyCopySmallTeamItemRenderer : UIItemRenderer
{
    private UISprite mTitle;
    private UILabel mTitleLabel;
    private UIGoodsItemRenderer mHero;
    private UILabel mName;
    private UILabel mLv;
    private UILabel mNum;
    private UIButton mFightBtn;
    private UILabel mFightLabel;
    private UILabel mLblDesc;

    protected override void Start()
    {
        mTitle = UnityHelper.GetSprite(transform, "Title");
        mTitleLabel = UnityHelper.GetLabel(mTitle, "Label");
        mHero = UnityHelper.Get<UIGoodsItemRenderer>(transform, "GoodsItemRenderer");
        mName = UnityHelper.GetLabel(transform, "NameLabel");
        mLv = UnityHelper.GetLabel(transform, "LvLabel");
        mNum = UnityHelper.GetLabel(transform, "NumLabel");
        mFightBtn = UnityHelper.GetButton(transform, "FightBtn");
        mFightLabel = UnityHelper.GetLabel(mFightBtn, "Label");
        mLblDesc = UnityHelper.GetLabel(transform, "Label");
        // Hidden at start because CommitData only updates this label for other users' rows, so on
        // the user's own row it stays as it was.
        mLblDesc.gameObject.SetActive(false);

        base.Start();
        EventDelegate.Add(mFightBtn.onClick, OnFight);
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            FamilySmallTeamValue vo = mData as FamilySmallTeamValue;
            // Rows with any other pri hide the title and the fight button.
            if (vo.pri == 1)
            {
                mTitle.gameObject.SetActive(true);
                // For example, cur_num 3 and max_num 4 shows the nickname followed by a green
                // count of 3/4.
                mTitleLabel.text = vo.nickname + "  [00da00]人數:" + vo.cur_num + "/" + vo.max_num;
                mFightBtn.gameObject.SetActive(true);
                if (vo.userid == GlobalModel.GetUser().id)
                {
                    mFightLabel.text = "開戰";
                    mFightBtn.isEnabled = true;
                }
                else
                {
                    mFightLabel.text = "等待開戰";
                    mFightBtn.isEnabled = false;
                }
            }
            else
            {
                mFightBtn.gameObject.SetActive(false);
                mTitle.gameObject.SetActive(false);
            }

            // The hero is wrapped as a ResourceValue of ctype hero so the goods renderer can draw
            // it.
            ResourceValue hero = new ResourceValue();
            hero.id = vo.hero_id;
            hero.ctype = "hero";
            mHero.Data = hero.ToValue();
            mName.text = vo.nickname;
            mLv.text = vo.level.ToString();
            mNum.text = "[42FF00]" + vo.battle_num + "[-]";
            // For another user's row, the extra label shows when that user's fid matches the
            // current user's family_id.
            if (vo.userid != GlobalModel.GetUser().id)
            {
                if (vo.fid == GlobalModel.GetUser().family_id)
                {
                    mLblDesc.gameObject.SetActive(true);
                }
                else
                {
                    mLblDesc.gameObject.SetActive(false);
                }
            }
        }
    }

    void OnFight()
    {
        AudioManager.PlayButtonSound();
        eventHandler("Copy_team_go_fight", null);
    }


}
