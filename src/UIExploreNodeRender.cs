/*
 * Renders one searching node: the background from the resource type, the name and quality text
 * tinted by quality, the reward item, and either the reward-available marker or the expected
 * cooldown, depending on the node's cang flag.
 */
using UnityEngine;

public class UIExploreNodeRender : UIItemRenderer
{
    private UISprite mBackground;
    private UILabel mLabel;
    private UIGoodsItemRenderer goods;
    private UILabel mQuality;
    private UILabel mIsGetReward;
    private UILabel mTimeCD;

    protected override void Start()
    {
        mBackground = UnityHelper.GetSprite(transform, "Background");
        mLabel = UnityHelper.GetLabel(transform, "Label");
        goods = UnityHelper.Get<UIGoodsItemRenderer>(transform, "Goods");
        mQuality = UnityHelper.GetLabel(transform, "Quality");
        mIsGetReward = UnityHelper.GetLabel(transform, "IsGetReward");
        mTimeCD = UnityHelper.GetLabel(transform, "TimeCD");

        base.Start();
    }

    protected override void CommitData()
    {
        ExploreSearchingVO data = mData as ExploreSearchingVO;
        if (data != null)
        {
            XmlSearching item = XmlModel.Get<XmlSearching>(data.id);
            if (item == null)
            {
                return;
            }

            // 背景
            mBackground.spriteName = "guaji_main_" + item.res_type;
            // 名字
            mLabel.text = ColorConfig.GetColorStr(item.quality + 1) + item.name + "[-]";
            // 品质
            mQuality.text = ColorConfig.GetColorStr(item.quality + 1) + "(" + (item.quality == 1 ? "綠" : (item.quality == 2 ? "藍" : (item.quality == 3 ? "紫" : "橙"))) + ")[-]";
            // 奖励
            data.gift.num = int.Parse(item.gift.Split(',')[2]);
            // The reward count is the third comma field of item.gift, written into the VO's own
            // gift before it is converted for display. Quality is shifted by one to pick the
            // colour string; 1, 2 and 3 read green, blue and purple, and any other value reads
            // orange.
            goods.Data = data.gift.ToValueByBID();
            // 是否有奖励
            mIsGetReward.gameObject.SetActive((data.cang == 0));
            // cd时间
            mTimeCD.gameObject.SetActive((data.cang == 1));
            // cang 0 shows the reward marker and cang 1 shows the cooldown; any other value hides
            // both. The cooldown text comes from the XML cd_time and is not a live countdown.
            mTimeCD.text = "預計冷卻時間：" + TimeHelper.GetString(item.cd_time);
        }
    }

    private void OnClick()
    {
        if (eventHandler != null)
        {
            eventHandler("ClickNode", mData);
        }

    }
}
