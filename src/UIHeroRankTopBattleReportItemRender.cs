/*
 * Renders one top-list battle report row, with the ak side on the left and the df side on the
 * right. CommitData looks up each side's hero by id to set its frame and head icon, then fills in
 * the nickname, formatted power and rank. The Check button forwards the whole record to
 * eventHandler as OnClickCheckReport.
 */
using UnityEngine;

public class UIHeroRankTopBattleReportItemRender : UIItemRenderer
{
    private UILabel mLblLeftName;
    private UILabel mLblLeftRank;
    private UILabel mLblLeftPower;
    private UISprite mLeftHeadBorder;
    private UISprite mLeftHeadIcon;

    private UILabel mLblRightName;
    private UILabel mLblRightRank;
    private UILabel mLblRightPower;
    private UISprite mRightHeadBorder;
    private UISprite mRightHeadIcon;
    protected override void Start()
    {
        mLblLeftName = UnityHelper.GetLabel(transform, "LeftInfo/Name");
        mLblLeftRank = UnityHelper.GetLabel(transform, "LeftInfo/Rank");
        mLblLeftPower = UnityHelper.GetLabel(transform, "LeftInfo/Power");
        mLeftHeadBorder = UnityHelper.GetSprite(transform, "LeftInfo/Head/Border");
        mLeftHeadIcon = UnityHelper.GetSprite(transform, "LeftInfo/Head/Icon");

        mLblRightName = UnityHelper.GetLabel(transform, "RightInfo/Name");
        mLblRightRank = UnityHelper.GetLabel(transform, "RightInfo/Rank");
        mLblRightPower = UnityHelper.GetLabel(transform, "RightInfo/Power");
        mRightHeadBorder = UnityHelper.GetSprite(transform, "RightInfo/Head/Border");
        mRightHeadIcon = UnityHelper.GetSprite(transform, "RightInfo/Head/Icon");

        EventDelegate.Add(UnityHelper.GetButton(transform, "Check").onClick, OnClickCheckReport);
		base.Start();
	}

	protected override void CommitData()
    {
        if (mData == null)
        {
            return;
        }

        ArenaTopReportItemValue item = mData as ArenaTopReportItemValue;
        XmlHero xmlHeroSelf = XmlModel.Get<XmlHero>(item.akHeroid);
        // An unknown left hero stops the update, so neither side changes from its previous values.
        if (xmlHeroSelf == null)
        {
            return;
        }
        // Quality picks the frame: quality 4 gives hero_frame_4, which is a different sprite set
        // from the item_frame_ sprites used by item cells.
        mLeftHeadBorder.spriteName = "hero_frame_" + xmlHeroSelf.quality;
        mLeftHeadIcon.spriteName = xmlHeroSelf.head_icon;
        mLblLeftName.text = item.akNickname;
        mLblLeftPower.text = StringHelper.FormatNumber(item.akPower);
        // An akOrder of 12, for example, shows as 排名: 12.
        mLblLeftRank.text = "排名: " + item.akOrder;

        // The right column repeats the left-column steps using the df fields.
        XmlHero xmlHero = XmlModel.Get<XmlHero>(item.dfHeroid);
        mRightHeadBorder.spriteName = "hero_frame_" + xmlHero.quality;
        mRightHeadIcon.spriteName = xmlHero.head_icon;
        mLblRightName.text = item.dfNickname;
        mLblRightPower.text = StringHelper.FormatNumber(item.dfPower);
        mLblRightRank.text = "排名: " + item.dfOrder;
    }

    private void OnClickCheckReport()
    {
        // Without a handler, the click is ignored; with one, the handler gets mData as is,
        // battleKey included.
        if (eventHandler != null)
        {
            eventHandler("OnClickCheckReport", mData);
        }
    }
}
