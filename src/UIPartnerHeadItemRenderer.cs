/*
 * Draws one formation slot head. A slot is shown as locked with its unlock or buy condition, as
 * empty with an add marker and red dot, as a partner marker, or as a hero portrait framed by
 * quality. CommitData sets mCanBuy, mIsCanForwardBuy and mBuyTips, which OnClick then reads to
 * choose between a buy request, a tip and a plain head click.
 */
using UnityEngine;

public class UIPartnerHeadItemRenderer : UIItemRenderer
{
    private UISprite mHighlight;
    private UISprite mIcon;
    private UISprite mBorder;
    private UISprite mIconBg;
    private GameObject mLocker;
    private GameObject mAddition;
    private GameObject mPartner;

    public UISprite[] lvs;
    private UIGrid mLvGrid;
    private UILabel mOpen;
    private UILabel mOpenVip;

    private UIButton mBuy;
    private UISprite mSplit;
    private string mBuyTips;
    private GameObject mShine;

    private GameObject mGoRedDot;
    private bool mCanBuy = false;
    private bool mIsCanForwardBuy = false;

    protected override void Start()
    {
        mHighlight = UnityHelper.GetSprite(transform, "Highlight");
        mBorder = UnityHelper.GetSprite(transform, "Border");
        mIcon = UnityHelper.GetSprite(transform, "Border/Icon");
        mIconBg = UnityHelper.GetSprite(transform, "Border/IconBg");
        mSplit = UnityHelper.GetSprite(transform, "Split");
        mLocker = UnityHelper.GetObject(transform, "Locker");
        mAddition = UnityHelper.GetObject(transform, "Addition");
        mPartner = UnityHelper.GetObject(transform, "Partner");
        mLvGrid = UnityHelper.Get<UIGrid>(mLocker, "OpenLvGrid");
        mOpen = UnityHelper.GetLabel(mLocker, "Open");
        mOpenVip = UnityHelper.GetLabel(mLocker, "OpenVip");
        mBuy = UnityHelper.GetButton(mLocker, "Buy");
        mShine = UnityHelper.GetObject(transform, "Border/Shine");
        EventDelegate.Add(mBuy.onClick, OnClickBuy);

		// The red dot is a NumberFlag instance parented here at (36, 33); it stays hidden until
		// CommitData shows it for an empty slot.
		GameObject go = AssetManager.LoadAtModule("NumberFlag", "City");
		mGoRedDot = GameObject.Instantiate(go) as GameObject;
		mGoRedDot.name = "Flag";
		mGoRedDot.transform.parent = transform;
		mGoRedDot.transform.localScale = Vector3.one;
		mGoRedDot.transform.localPosition = new Vector3(36, 33);
		mGoRedDot.gameObject.SetActive(false);
		
        base.Start();
    }

    private void OnClick()
    {
        FormationItemValue data = mData as FormationItemValue;
        if (eventHandler != null)
        {
            // Checked in order: a buyable slot raises BUY_PARTNER_POS. A locked slot raises it
            // only if forward buying is allowed; otherwise it shows mBuyTips. An unlocked slot
            // raises ClickHead.
            if(mCanBuy)
            {
                eventHandler("BUY_PARTNER_POS", mData);
            }
            else
            {
                if (data.isLock)
                {
                    if (mIsCanForwardBuy)
                    {
                        eventHandler("BUY_PARTNER_POS", mData);
                        return;
                    }
                    if (mBuyTips != string.Empty)
                    {
                        LabelAlert.Show(mBuyTips);
                    }
                    return;
                }
                eventHandler("ClickHead", mData);
            }
        }
    }

    private void OnClickBuy()
    {
        if (eventHandler != null)
        {
            eventHandler("BUY_PARTNER_POS", mData);
        }
    }

    protected override void CommitData()
    {
        FormationItemValue data = mData as FormationItemValue;
        if (data != null)
        {
            // Every overlay is hidden first so a reused renderer does not keep the previous slot's
            // state.
            mLocker.SetActive(false);
            mAddition.SetActive(false);
            mPartner.SetActive(false);
            mIcon.gameObject.SetActive(false);
            mHighlight.gameObject.SetActive(data.isSelected);
            mGoRedDot.SetActive(false);
            mSplit.gameObject.SetActive(false);

            // The selected slot draws a smaller frame and icon (88x86 border, 76 icon, 90
            // background) than the 98x96, 85 and 100 defaults.
            if (data.isSelected)
            {
                mBorder.height = 86;
                mBorder.width = 88;
                mIcon.height = 76;
                mIcon.width = 76;
                mIconBg.height = 90;
                mIconBg.width = 90;
            }
            else
            {
                mBorder.height = 96;
                mBorder.width = 98;
                mIcon.height = 85;
                mIcon.width = 85;
                mIconBg.height = 100;
                mIconBg.width = 100;
            }

            GameObject HeadIcon = AssetManager.LoadAtCommon("HeadIcon");
            GameObject Controls = AssetManager.LoadAtCommon("Controls");
            UIAtlas headIconAtlas = HeadIcon.GetComponent<UIAtlas>();
            UIAtlas controlsAtlas = Controls.GetComponent<UIAtlas>();
            mBorder.atlas = controlsAtlas;
            if (data.isLock)
            {
                // Locked slots look up XmlLittleFriend by hpos - 6, so hpos 7 reads row 1.
                XmlLittleFriend xmlLittle = XmlModel.Get<XmlLittleFriend>(data.hpos - 6);
                mLocker.SetActive(true);
                mBorder.spriteName = "hero_frame_1";

                UserValue myselfData = GlobalModel.GetUser();
                if (xmlLittle.vip > 0)
                {
                    // A VIP-gated slot can be bought once the user meets either the VIP level or
                    // the player level in type. With vip 3 and type 40, a VIP 3 user at level 1
                    // passes, and so does a VIP 0 user at level 40.
                    if (myselfData.vip_lv >= xmlLittle.vip || myselfData.level >= xmlLittle.type)
                    {
                        mShine.SetActive(true);
                        mCanBuy = true;
                    }
                    else
                    {
                        mShine.SetActive(false);
                        mCanBuy = false;
                        mOpenVip.text = string.Empty;
                        mOpen.text = "無法\n購買";
                        mBuyTips = "需達到vip" + xmlLittle.vip + "或者達到" + xmlLittle.type + "級";
                    }
                }
                else
                {
                    // Without a VIP requirement the slot shows its opening level and a tip but is
                    // not directly buyable; buyOrnot below can still allow a buy from a click.
                    mOpenVip.text = xmlLittle.type.ToString() + "級";
					mOpen.text = "開放";
                    mCanBuy = false;
                    mBuyTips = xmlLittle.type.ToString() + "級開放或購買開放";
                    mShine.SetActive(true);
                }
                // buyOrnot == 1 lets OnClick raise a buy request for this locked slot even when
                // mCanBuy is false.
                if (data.isLock && xmlLittle.buyOrnot == 1 )
                {
                    mIsCanForwardBuy = true;
                }
                else
                {
                    mIsCanForwardBuy = false;
                }
            }
            else
            {
                mShine.SetActive(false) ;

                mLocker.SetActive(false);
                mLvGrid.repositionNow = true;
                mCanBuy = false;
                // Empty and partner slots return early, so they skip the hero frame and icon setup
                // below.
                if (data.isEmpty)
                {
                    mAddition.SetActive(true);
                    mIcon.gameObject.SetActive(false);
                    mIconBg.gameObject.SetActive(false);
                    mBorder.spriteName = "hero_frame_1";
                    mGoRedDot.SetActive(true);
                    return;
                }
                if (data.isPartner)
                {
                    mPartner.SetActive(true);
                    mBorder.spriteName = "hero_frame_1";
                    return;
                }
                XmlHero allXmlHeros = XmlModel.Get<XmlHero>(data.hero.hero_id);
                // Frame and background sprites follow the hero's quality; quality 3 gives
                // hero_frame_3 and frame_color_3.
                mBorder.spriteName = "hero_frame_" + allXmlHeros.quality;
                mIconBg.atlas = controlsAtlas;
                mIconBg.spriteName = "frame_color_" + allXmlHeros.quality;
                mIconBg.gameObject.SetActive(true);
                mIcon.atlas = headIconAtlas;
                // The icon name gets a _TextureType suffix only when VIP display is off and
                // TextureType is above 0; head_icon "X" with TextureType 2 becomes "X_2".
                if (!Config.IsShowVip && Config.TextureType > 0)
                {
                    mIcon.spriteName = allXmlHeros.head_icon + "_" + Config.TextureType;
                }
                else
                {
                    mIcon.spriteName = allXmlHeros.head_icon;
                }
                mIcon.gameObject.SetActive(true);
            }
        }
    }
}
