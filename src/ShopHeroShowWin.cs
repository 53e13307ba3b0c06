/*
 * Plays the reveal for a hero-shop draw and offers buttons to draw again. The Data setter stores
 * the drawn hero ids. CommitData then takes one of two paths: a single id goes through CommitOnce,
 * OnOnceAnimationFinish and OnOnceTweenFinish, and two or more ids go through CommitMore,
 * OnMoreAnimationFinish and OnMoreTweenFinish. Both paths share mAnimation1 and mAnimation2 and
 * finally show the mInfomation panel. The buy buttons send a DoHeroTear request to ShopModel with
 * buy_proc 1 or 10. SetStatus and UpdateText switch the button set and cost labels on whether the
 * current shop's shopid is 3101.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShopHeroShowWin : UIAutoCommitBehaviour
{
    private GameObject mInfomation;

    private UILabel mTimes;

    private GameObject mOnceHero;

    private UITexture mHero;

    private UILabel mName;

    private UISprite mQuality;

    private UIGrid mStarGrid;

    private UISprite[] mStars;

    private UILabel mGoldCost;

    private UILabel mItemNum;

    private UIAddSpriteAtLabel mAddSpriteItemNum;

    private GameObject mFree;

    private GameObject mOnceButton;

    private GameObject mMoreHero;

    private UILabel mOneCost;

    private UISprite mSprOneCost;

    private UILabel mTenCost;

    private GameObject mMoreButton;

    private UIAnimation mAnimation1;

    private UIAnimation mAnimation2;

    private UIButton mNormalBuyTen;

    private UILabel mNormalBuyOneCost;

    private UIAddSpriteAtLabel mAddSpriteNormalBuyOneCost;

    private UIButton mNormalBuyOneMore;

    private UIButton mNormalBuyTenMore;

    private UILabel mMoreNumber;

    private UIAddSpriteAtLabel mAddSpriteMoreNumber;

    private UIButton mGoldBuyOneMore;

    private UIButton mGoldBuyTenMore;

    private UIButton mOneShare;

    private UIButton mTenShare;

    private GameObject mShareMa;

    private UISprite mShareErWeiMa;

    private UILabel mLabelBuyOneMore;

    private UILabel mNormalBuyTenCost;

    private UIAddSpriteAtLabel mAddSpriteNormalBuyTenCost;

    private UILabel mNewTips;

    private UISprite mNewGoods;

    private UIGoodsItemRenderer mGoods;

    private UILabel mGoodCount;

    /// <summary>
    /// Hero ids from the latest draw; its Count picks the single or multi reveal and also fills the
    /// gift count shown on mGoods.
    /// </summary>
    private List<int> mData;

    private ShopModel mModel;

    private GameObject mGoItemUse;

    private UILabel mLblItemUseTitle;

    private UILabel mLblItemUseNowNum;

    private UIAddSpriteAtLabel mGodAddSpriteItemNum;

    /// <summary>
    /// Write-only: stores the list and calls InvalidNow. CommitData is what reads the list back.
    /// </summary>
    public List<int> Data
    {
        set
        {
            this.mData = value;
            this.InvalidNow();
        }
    }

    public ShopHeroShowWin()
    {
    }

    /// <summary>
    /// InitView must run first because InitEvent and Layout read the references it caches;
    /// InitEvent also fetches mModel, which SetStatus and UpdateText need later.
    /// </summary>
    protected override void Start()
    {
        this.InitView();
        this.InitEvent();
        this.Layout();
        base.Start();
    }

    /// <summary>
    /// A null list does nothing. An empty list runs neither reveal but still sets the gift count to
    /// "0". For three ids, CommitMore runs and the count label reads "3".
    /// </summary>
    protected override void CommitData()
    {
        if (this.mData != null)
        {
            if (this.mData.Count == 1)
            {
                this.CommitOnce();
            }
            else if (this.mData.Count > 1)
            {
                this.CommitMore();
            }
            this.mGoodCount.text = this.mData.Count.ToString();
        }
    }

    /// <summary>
    /// Resolves every child widget by its path under the window or under mInfomation, writes fixed
    /// button captions, and builds the gift preview. It reads mData.Count, so Data must be set
    /// before Start runs.
    /// </summary>
    private void InitView()
    {
        this.mInfomation = UnityHelper.GetObject(base.transform, "Infomation");
        this.mTimes = UnityHelper.GetLabel(this.mInfomation, "Times");
        this.mNewTips = UnityHelper.GetLabel(this.mInfomation, "NewTips");
        this.mOnceHero = UnityHelper.GetObject(base.transform, "OnceHero");
        this.mHero = UnityHelper.Get<UITexture>(base.transform, "OnceHero/Body");
        this.mName = UnityHelper.GetLabel(this.mInfomation, "Name");
        this.mQuality = UnityHelper.GetSprite(this.mInfomation, "Quality");
        this.mStarGrid = UnityHelper.Get<UIGrid>(this.mInfomation, "Quality/Stars");
        // Passing true also collects stars that are currently inactive; without it, stars hidden
        // by an earlier reveal would drop out of mStars.
        this.mStars = this.mStarGrid.GetComponentsInChildren<UISprite>(true);
        this.mGoldCost = UnityHelper.GetLabel(this.mInfomation, "OnceButton/Buy/Cost");
        this.mItemNum = UnityHelper.GetLabel(this.mInfomation, "OnceButton/BuyTen/Number");
        this.mAddSpriteItemNum = UnityHelper.Get<UIAddSpriteAtLabel>(this.mInfomation, "OnceButton/BuyTen/Number");
        this.mFree = UnityHelper.GetObject(this.mInfomation, "OnceButton/Buy/Free");
        this.mNormalBuyTen = UnityHelper.GetButton(this.mInfomation, "OnceButton/BuyTen");
        UILabel label = UnityHelper.GetLabel(this.mNormalBuyTen, "Label");
        this.mNormalBuyTenCost = UnityHelper.GetLabel(this.mNormalBuyTen, "Cost");
        this.mAddSpriteNormalBuyTenCost = UnityHelper.Get<UIAddSpriteAtLabel>(this.mNormalBuyTen, "Cost");
        label.text = "招募10次";
        this.mNewGoods = UnityHelper.GetSprite(this.mNewTips, "NewGoods");
        // Item record 12082 supplies the icon embedded in the cost labels; when it is missing,
        // those labels keep whatever text they already had.
        XmlItemDirect xmlItemDirect = XmlModel.Get<XmlItemDirect>(12082);
        if (xmlItemDirect != null)
        {
            // The head_icon sits inside braces in the label text. Refresh is called on the
            // matching UIAddSpriteAtLabel after each such text change.
            this.mNormalBuyTenCost.text = string.Concat("消耗: {", xmlItemDirect.head_icon, "}x10");
            this.mAddSpriteNormalBuyTenCost.Refresh();
        }
        this.mNormalBuyOneCost = UnityHelper.GetLabel(this.mInfomation, "OnceButton/Buy/NormalCost");
        this.mAddSpriteNormalBuyOneCost = UnityHelper.Get<UIAddSpriteAtLabel>(this.mInfomation, "OnceButton/Buy/NormalCost");
        this.mNormalBuyOneMore = UnityHelper.GetButton(this.mInfomation, "MoreButton/NormalBuyOne");
        UILabel label1 = UnityHelper.GetLabel(this.mNormalBuyOneMore, "Label");
        label1.text = "招募1次";
        this.mNormalBuyTenMore = UnityHelper.GetButton(this.mInfomation, "MoreButton/NormalBuyTen");
        UILabel label2 = UnityHelper.GetLabel(this.mNormalBuyTenMore, "Label");
        label2.text = "招募10次";
        this.mMoreNumber = UnityHelper.GetLabel(this.mInfomation, "MoreButton/Number");
        this.mAddSpriteMoreNumber = UnityHelper.Get<UIAddSpriteAtLabel>(this.mInfomation, "MoreButton/Number");
        if (xmlItemDirect != null)
        {
            this.mNormalBuyOneCost.text = string.Concat("消耗: {", xmlItemDirect.head_icon, "}x1");
            this.mAddSpriteNormalBuyOneCost.Refresh();
        }
        this.mOnceButton = UnityHelper.GetObject(this.mInfomation, "OnceButton");
        this.mMoreHero = UnityHelper.GetObject(base.transform, "MoreHero");
        this.mOneCost = UnityHelper.GetLabel(this.mInfomation, "MoreButton/BuyOne/Cost");
        this.mSprOneCost = UnityHelper.GetSprite(this.mInfomation, "MoreButton/BuyOne/Icon");
        this.mTenCost = UnityHelper.GetLabel(this.mInfomation, "MoreButton/BuyTen/Cost");
        this.mMoreButton = UnityHelper.GetObject(this.mInfomation, "MoreButton");
        this.mAnimation1 = UnityHelper.Get<UIAnimation>(base.transform, "Animation1");
        this.mAnimation2 = UnityHelper.Get<UIAnimation>(base.transform, "Animation2");
        this.mOneShare = UnityHelper.GetButton(this.mInfomation, "OnceButton/Share");
        this.mTenShare = UnityHelper.GetButton(this.mInfomation, "MoreButton/Share");
        // Both share buttons show only on the listed platform targets, only when Config.Share is
        // on, and only when Config.Channel, parsed as an integer, is not 40.
        bool flag = (Config.Target == PlatformTarget.IDSAppStore
                    || Config.Target == PlatformTarget.IDSYJNAppStore
                    || Config.Target == PlatformTarget.IDSYQCRAppStore
                    || Config.Target == PlatformTarget.IDSYQCRGJBAppStore
                    || Config.Target == PlatformTarget.IDSYJNOLAppStore
                    || Config.Target == PlatformTarget.Android
                    || Config.Target == PlatformTarget.QuickIos)
                    && Config.Share && !(int.Parse(Config.Channel) == 40);
        this.mOneShare.gameObject.SetActive(flag);
        this.mTenShare.gameObject.SetActive(flag);
        this.mShareMa = UnityHelper.GetObject(base.transform, "Share");
        this.mShareErWeiMa = this.mShareMa.GetComponent<UISprite>();
        // Creates a GoodsItemRenderer under the NewGoods sprite, reset to zero local position and
        // unit scale, hides its Name label, and keeps its Number label as mGoodCount for
        // CommitData.
        GameObject gameObject = AssetManager.LoadAtControls("GoodsItemRenderer");
        GameObject gameObject1 = UnityEngine.Object.Instantiate(gameObject) as GameObject;
        gameObject1.transform.parent = this.mNewGoods.transform;
        gameObject1.transform.localPosition = UnityEngine.Vector3.zero;
        gameObject1.transform.localScale = UnityEngine.Vector3.one;
        this.mGoods = gameObject1.GetComponent<UIGoodsItemRenderer>();
        UILabel uILabel = UnityHelper.GetLabel(this.mGoods, "Name");
        uILabel.gameObject.SetActive(false);
        this.mGoodCount = UnityHelper.GetLabel(this.mGoods, "Number");
        XmlHerosShop xmlHerosShop = XmlModel.Get<XmlHerosShop>(3102);
        // The gift field of shop record 3102 is comma separated: the first part is the bid and the
        // second the id, and the draw count becomes the quantity.
        string[] strArrays = xmlHerosShop.gift.Split(new char[] { ',' });
        ResourceValue resourceValue = new ResourceValue()
        {
            bid = int.Parse(strArrays[0]),
            id = int.Parse(strArrays[1]),
            num = this.mData.Count
        };
        this.mGoods.Data = resourceValue.ToValueByBID();
        this.mGoItemUse = UnityHelper.GetObject(this.mInfomation, "ItemUse");
        this.mLblItemUseTitle = UnityHelper.GetLabel(this.mGoItemUse, "Title");
        this.mLblItemUseNowNum = UnityHelper.GetLabel(this.mGoItemUse, "NowNum");
        this.mGodAddSpriteItemNum = this.mLblItemUseTitle.GetComponent<UIAddSpriteAtLabel>();
    }

    /// <summary>
    /// Wires each button to a handler. Single draws go to OnOnceBuy. Ten-draws go to OnMoreBuy on
    /// the gold button, or to OnClickNormalBuyTen on the normal buttons, which checks the owned
    /// count first.
    /// </summary>
    private void InitEvent()
    {
        UIButton button = UnityHelper.GetButton(this.mInfomation, "OnceButton/Check");
        UIButton uIButton = UnityHelper.GetButton(this.mInfomation, "OnceButton/Buy");
        this.mLabelBuyOneMore = UnityHelper.GetLabel(uIButton, "Label");
        this.mLabelBuyOneMore.text = "繼續招募";
        this.mGoldBuyOneMore = UnityHelper.GetButton(this.mInfomation, "MoreButton/BuyOne");
        this.mGoldBuyTenMore = UnityHelper.GetButton(this.mInfomation, "MoreButton/BuyTen");
        UIButton button1 = UnityHelper.GetButton(this.mInfomation, "Close");
        UILabel label = UnityHelper.GetLabel(this.mGoldBuyOneMore, "Label");
        // Config.NewHeroShop selects between two caption sets for the gold buttons; the same flag
        // selects the tip wording in UpdateText.
        if (!Config.NewHeroShop)
        {
            label.text = "招募1次";
        }
        else
        {
            label.text = "購買1次";
        }
        UILabel label1 = UnityHelper.GetLabel(this.mGoldBuyTenMore, "Label");
        if (!Config.NewHeroShop)
        {
            label1.text = "招募10次";
        }
        else
        {
            label1.text = "購買10次";
        }
        EventDelegate.Add(button.onClick, new EventDelegate.Callback(this.OnCheck));
        EventDelegate.Add(uIButton.onClick, new EventDelegate.Callback(this.OnOnceBuy));
        EventDelegate.Add(this.mGoldBuyOneMore.onClick, new EventDelegate.Callback(this.OnOnceBuy));
        EventDelegate.Add(this.mGoldBuyTenMore.onClick, new EventDelegate.Callback(this.OnMoreBuy));
        EventDelegate.Add(button1.onClick, new EventDelegate.Callback(this.OnClose));
        EventDelegate.Add(this.mOneShare.onClick, new EventDelegate.Callback(this.OnClickOneShare));
        EventDelegate.Add(this.mTenShare.onClick, new EventDelegate.Callback(this.OnClickTenShare));
        EventDelegate.Add(this.mNormalBuyTen.onClick, new EventDelegate.Callback(this.OnClickNormalBuyTen));
        EventDelegate.Add(this.mNormalBuyOneMore.onClick, new EventDelegate.Callback(this.OnOnceBuy));
        EventDelegate.Add(this.mNormalBuyTenMore.onClick, new EventDelegate.Callback(this.OnClickNormalBuyTen));
        this.mModel = ModelManager.GetModel<ShopModel>();
    }

    /// <summary>
    /// Moves Close, the button rows and the Times label down as the real screen height grows past
    /// 852. At a height of 852 the y values are -485, -380 and -321. At 1136 the extra 284 adds
    /// about 80, 60 and 34, giving about -565, -440 and -355.
    /// </summary>
    private void Layout()
    {
        GameObject objects = UnityHelper.GetObject(this.mInfomation, "Close");
        GameObject objects1 = UnityHelper.GetObject(this.mInfomation, "OnceButton");
        GameObject objects2 = UnityHelper.GetObject(this.mInfomation, "MoreButton");
        Vector3 vector3 = objects.transform.localPosition;
        vector3.y = -((Config.RealHeight - 852f) * 0.28169f) - 485f;
        objects.transform.localPosition = vector3;
        vector3 = objects1.transform.localPosition;
        vector3.y = -((Config.RealHeight - 852f) * 0.21126f) - 380f;
        objects1.transform.localPosition = vector3;
        // MoreButton takes OnceButton's full position, x included, so the two rows overlap and
        // SetStatus shows only one of them.
        objects2.transform.localPosition = vector3;
        vector3 = this.mTimes.transform.localPosition;
        vector3.y = -((Config.RealHeight - 852f) * 0.11972f) - 321f;
        this.mTimes.transform.localPosition = vector3;
    }

    /// <summary>
    /// A value of true selects the single-hero layout and false the multi-hero grid. The shop type
    /// then chooses between the gold buttons and the normal item buttons.
    /// </summary>
    private void SetStatus(bool value)
    {
        this.mOnceHero.SetActive(value);
        this.mHero.gameObject.SetActive(value);
        this.mName.gameObject.SetActive(value);
        this.mQuality.gameObject.SetActive(value);
        this.mOnceButton.gameObject.SetActive(value);
        this.mMoreHero.SetActive(!value);
        this.mMoreButton.gameObject.SetActive(!value);
        ShopValue current = this.mModel.GetCurrent();
        if (current.shopid != 3101)
        {
            this.mLabelBuyOneMore.text = "繼續購買";
            if (value)
            {
                // The item-use box sits 85 units below the MoreButton row. Its x is 200 for the
                // single layout and -200 for the grid.
                this.mGoItemUse.transform.localPosition = new Vector3(200f, this.mMoreButton.transform.localPosition.y - 85f, 0f);
            }
            else
            {
                this.mGoItemUse.transform.localPosition = new Vector3(-200f, this.mMoreButton.transform.localPosition.y - 85f, 0f);
            }
            this.mGoldBuyOneMore.gameObject.SetActive(true);
            this.mGoldBuyTenMore.gameObject.SetActive(true);
            this.mNormalBuyOneMore.gameObject.SetActive(false);
            this.mNormalBuyTenMore.gameObject.SetActive(false);
            this.mMoreNumber.gameObject.SetActive(false);
        }
        else
        {
            this.mLabelBuyOneMore.text = "繼續招募";
            this.mGoldBuyOneMore.gameObject.SetActive(false);
            this.mGoldBuyTenMore.gameObject.SetActive(false);
            this.mNormalBuyOneMore.gameObject.SetActive(true);
            this.mNormalBuyTenMore.gameObject.SetActive(true);
            XmlItemDirect xmlItemDirect = XmlModel.Get<XmlItemDirect>(12082);
            if (xmlItemDirect != null)
            {
                // Shows how many of item 12082 the player owns, taken from the current shop's
                // cur_num.
                this.mMoreNumber.text = string.Concat("當前擁有: {", xmlItemDirect.head_icon, "}", this.mModel.GetCurrent().cur_num);
                this.mMoreNumber.gameObject.SetActive(true);
                this.mAddSpriteMoreNumber.Refresh();
            }
        }
    }

    /// <summary>
    /// The hero and the info panel stay hidden until the intro animation ends;
    /// OnOnceAnimationFinish reveals them.
    /// </summary>
    private void CommitOnce()
    {
        this.SetStatus(true);
        this.mHero.gameObject.SetActive(false);
        this.mInfomation.SetActive(false);
        this.mAnimation1.ResetToBeginning();
        this.mAnimation1.gameObject.SetActive(true);
        // mAnimation1 is shared with CommitMore, so each path assigns its own finish handler
        // before the animation plays.
        this.mAnimation1.onFinished = new EventDelegate.Callback(this.OnOnceAnimationFinish);
        AudioManager.GetInstance().PlaySound("zhaojiang_yun");
    }

    /// <summary>
    /// Runs once the multi-draw intro ends. It clears the handler so a later replay of mAnimation1
    /// cannot call it again, then plays mAnimation2, which builds the hero grid at its frame 6.
    /// </summary>
    private void OnMoreAnimationFinish()
    {
        this.mAnimation1.onFinished = null;
        this.mAnimation1.gameObject.SetActive(false);
        this.mAnimation2.ResetToBeginning();
        this.mAnimation2.gameObject.SetActive(true);
        this.mAnimation2.onFinished = new EventDelegate.Callback(delegate ()
        {
            this.mAnimation2.onFinished = null;
            this.mAnimation2.gameObject.SetActive(false);
        });
        this.mAnimation2.AddEvent(6, new EventDelegate.Callback(delegate ()
        {
            // Clears the frame event first so it fires once per playback, even though AddEvent
            // runs on every multi draw.
            this.mAnimation2.ClearFrameEvent();
            GameObject gameObject = AssetManager.LoadAtModule("ShopHeroItemRenderer", "Shop");
            for (int i = 0; i < this.mData.Count; i++)
            {
                GameObject gameObject1 = UnityEngine.Object.Instantiate(gameObject) as GameObject;
                gameObject1.transform.parent = this.mMoreHero.transform;
                gameObject1.transform.localScale = Vector3.one;
                gameObject1.transform.localPosition = Vector3.zero;
                UIShopHeroItemRender component = gameObject1.GetComponent<UIShopHeroItemRender>();
                component.Data = XmlModel.Get<XmlHero>(this.mData[i]);
                // Five icons per row, each flying from the centre. Index 7, for example, gives row
                // 1 and column 2, so its target is (0, -90). Columns span x from -240 to 240 in
                // steps of 120, and rows step down by 180 from y = 90.
                int num = i / 5;
                int num1 = i % 5;
                Vector3 vector3 = new Vector3(-240f + 120f * num1, 90f - 180f * num, 0f);
                TweenPosition tweenPosition = TweenPosition.Begin(gameObject1, 0.3f, vector3);
                tweenPosition.method = UITweener.Method.EaseOut;
            }
            // The 0.3 s delay matches the icons' 0.3 s tweens, so the info panel appears once they
            // have landed.
            UIDelayCall.Begin(this.mMoreHero.gameObject, 0.3f, new EventDelegate.Callback(this.OnMoreTweenFinish));
        }));
        this.UpdateText();
    }

    private void OnMoreTweenFinish()
    {
        this.mInfomation.SetActive(true);
    }

    private void OnCheck()
    {
        AudioManager.PlayButtonSound();
        // Always opens the first id in mData, so it relies on a non-empty list.
        HeroPopup.Show(XmlModel.Get<XmlHero>(this.mData[0]), "Back", null, HeroPopup.Type.Owner, null, null);
    }

    /// <summary>
    /// Share type 2 is used for a single draw. It falls back to type 1 without the share-code
    /// sprite when no type 2 entry exists for this game or when Config.Aspect is above 0.7. The
    /// chosen entry's id is sent to the platform after a "99999|" prefix.
    /// </summary>
    private void OnClickOneShare()
    {
        string empty = string.Empty;
        XmlSNSShare xmlSNSShare = this.SetShareText(2);
        if (xmlSNSShare == null || Config.Aspect > 0.7f)
        {
            xmlSNSShare = this.SetShareText(1);
            empty = string.Concat("99999|", xmlSNSShare.id);
            Debug.Log(string.Concat("切換為普通分享 商城招募：", empty));
            PlatformManager.GetInstance().ExtraFunction(empty);
            return;
        }
        this.mShareErWeiMa.spriteName = string.Concat("share_", Config.GameId);
        this.mShareMa.SetActive(true);
        empty = string.Concat("99999|", xmlSNSShare.id);
        Debug.Log(string.Concat("商城招募：", empty));
        PlatformManager.GetInstance().ExtraFunction(empty);
    }

    /// <summary>
    /// Same flow as OnClickOneShare, but tries share type 3 before falling back to type 1.
    /// </summary>
    private void OnClickTenShare()
    {
        string empty = string.Empty;
        XmlSNSShare xmlSNSShare = this.SetShareText(3);
        if (xmlSNSShare == null || Config.Aspect > 0.7f)
        {
            xmlSNSShare = this.SetShareText(1);
            empty = string.Concat("99999|", xmlSNSShare.id);
            Debug.Log(string.Concat("切換為普通分享 商城十連抽：", empty));
            PlatformManager.GetInstance().ExtraFunction(empty);
            return;
        }
        this.mShareErWeiMa.spriteName = string.Concat("share_", Config.GameId);
        this.mShareMa.SetActive(true);
        empty = string.Concat("99999|", xmlSNSShare.id);
        Debug.Log(string.Concat("商城十連抽：", empty));
        PlatformManager.GetInstance().ExtraFunction(empty);
    }

    /// <summary>
    /// A ten-draw needs at least 10 owned items. With cur_num at 9, the alert is shown and no
    /// request is sent.
    /// </summary>
    private void OnClickNormalBuyTen()
    {
        if (this.mModel.GetCurrent().cur_num < 10)
        {
            LabelAlert.Show("背包招募牌不足", null);
            return;
        }
        AudioManager.PlayButtonSound();
        ShopValue current = this.mModel.GetCurrent();
        ASObject aSObject = new ASObject()
        {
            ["shopid"] = current.shopid,
            ["buy_proc"] = 10
        };
        this.mModel.DoHeroTear(aSObject);
    }

    /// <summary>
    /// Also hides the share-code sprite, so it does not remain visible the next time the window
    /// opens.
    /// </summary>
    private void OnClose()
    {
        AudioManager.PlayButtonSound();
        base.gameObject.SetActive(false);
        this.mShareMa.SetActive(false);
    }

    /// <summary>
    /// Unlike OnClickNormalBuyTen, this sends the ten-draw request without checking any owned
    /// count.
    /// </summary>
    private void OnMoreBuy()
    {
        AudioManager.PlayButtonSound();
        ShopValue current = this.mModel.GetCurrent();
        ASObject aSObject = new ASObject()
        {
            ["shopid"] = current.shopid,
            ["buy_proc"] = 10
        };
        this.mModel.DoHeroTear(aSObject);
    }

    /// <summary>
    /// Runs after the single-draw intro. mAnimation2 becomes visible after a 0.3 s delay, and its
    /// finish handler hides it again. The hero fades and scales in from 3x to 1x over 0.3 s. A copy
    /// of the hero then echoes the motion 0.1 s later.
    /// </summary>
    private void OnOnceAnimationFinish()
    {
        this.mAnimation1.onFinished = null;
        this.mAnimation1.gameObject.SetActive(false);
        this.mAnimation2.ResetToBeginning();
        UIDelayCall.Begin(base.gameObject, 0.3f, new EventDelegate.Callback(delegate ()
        {
            this.mAnimation2.gameObject.SetActive(true);
            this.mAnimation2.onFinished = new EventDelegate.Callback(delegate ()
            {
                this.mAnimation2.onFinished = null;
                this.mAnimation2.gameObject.SetActive(false);
            });
        }));
        XmlHero xmlHero = XmlModel.Get<XmlHero>(this.mData[0]);
        if (xmlHero != null)
        {
            string heroPath = AssetURI.GetHeroPath(xmlHero.body_img);
            // The body texture path is built from the hero's body_img. mHero starts at half alpha
            // and triple scale so the tweens below can bring it to full size and opacity.
            this.mHero.mainTexture = AssetManager.Load<Texture>(heroPath);
            this.mHero.gameObject.SetActive(true);
            this.mHero.alpha = 0.5f;
            this.mHero.transform.localScale = new Vector3(3f, 3f, 1f);
            this.mName.text = xmlHero.name;
            this.mName.color = ColorConfig.GetColor(xmlHero.quality);
            for (int i = 0; i < this.mStars.Length; i++)
            {
                // Star i is shown only when i is below the hero's quality; a quality of 3 shows
                // stars 0, 1 and 2.
                this.mStars[i].gameObject.SetActive(i < xmlHero.quality);
            }
            TweenAlpha.Begin(this.mHero.gameObject, 0.3f, 1f);
            TweenScale tweenScale = TweenScale.Begin(this.mHero.gameObject, 0.3f, Vector3.one);
            tweenScale.method = UITweener.Method.EaseOut;
            // Added as one-shot, so each reveal calls OnOnceTweenFinish once and registrations do
            // not pile up across draws.
            EventDelegate.Add(tweenScale.onFinished, new EventDelegate.Callback(this.OnOnceTweenFinish), true);
            // The copy is placed at the hero's current position and triple scale. It fades from
            // 0.3 to 0.8 while shrinking to 1x, then plays a sound and destroys itself when its
            // scale tween ends.
            GameObject gameObject = UnityEngine.Object.Instantiate(this.mHero.gameObject) as GameObject;
            gameObject.transform.parent = this.mHero.transform.parent;
            gameObject.transform.localScale = this.mHero.transform.localScale;
            gameObject.transform.localPosition = this.mHero.transform.localPosition;
            TweenAlpha tweenAlpha = TweenAlpha.Begin(gameObject, 0.3f, 0.8f);
            tweenAlpha.delay = 0.1f;
            tweenAlpha.from = 0.3f;
            TweenScale tweenScale1 = TweenScale.Begin(gameObject, 0.3f, Vector3.one);
            tweenScale1.delay = 0.1f;
            tweenScale1.method = UITweener.Method.EaseOut;
            EventDelegate.Add(tweenScale1.onFinished, new EventDelegate.Callback(delegate ()
            {
                AudioManager.GetInstance().PlaySound("wujiangchuxian");
                UnityEngine.Object.Destroy(gameObject);
            }));
            this.UpdateText();
        }
    }

    /// <summary>
    /// Shows the info panel and repositions the star grid, so only the active stars are laid out.
    /// Each active star then shrinks from 4x and fades in.
    /// </summary>
    private void OnOnceTweenFinish()
    {
        this.mInfomation.SetActive(true);
        this.mStarGrid.Reposition();
        for (int i = 0; i < this.mStars.Length; i++)
        {
            if (this.mStars[i].gameObject.activeSelf)
            {
                this.mStars[i].alpha = 0f;
                this.mStars[i].transform.localScale = new Vector3(4f, 4f, 1f);
                TweenScale tweenScale = TweenScale.Begin(this.mStars[i].gameObject, 0.3f, Vector3.one);
                tweenScale.method = UITweener.Method.EaseOut;
                // The delays step by 0.2 s per index, and each sound fires 0.1 s after its star
                // starts. Star 2, for example, starts at 0.4 s and its sound plays at 0.5 s.
                // Active stars are always indices 0 to quality-1, so there are no gaps.
                tweenScale.delay = (float)i * 0.2f;
                TweenAlpha tweenAlpha = TweenAlpha.Begin(this.mStars[i].gameObject, 0.2f, 1f);
                tweenAlpha.delay = (float)i * 0.2f;
                UIDelayCall.Begin(this.mStars[i].gameObject, 0.1f + (float)i * 0.2f, new EventDelegate.Callback(this.OnStarSound));
            }
        }
    }

    private void OnStarSound()
    {
        AudioManager.GetInstance().PlaySound("zhaojiang_xingxing");
    }

    /// <summary>
    /// Removes the previous draw's icons before the new intro. Unity's Destroy takes effect only at
    /// the end of the frame, so childCount and GetChild stay valid throughout the loop.
    /// </summary>
    private void CommitMore()
    {
        this.SetStatus(false);
        int childCount = this.mMoreHero.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            UnityEngine.Transform child = this.mMoreHero.transform.GetChild(i);
            UnityEngine.Object.Destroy(child.gameObject);
        }
        this.mInfomation.SetActive(false);
        this.mAnimation1.ResetToBeginning();
        this.mAnimation1.gameObject.SetActive(true);
        this.mAnimation1.onFinished = new EventDelegate.Callback(this.OnMoreAnimationFinish);
        AudioManager.GetInstance().PlaySound("zhaojiang_yun");
    }

    private void OnOnceBuy()
    {
        AudioManager.PlayButtonSound();
        ShopValue current = this.mModel.GetCurrent();
        ASObject aSObject = new ASObject()
        {
            ["shopid"] = current.shopid,
            ["buy_proc"] = 1
        };
        this.mModel.DoHeroTear(aSObject);
    }
    public GameObject ShareMa()
    {
        return this.mShareMa;
    }
    /// <summary>
    /// Returns early while mIsStart is false. For shops other than 3101, it shows the gold cost or
    /// a free draw, plus a tip about the guaranteed five-star hero. For shop 3101, it shows item
    /// counts and the normal buttons.
    /// </summary>
    public void UpdateText()
    {
        if (!this.mIsStart)
        {
            return;
        }
        ShopValue current = this.mModel.GetCurrent();
        if (current.shopid != 3101)
        {
            this.mNewTips.gameObject.SetActive(Config.NewHeroShop);
            string str;
            if (!Config.NewHeroShop)
            {
                str = string.Concat("[00ffff]再購買[00ff00]", current.next_count, "[-]次後，下次招募必得[ff6600]五星英雄[-]![-]");
            }
            else
            {
                str = string.Concat("[00ffff]再購買[00ff00]", current.next_count, "[-]次後，下次購買必得[ff6600]五星英雄[-]![-]");
            }
            string str1 = ((!Config.NewHeroShop) ? "[00ffff]下次招募必得[ff6600]五星英雄[-]![-]" : "[00ffff]下次購買必得[ff6600]五星英雄[-]![-]");
            // A draw counts as free when gold_cost is 0 or downtime is 0. A gold cost of 50 with a
            // downtime of 120 is therefore not free.
            bool flag = (current.gold_cost == 0 ? true : current.downtime == 0);
            // When next_count is 0, the tip switches to the wording without a count.
            this.mTimes.text = (current.next_count > 0 ? str : str1);
            this.mGoldCost.text = current.gold_cost.ToString();
            if (!flag)
            {
                GlobalModel model = ModelManager.GetModel<GlobalModel>();
                DirectValue directByID = model.GetDirectByID(12130);
                // When the player holds at least one of item 12130, the gold cost is replaced by
                // the item-use box, which shows the item icon and the owned count.
                if (directByID == null || directByID.num <= 0)
                {
                    this.mGoldCost.gameObject.SetActive(true);
                    this.mGoItemUse.SetActive(false);
                    this.mSprOneCost.gameObject.SetActive(true);
                    this.mOneCost.gameObject.SetActive(true);
                }
                else
                {
                    XmlItemDirect xmlItemDirect = XmlModel.Get<XmlItemDirect>(12130);
                    this.mLblItemUseTitle.text = string.Concat("消耗: {", xmlItemDirect.head_icon, "}x1");
                    this.mLblItemUseNowNum.text = string.Concat("當前擁有: ", directByID.num);
                    this.mGodAddSpriteItemNum.Refresh();
                    this.mGoldCost.gameObject.SetActive(false);
                    this.mGoItemUse.SetActive(true);
                    this.mSprOneCost.gameObject.SetActive(false);
                    this.mOneCost.gameObject.SetActive(false);
                }
            }
            else
            {
                // Only reached when the draw is free, so this always hides the gold cost.
                this.mGoldCost.gameObject.SetActive(!flag);
            }
            this.mFree.gameObject.SetActive(flag);
            this.mItemNum.gameObject.SetActive(false);
            this.mTimes.gameObject.SetActive(true);
            this.mNormalBuyTen.gameObject.SetActive(false);
            this.mNormalBuyOneCost.gameObject.SetActive(false);
            this.mOneCost.text = current.gold_cost.ToString();
            this.mTenCost.text = current.gold_cost_ten.ToString();
        }
        else
        {
            this.mNewTips.gameObject.SetActive(false);
            XmlItemDirect xmlItemDirect1 = XmlModel.Get<XmlItemDirect>(12082);
            if (xmlItemDirect1 != null)
            {
                this.mNormalBuyTenCost.text = string.Concat("消耗: {", xmlItemDirect1.head_icon, "}x10");
                this.mMoreNumber.text = string.Concat("當前擁有: {", xmlItemDirect1.head_icon, "}", this.mModel.GetCurrent().cur_num);
                this.mItemNum.text = string.Concat("當前擁有: {", xmlItemDirect1.head_icon, "}", this.mModel.GetCurrent().cur_num);
                // The owned count shows only while downtime is positive; at zero downtime the Free
                // marker shows instead.
                this.mItemNum.gameObject.SetActive(current.downtime > 0);
                this.mAddSpriteNormalBuyTenCost.Refresh();
                this.mAddSpriteItemNum.Refresh();
                this.mAddSpriteMoreNumber.Refresh();
            }
            this.mFree.gameObject.SetActive(current.downtime == 0);
            this.mGoldCost.gameObject.SetActive(false);
            this.mTimes.gameObject.SetActive(false);
            this.mNormalBuyTen.gameObject.SetActive(true);
            this.mNormalBuyOneCost.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Collects every XmlSNSShare whose gameid matches Config.GameId and whose type matches the
    /// argument, and returns one chosen at random. It returns null when none match.
    /// </summary>
    private XmlSNSShare SetShareText(int type)
    {
        List<XmlSNSShare> xmlSNSShares = new List<XmlSNSShare>();
        List<XmlSNSShare> all = XmlModel.GetAll<XmlSNSShare>();
        for (int i = 0; i < all.Count; i++)
        {
            if (all[i].gameid == Config.GameId && all[i].type == type)
            {
                xmlSNSShares.Add(all[i]);
            }
        }
        if (xmlSNSShares.Count == 0)
        {
            return null;
        }
        // Random.Range with integer bounds excludes the upper bound, so any index from 0 to
        // Count-1 can be chosen.
        int num = UnityEngine.Random.Range(0, xmlSNSShares.Count);
        return xmlSNSShares[num];
    }
}
