/*
 * Shows one open team for a family dungeon: leader name, hero icon, level and member count. Its
 * join button raises Join_copy_team carrying only the team_id.
 */
using UnityEngine;

public class UIArmyCopyBigTeamItemRenderer : UIItemRenderer
{
    private UILabel mTitle;
    private UIGoodsItemRenderer mHero;
    private UILabel mName;
    private UILabel mLv;
    private UILabel mNum;
    private UIButton mJoinBtn;
    private UILabel mLblDesc;

    protected override void Start()
    {
        mTitle = UnityHelper.GetLabel(transform, "Title/Label");
        mHero = UnityHelper.Get<UIGoodsItemRenderer>(transform, "GoodsItemRenderer");
        mName = UnityHelper.GetLabel(transform, "NameLabel");
        mLv = UnityHelper.GetLabel(transform, "LvLabel");
        mNum = UnityHelper.GetLabel(transform, "NumLabel");
        mJoinBtn = UnityHelper.GetButton(transform, "JoinBtn");
        mLblDesc = UnityHelper.GetLabel(transform, "Label");
        base.Start();
        EventDelegate.Add(mJoinBtn.onClick, OnJoin);
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            FamilyBigTeamValue vo = mData as FamilyBigTeamValue;
            mTitle.text = vo.teamname + "的隊伍";
            // The hero is wrapped as a ResourceValue of ctype hero so the goods renderer can draw
            // it like any other item.
            ResourceValue hero = new ResourceValue();
            hero.id = vo.hero_id;
            hero.ctype = "hero";
            mHero.Data = hero.ToValue();
            mName.text = vo.teamname;
            mLv.text = vo.level.ToString();
            // For example, cur_num 2 and max_num 5 gives a green count of 2/5.
            mNum.text = "[42FF00]人數:" + vo.cur_num + "/" + vo.max_num + "[-]";
            // The extra label is shown only for teams whose fid matches the current user's
            // family_id.
            if ( vo.fid == GlobalModel.GetUser().family_id)//如果是公会队伍
            {
                mLblDesc.gameObject.SetActive(true);
            }
            else
            {
                mLblDesc.gameObject.SetActive(false);
            }
        }
    }

    private void OnJoin()
    {
        AudioManager.PlayButtonSound();
        FamilyBigTeamValue vo = mData as FamilyBigTeamValue;
        eventHandler("Join_copy_team", vo.team_id);
    }


}
