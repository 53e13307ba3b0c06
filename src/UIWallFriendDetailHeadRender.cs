/*
 * A hero head cell in the ally detail popup. Start caches the global model, the quality background
 * sprite and an inner UIHeroItemRenderer, and clicks are reported to the owner.
 */
using UnityEngine;
using ProtoBuf;

public class UIWallFriendDetailHeadRender : UIItemRenderer
{
    /// <summary>
    /// 背景全局modle
    /// </summary>
    private GlobalModel mGlobalModel;
    /// <summary>
    /// 武将品质图片
    /// </summary>
    private UISprite mSpQualityBg;
    /// <summary>
    /// 武将头像
    /// </summary>
    private UIHeroItemRenderer mHeroItem;

    /// <summary>
    /// Raises two events in order: "clickHead" with the row data, then "clickHeadPos" with this
    /// cell's local position; nothing happens when no handler is set.
    /// </summary>
    private void OnClick()
    {
        if (eventHandler != null)
        {
            eventHandler("clickHead", mData);
            eventHandler("clickHeadPos", gameObject.transform.localPosition);
        }
    }

    protected override void Start()
    {
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mSpQualityBg = UnityHelper.GetSprite(transform, "qualityBg");
        mHeroItem = UnityHelper.Get<UIHeroItemRenderer>(transform, "HeroItemRender");
        base.Start();
    }

    protected override void CommitData()
    {
        
    }
}
