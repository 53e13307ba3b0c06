/*
 * Draws one row of the awaken skill list: a title in the skill's quality color, a description
 * placed to its right, and a 38-pixel icon with frame sprites picked by quality. All of it is read
 * from XmlHeroAwakenSkill by the skill id.
 */
using UnityEngine;

public class AwakeHeroSkillDescItemRenderer : UIItemRenderer 
{
	private UILabel mTitle;
    private UILabel mDescription;
    private UISprite mFlag;
    private UISprite mFrameColor;
    private UISprite mFrameItem;
    

    protected override void Start()
    {
        mTitle = UnityHelper.GetLabel(transform, "Title");
        mDescription = UnityHelper.GetLabel(transform, "Description");

        mFlag = UnityHelper.GetSprite(transform, "Flag");
        mFrameColor = UnityHelper.GetSprite(mFlag, "frame");
        mFrameItem = UnityHelper.GetSprite(mFrameColor, "Sprite");

		base.Start();
	}

    protected override void CommitData()
    {
        if(mData!=null)
        {
            AwakenSkillVO asv = (AwakenSkillVO)mData;
            XmlHeroAwakenSkill xml = XmlModel.Get<XmlHeroAwakenSkill>(asv.id);
            if (asv != null)
            {
                mTitle.text = ColorConfig.GetColorStr(xml.quality)+xml.name;
                mDescription.text = xml.awaken_skill_info;
            }
            else
            {
                mTitle.text = string.Empty;
                mDescription.text = string.Empty;
            }
            
            mTitle.MakePixelPerfect();
            // Title and description share a 490-pixel row. A title 120 wide leaves the description
            // width 370, and the description starts at the title's x plus 125, the extra 5 being a
            // gap.
            mDescription.width = 490 - mTitle.width;
            Vector3 pos = mTitle.transform.localPosition;
            Vector3 pos1 = mDescription.transform.localPosition;
            pos1.x = pos.x + mTitle.width+5;
            mDescription.transform.localPosition = pos1;

            mFlag.spriteName = xml.awaken_skill_icon;
            // MakePixelPerfect runs first, then the size is forced to 38 by 38, so the icon and
            // both frames share one size whatever the source sprites are.
            mFlag.MakePixelPerfect();
            mFlag.width = 38;
            mFlag.height = 38;

            mFrameColor.spriteName = "frame_color_" + xml.quality;
            mFrameColor.MakePixelPerfect();
            mFrameColor.width = 38;
            mFrameColor.height = 38;

            mFrameItem.spriteName = "item_frame_" + xml.quality;
            mFrameItem.MakePixelPerfect();
            mFrameItem.width = 38;
            mFrameItem.height = 38;

        }
    }

}
