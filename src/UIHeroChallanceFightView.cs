/*
 * Shows the fight panel for one XmlHeroFight: the hero picture, its fragment as a reward item, the
 * fight cost against the amount held, and five luck hearts. Setting Data and the model's
 * "OnHeroChallanceSuccess" notification both call InvalidNow, and CommitData then redraws through
 * NormalState and UpdateLucky. The fight, repeated-fight and close buttons only forward "OnFight",
 * "OnFightMore" and "Close" to eventHandler, and the owner decides what to do.
 */
using UnityEngine;

public class UIHeroChallanceFightView : UIAutoCommitBehaviour {

	/// <summary>
	/// 事件控制器
	/// </summary>
	public TypeEventHandler eventHandler = null;

	/// <summary>
	/// 正常状态节点
	/// </summary>
	private GameObject normalReward;
	
	/// <summary>
	/// 正常状态规则描述
	/// </summary>
	private UILabel normalDescLabel;
	
	/// <summary>
	/// 奖励物品
	/// </summary>
	private UIGoodsItemRenderer goodsItem;
	
	/// <summary>
	/// 领取按钮
	/// </summary>
	private UIButton normalGetButton;

    /// <summary>
    /// 领取按钮
    /// </summary>
    private UIButton moreGetButton;
	
	/// <summary>
	/// 英雄图标
	/// </summary>
	private UITexture heroIcon;
	
	/// <summary>
	/// 需要消耗的信物
	/// </summary>
	private UILabel mNeedLabel;
	
	/// <summary>
	/// 关闭按钮
	/// </summary>
	private UIButton closeButton;

    /// <summary>
    /// The row the panel shows; it stays null until Data is set, and CommitData draws nothing while
    /// it is null.
    /// </summary>
    private XmlHeroFight mData;

    private HeroChallanceModel mModel;

    protected override void Start() {
		normalReward = UnityHelper.GetObject(transform, "Background/DescBackground/NormalReward");
		normalDescLabel = UnityHelper.GetLabel(transform, "Background/DescBackground/NormalReward/NormalDescLabel");
		goodsItem = UnityHelper.Get<UIGoodsItemRenderer>(transform, "Background/DescBackground/NormalReward/GoodsItem");
		normalGetButton = UnityHelper.GetButton(transform, "Background/DescBackground/NormalReward/NormalGetButton");
        moreGetButton = UnityHelper.GetButton(transform, "Background/DescBackground/NormalReward/MoreGetButton");
		heroIcon = UnityHelper.Get<UITexture>(transform, "Background/DescBackground/NormalReward/HeroIcon");
		mNeedLabel = UnityHelper.GetLabel(normalGetButton, "NeedLabel");
		closeButton = UnityHelper.GetButton(transform, "Background/Close");
		
		EventDelegate.Add(closeButton.onClick, OnClickClose);
        EventDelegate.Add(normalGetButton.onClick, OnClickFight);
        EventDelegate.Add(moreGetButton.onClick, OnClickMoreFight);
		
        goodsItem.eventHandler = OnClickItem;

        mModel = ModelManager.GetModel<HeroChallanceModel>();
        // Luck changes in the model after a victory, so the panel redraws on this notification;
        // OnDestroy removes the observer.
        mModel.AddObserver("OnHeroChallanceSuccess", OnHeroChallanceSuccess);
        base.Start ();
	}

    /// <summary>
    /// 点击物品事件
    /// </summary>
    /// <param name="data"></param>
    private void OnClickItem(string type, object data) {
        // Passes the reward item's data to the shared item popup.
        UIGoodsItemRenderer.ShowItem(data);
    }
    #region implement abstract and virtual function
	private void OnDestroy() {
		if (closeButton != null) {
			EventDelegate.Remove(closeButton.onClick, OnClickClose);
		}
        if (mModel != null) {
            mModel.RemoveObserver("OnHeroChallanceSuccess", OnHeroChallanceSuccess);
        }
    }

    protected override void CommitData() {
        if (mData != null) {
            NormalState();
        }
    }

    /// <summary>
    /// 呈现正常状态
    /// </summary>
    private void NormalState() {
        // 英雄头像
        XmlHero xmlHero = XmlModel.Get<XmlHero>(mData.hero_id);
        heroIcon.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(xmlHero.body_img));
        heroIcon.gameObject.SetActive(true);

        // The cost comes from the first row in the model's table with this hero_id, not from mData
        // itself.
        XmlHeroFight heroFight = mModel.GetHeroFightByHeroId(mData.hero_id);

        // 碎片
        ResourceValue rv = new ResourceValue();
        // The reward icon is the hero's fragment, built from BID 8 and mData.hero_piece.
        rv.bid = 8;
        rv.id = mData.hero_piece;
        rv.num = 1;
        goodsItem.Data = rv.ToValueByBID();

        // 挑战所需
        DirectValue huobi = ModelManager.GetModel<GlobalModel>().GetDirectByID(12132);
        // The colour is red when no record exists, green when the amount held reaches the cost,
        // and red otherwise; a missing row counts as a cost of 1. Holding 3 against a cost of 5
        // gives "[ff0000]3/5".
        string color = huobi == null ? "[ff0000]" : huobi.num >= (heroFight == null ? 1 : heroFight.cost) ? "[00ff00]" : "[ff0000]";
        mNeedLabel.text = string.Format("{0}{1}/{2}", color, huobi == null ? 0 : huobi.num, heroFight == null ? 1 : heroFight.cost);

        // 幸运值
        UpdateLucky();
    }

    /// <summary>
    /// 更新幸运
    /// </summary>
    private void UpdateLucky() {
        // Needs a luck entry for this hero from the open response; otherwise the model's
        // dictionary lookup throws.
        int luckyNum = mModel.GetLuckyById(mData.hero_id);
        if (luckyNum > 0) {
            // Luck lights at most five hearts. Hearts above luckyNum are reset to Heart_D.
            for (int i = 1; i <= 5; i++) {
                UISprite sp = UnityHelper.GetSprite(normalReward, "Lucky/Grid/Sprite" + i);
                sp.spriteName = i <= luckyNum ? "Heart" : "Heart_D";
            }
        } else {
            // Luck of zero or below turns off all five hearts.
            for (int i = 1; i <= 5; i++) {
                UISprite sp = UnityHelper.GetSprite(normalReward, "Lucky/Grid/Sprite" + i);
                sp.spriteName = "Heart_D";
            }
        }
    }

    /// <summary>
    /// 点击进行挑战
    /// </summary>
    protected void OnClickFight() {
        if (eventHandler != null) {
            // Sends the current row, which the owner uses for the hero ID and cost.
            eventHandler("OnFight", mData);
        }
    }

    /// <summary>
    /// 连续挑战
    /// </summary>
    protected void OnClickMoreFight() {
        if (eventHandler != null) {
            eventHandler("OnFightMore", mData);
        }
    }

    /// <summary>
    /// 关闭窗口
    /// </summary>
    protected void OnClickClose() {
        if (eventHandler != null) {
            // Sends no data; the owner destroys the view on this event.
            eventHandler("Close", null);
        }
    }
    #endregion

    #region public funcitons
    /// <summary>
    /// 设置数据
    /// </summary>
    /// <value>The data.</value>
    public XmlHeroFight Data{
		set{
			// Each assignment triggers a redraw, so the owner can reuse one panel for different
			// heroes.
			mData = value;	
			InvalidNow();
		}
	}
    #endregion  
    private void OnHeroChallanceSuccess(object data) {
        InvalidNow();
    }
}
