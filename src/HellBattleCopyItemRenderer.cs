/*
 * Renders one hell battle stage entry in a list. Start finds the frame, icon, name,
 * recommended-power label, star sprites and start button, and hides the stars. CommitData fills
 * them from a HellBattleCopyVO and the XmlHellArmy row found by its hell_id. A click on the start
 * button passes the OnClick key and the entry's data to eventHandler, so the owning list decides
 * what happens.
 */
using UnityEngine;

public class HellBattleCopyItemRenderer : UIItemRenderer
{
    /// <summary>
    /// 灰色框
    /// </summary>
    private UISprite mFrameColor;

    /// <summary>
    /// 黑色框
    /// </summary>
    private UISprite mFrameBorder;

    /// <summary>
    /// 头像
    /// </summary>
    private UISprite mIcon;

    private UILabel mRecommendNumber;

    private UILabel mLblName;

    private UISprite[] mStar;

    private UIButton mBtn;

    /// <summary>
    /// Event type string sent to eventHandler, together with mData, when the start button is
    /// clicked.
    /// </summary>
    public static string OnClick = "OnClickStart";

    protected override void Start()
    {
        Transform goodsItem = UnityHelper.Get<Transform>(transform, "GoodsItemRenderer");
        mFrameColor = UnityHelper.GetSprite(goodsItem, "Color");
        mFrameBorder = UnityHelper.GetSprite(goodsItem, "Border");
        mIcon = UnityHelper.GetSprite(goodsItem, "Icon");

        mLblName = UnityHelper.GetLabel(transform, "LabelName");
        mLblName.text = string.Empty;

        mRecommendNumber = UnityHelper.GetLabel(transform, "RecommendNumber");

        GameObject grid = UnityHelper.GetObject(transform, "Grid");
        // Every UISprite below Grid counts as a star. They start hidden, and CommitData shows only
        // the first copyVO.star of them.
        mStar = grid.GetComponentsInChildren<UISprite>();

        for (int i = 0; i < mStar.Length; i++)
        {
            mStar[i].gameObject.SetActive(false);
        }

        mBtn = UnityHelper.GetButton(transform, "BtnStart");
        EventDelegate.Add(mBtn.onClick, new EventDelegate.Callback(OnClickStart));

        base.Start();
    }

    private void OnClickStart()
    {
        if (eventHandler != null)
        {
            eventHandler(OnClick, mData);
        }
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            HellBattleCopyVO copyVO = (HellBattleCopyVO)mData;

            XmlHellArmy xmlHellArmy = XmlModel.Get<XmlHellArmy>(copyVO.hell_id);

            mLblName.text = copyVO.name;
            // type_level is shifted by two to choose the name color and both frame sprite names.
            // For example, level 1 uses color 3, frame_color_3 and item_frame_3.
            mLblName.color = ColorConfig.GetColor(copyVO.type_level + 2);
            mLblName.MakePixelPerfect();

            // All stars are hidden first so that a renderer reused for a stage with fewer stars
            // drops the previous entry's extra stars.
            for (int i = 0; i < mStar.Length; i++)
            {
                mStar[i].gameObject.SetActive(false);
            }
            for (int i = 0; i < copyVO.star; i++)
            {
                mStar[i].gameObject.SetActive(true);
            }

            GameObject go = AssetManager.LoadAtCommon("HeadIcon");
            UIAtlas atlas = go.GetComponent<UIAtlas>();

            mIcon.atlas = atlas;
            mIcon.spriteName = copyVO.hell_head;

            mFrameColor.spriteName = "frame_color_" + (copyVO.type_level + 2).ToString();
            mFrameBorder.spriteName = "item_frame_" + (copyVO.type_level + 2).ToString();

            // power_num holds one value per difficulty, separated by '|', and type_level counts
            // from 1. For example, "1000|2500|4000" at level 2 reads index 1, which is 2500, and
            // then formats it for display.
            string[] num = xmlHellArmy.power_num.Split('|');
            mRecommendNumber.text = StringHelper.FormatNumber(long.Parse(num[copyVO.type_level - 1]));
        }
    }
}
